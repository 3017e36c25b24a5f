/*
 * Runs a summoned fighter tied to an owner character; it copies a scaled share of the owner's
 * stats and fights on the owner's line. Its side comes from the owner's ego type: a hero's golem
 * walks right and targets the leftmost monster, and a monster's golem walks left and targets the
 * line's hero. Initialize needs cOwner and cStetScale set first, and Summon uses cUsableTime.
 * Update then ends the golem when time runs out, when the owner's HP is gone, or when a
 * monster-owned golem has no target. While cVisible is true, characters whose target's skill holds
 * this golem attack it instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameGolem : GameCharacter
{
    private GameCharacter owner = null;
    private float stetScale;
    private float usableTime;
    private float endTime;

    private bool isWaiting = false;
    private bool visible = false;

    public GameCharacter cOwner
    {
        get { return owner; }
        set { owner = value; }
    }
    public float cStetScale
    {
        get { return stetScale; }
        set { stetScale = value; }
    }
    public float cUsableTime
    {
        get { return usableTime; }
        set { usableTime = value; }
    }
    public bool cVisible
    {
        get { return visible; }
    }


    public override void Initialize()
    {
        // Without an owner nothing is built, because the stats are scaled from the owner's model.
        if (owner == null) return;

        model = new Character();
        GolemSkin skin = GetComponent<GolemSkin>();
        CharacterInfo info = skin.golemInfo;

        model.MakeCharacter(info);
        model.MakeStetFromOrigin(owner.cModel, stetScale);
        base.Initialize();
    }

    public void Summon()
    {
        // Child particles are destroyed first, walking the array backwards, so the summon starts
        // without leftover effects.
        Particle[] particleList = gameObject.GetComponentsInChildren<Particle>();
        for (int i = particleList.Length - 1; 0 <= i; i--)
            particleList[i].Destroy();


        lineIndex = owner.cLineIndex;
        InitHPGauge();
        StartMovement();
        // Lifetime runs on GameTimer: summoned at time 30 with cUsableTime 8, the golem ends once
        // the time passes 38.
        endTime = GameTimer.cTime + usableTime;

        CharacterMaterial characterMat = GetComponent<CharacterMaterial>();
        if (characterMat != null) characterMat.StartFadeIn();

        visible = true;

        Singleton<ParticleManager>.instance.ShowParticle(this, Particle.ParticleType.ef_skl_summon_golem, 0f, 0f);
    }

    protected override void Update()
    {
        base.Update();

        if (visible == false) return;
        if (destroyReserved) return;

        bool destroy = false;
        if (endTime < GameTimer.cTime || owner.cHpGauge.cCurHP <= 0f)
            destroy = true;
        if (owner.cModel.cEgoType == Character.EgoType.Monster && target == null)
            destroy = true;

        if (destroy)
        {
            PrepareDistroy();
            ReserveDestroy();
            currState = State.Idle;
        }
    }

    protected override void CheckState()
    {
        CheckOwnState();
        if (currState == State.Dead)
            if (hpGauge.cCurHP == 0f)
                return;

        if (currState == State.Stun || currState == State.Fall)
            return;

        CheckTargetState();
        CheckColleagueState();
    }

    private void CheckOwnState()
    {
        // The golem also dies as soon as its owner's HP reaches zero.
        if (hpGauge.cCurHP == 0f || owner.cHpGauge.cCurHP == 0f)
        {
            if (currState != State.Dead)
            {
                animator.Play("Die");
                PrepareDistroy();
                ReserveDestroy();
            }
            currState = State.Dead;
        }
        else
        {
            if (effector != null)
                moveSpeed = model.cMoveSpeed + effector.moveFastValue - effector.moveSlowValue;
            else
                moveSpeed = model.cMoveSpeed;

            if (moveSpeed < 0f) moveSpeed = 0;
        }
    }

    private void PrepareDistroy()
    {
        if (owner.cModel.cEgoType == Character.EgoType.Hero)
        {
            // A hero's golem clears every live monster's target on its line. With cVisible false,
            // their FindTarget no longer redirects to the golem and picks the hero instead.
            List<GameCharacter> monsterList = PlayManager.SP.GetLiveMonsterList(lineIndex);
            foreach (GameCharacter c in monsterList)
                c.cTarget = null;
        }

        visible = false;

    }

    private void CheckColleagueState()
    {
        // Waiting mirrors the owner, so the golem holds back while the owner is Idle.
        if (owner.cState == State.Idle)
            isWaiting = true;
        else
            isWaiting = false;
    }


    private void CheckTargetState()
    {
        FindTarget();

        bool noTarget = false;
        if (target == null)
            noTarget = true;
        else if (target.cHpGauge.cCurHP == 0f || target.cLineIndex != lineIndex)
        {
            target = null;
            noTarget = true;
        }

        if (noTarget)
        {
            if (isWaiting)
                currState = State.Idle;
            else
                currState = State.Walk;
        }
        else
        {
            float tPos = target.AttackPosition;
            float dist = Mathf.Abs(tPos - animator.transform.position.x);

            float attackRange = model.cAttackRange;
            // A targetRangeValue other than zero replaces the model's range.
            if (effector.targetRangeValue != 0f)
                attackRange = effector.targetRangeValue;

            if (dist < attackRange)
                currState = State.Attack;
            else
                currState = State.Walk;

            // A hero's golem does not chase a target that is still right of the monster start
            // position.
            if (owner.cModel.cEgoType == Character.EgoType.Hero)
                if (PlayManager.SP.GetMonsterStartPosition(lineIndex).x < target.transform.position.x)
                    currState = State.Idle;
        }
    }

    private void FindTarget()
    {
        if (targetable == false) return;

        if (owner.cModel.cEgoType == Character.EgoType.Hero)
        {
            GameCharacter t = PlayManager.SP.GetLeftEndMonster(lineIndex);
            if (t == null) return;

            // A new leftmost monster replaces the current target only when it is more than a fifth
            // of the attack range further left. With range 10 and the current target at 50, a
            // candidate at 47 wins (47 < 48) and one at 49 does not.
            if (target == null)
                target = t;
            else if (t.AttackPosition < target.AttackPosition - model.cAttackRange * 0.2f)
                target = t;
        }
        else if (owner.cModel.cEgoType == Character.EgoType.Monster)
        {
            if (target == null)
            {
                GameCharacter t = PlayManager.SP.GetLiveHeroInLine(lineIndex);
                if (t != null)
                    target = t;
            }
        }

        // Whatever was found, a target whose skill holds a visible golem is swapped for that
        // golem.
        if (target != null)
        {
            if (target.cSkill != null)
            {
                if (target.cSkill.cGolem != null)
                {
                    if (target.cSkill.cGolem.cVisible)
                        target = target.cSkill.cGolem;
                }
            }
        }
    }

    protected override void Forward()
    {
        // A waiting golem with no target stands still.
        if (isWaiting && target == null) return;

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Walk"))
        {
            if (effector.freezeCount == 0 && effector.faintingCount == 0)
            {
                if (owner.cModel.cEgoType == Character.EgoType.Hero)
                    MoveForward(GameMovement.MoveType.GoRight, moveSpeed);
                else if (owner.cModel.cEgoType == Character.EgoType.Monster)
                    MoveForward(GameMovement.MoveType.GoLeft, moveSpeed);
            }
        }
    }

    /// <summary>
    /// Front edge of the trigger box in world x: the right edge for a hero's golem and the left
    /// edge for a monster's.
    /// </summary>
    public override float AttackPosition
    {
        get
        {
            if (owner.cModel.cEgoType == Character.EgoType.Hero)
                return transform.position.x + trigger.center.x + trigger.size.x * 0.5f;
            else
                return transform.position.x + trigger.center.x - trigger.size.x * 0.5f;
        }
    }
}
