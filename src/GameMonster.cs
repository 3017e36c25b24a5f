/*
 * Base class for line monsters that walk left toward the line's hero, attack in range and drop one
 * item on death. A boss whose gauge raises cBossTriggered can, while two or more heroes are alive,
 * hand itself to PlayManager's travel selection. A travel runs StartTravel, ReserveTravel, Travel
 * and CheckTravelComplete in that order, moving the monster off to the right and into another
 * line. While in Travel, CheckState skips its normal checks, and regeonable stays false until the
 * monster is back near its start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMonster : GameCharacter
{
    private int buttonIndex;

    /// <summary>
    /// Destination line for a pending travel; -1 when there is none.
    /// </summary>
    private int travelLineIndex = -1;
    public bool unactivateInAwake = true;
    public int cButtonIndex
    {
        get { return buttonIndex; }
        set { buttonIndex = value; }
    }

    private void Awake()
    {
        if (unactivateInAwake)
        {
            gameObject.SetActive(false);
        }
    }

    public override void StartMovement()
    {
        base.StartMovement();
        StartCoroutine(InitCapsuleCollider());
    }

    protected override void CheckState()
    {
        if (currState == State.Travel) return;

        CheckOwnState();
        if (currState == State.Dead)
            if (hpGauge.cCurHP == 0f)
                return;

        if (currState == State.Stun || currState == State.Fall || currState == State.Skill || currState == State.RepeatAttack)
            return;


        CheckTargetState();
    }

    private void CheckOwnState()
    {
        if (hpGauge.cCurHP == 0f)
        {
            if (currState != State.Dead)
            {
                PlayAnimation("Die");
                PrepareDestroy();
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

            // Only bosses check for the travel trigger, and only while alive.
            if ((model as Monster).classType == Monster.ClassType.Boss)
                CheckTravelTiming();
        }
    }


    protected virtual void PrepareDestroy()
    {
        DropItem();
    }

    private void CheckTravelTiming()
    {
        if (currState == State.RepeatAttack)
            return;


        if (hpGauge.cBossTriggered)
        {
            // The flag is cleared before any other check, so a trigger seen while the target is
            // dead is dropped rather than retried.
            hpGauge.cBossTriggered = false;

            if (target != null)
                if (target.cHpGauge.cCurHP == 0f)
                    return;

            if (TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Boss) == false)
                TutorialManager.ShowTutorial(TutorialManager.TutorialKind.Boss, 1, Vector3.zero);

            if (2 <= PlayManager.SP.GetLiveHeroCount())
                StartTravelSelectMode();
        }
    }

    protected virtual void StartTravelSelectMode()
    {
        PlayManager.SP.StartTravelSelectMode(this);
    }

    private void CheckTargetState()
    {
        if (targetable == false) return;

        FindTarget();
        // A dead or destroy-reserved target is dropped without setting noTarget, so this call ends
        // at the null check below; a new target or a travel is settled on a later call.
        bool noTarget = false;
        if (target == null)
            noTarget = true;
        else if (target.cHpGauge.cCurHP == 0f || target.cDestroyReserveed)
            target = null;


        if (noTarget)
        {
            // With no hero alive the monster idles; otherwise having no target starts a travel
            // with the default index -1.
            if (PlayManager.SP.GetLiveHeroCount() == 0)
                currState = State.Idle;
            else if (currState != State.Travel)
                StartTravel();
        }

        if (target == null) return;

        // Right of a point 2 units left of the monster start position, the monster keeps walking
        // in and does not attack.
        if (PlayManager.SP.GetMonsterStartPosition(lineIndex).x - 2f < transform.position.x)
            currState = State.Walk;
        else
        {
            float tPos = target.AttackPosition;
            float dist = Mathf.Abs(tPos - transform.position.x);
            // Being left of the target's front edge means it overlaps or has passed the target,
            // which counts as distance zero.
            if (transform.position.x < target.AttackPosition)
                dist = 0f;

            float attackRange = model.cAttackRange;
            if (effector.targetRangeValue != 0f)
                attackRange = effector.targetRangeValue;

            if (dist < attackRange)
                currState = State.Attack;
            else
                currState = State.Walk;
        }
    }

    private void FindTarget()
    {
        if (targetable == false) return;

        if (target == null)
        {
            GameCharacter t = PlayManager.SP.GetLiveHeroInLine(cLineIndex);
            if (t != null)
                target = t;
        }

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
        if (target == null) return;

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Walk"))
            if (effector.freezeCount == 0 && effector.faintingCount == 0)
                MoveForward(GameMovement.MoveType.GoLeft, moveSpeed);
    }


    protected override void Travel()
    {
        if (PlayManager.SP.GetLiveHeroCount() == 0)
        {
            currState = State.Idle;
            return;
        }

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Walk"))
        {
            // The monster runs right until 20 units past the line's monster start x. It is then
            // moved to travelLineIndex through PlayManager, and the completion check begins.
            if (transform.position.x < PlayManager.SP.GetMonsterStartPosition(cLineIndex).x + 20f)
                MoveForward(GameMovement.MoveType.GoRightFast, model.cMoveSpeed);
            else
            {
                PlayManager.SP.ReplaceLiveMonster(this, travelLineIndex);
                travelLineIndex = -1;
                hpGauge.cBossTriggered = false;
                StartCheckTravelComplete();
            }
        }
    }

    private void DropItem()
    {
        // Only the first set slot among weapon, armor, skill and posion is used; if that item is
        // usable only by monsters nothing drops, even when a later slot holds an item.
        DropItem dItem = null;
        if (weapon != null)
        {
            if (weapon.cUsableClass != Item.UsableClass.Monster)
                dItem = DropItemSpawner.MakeDropItem(weapon, lineIndex);
        }
        else if (armor != null)
        {
            if (armor.cUsableClass != Item.UsableClass.Monster)
                dItem = DropItemSpawner.MakeDropItem(armor, lineIndex);
        }
        else if (skill != null)
        {
            if (skill.cUsableClass != Item.UsableClass.Monster)
                dItem = DropItemSpawner.MakeDropItem(skill, lineIndex);
        }
        else if (posion != null)
            dItem = DropItemSpawner.MakeDropItem(posion, lineIndex);

        if (dItem == null) return;

        // The drop appears 5 units right of the gauge point, at the line's depth, and is launched
        // upward at 20.
        Vector3 dPos = gaugePoint.position;
        dPos.x += 5f;
        dPos.z = PlayManager.SP.monsterStartPositionList[lineIndex].position.z;

        dItem.gameObject.SetActive(true);
        dItem.transform.position = dPos;
        dItem.SetVelocity(new Vector3(0, 20, 0));
        dItem.ReserveStopCollision();

        itemGauge.gameObject.SetActive(false);
    }

    public virtual void StartTravel(int travelIndex = -1)
    {
        if (lineIndex == travelIndex)
            return;

        StartCoroutine(ReserveTravel(travelIndex));
    }

    private IEnumerator ReserveTravel(int travelIndex)
    {
        // The travel waits until stun, fall, skill and repeat attack end, so none of them is cut
        // short.
        while (currState == State.Stun || currState == State.Fall
            || currState == State.Skill || currState == State.RepeatAttack)
            yield return null;


        travelLineIndex = travelIndex;
        // The travelling monster cannot be targeted, loses its target and has its freeze and faint
        // counts cleared, so nothing halts the move.
        SetTargetable(false);
        target = null;
        effector.faintingCount = 0;
        effector.freezeCount = 0;

        regeonable = false;

        currState = State.Travel;
    }

    protected virtual void StartCheckTravelComplete()
    {
        StartCoroutine(CheckTravelComplete());
    }

    private IEnumerator CheckTravelComplete()
    {
        // Once the state leaves Travel the monster becomes targetable and Idle; regeonable returns
        // only when it is at least 2 units left of the line's monster start x.
        while (currState == State.Travel)
            yield return null;

        SetTargetable(true);
        currState = State.Idle;

        while (PlayManager.SP.GetMonsterStartPosition(lineIndex).x - 2f < transform.position.x)
            yield return null;

        regeonable = true;
    }



    /// <summary>
    /// Left edge of the trigger box in world x, the side that faces the heroes.
    /// </summary>
    public override float AttackPosition
    {
        get { return transform.position.x + trigger.center.x - trigger.size.x * 0.5f; }
    }
}
