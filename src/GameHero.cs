/*
 * Drives a hero that walks right along its line, takes the leftmost monster as its target and
 * attacks it once in range. CheckState updates death and speed, then the target and whether to
 * wait for the other heroes; Forward moves the hero only while the Walk animation plays. Picked-up
 * items are equipped through AcquireItem, and armor replaces the whole animated body through
 * SetArmor. A recover-HP tutorial is offered while HP is under 30 percent.
 */
using UnityEngine;

public class GameHero : GameCharacter
{
    private bool isWaiting = false;
    private bool recoverTutorialPlayed = false;

    public Item acquiredItem = null;

    public void SetArmor(GameObject armorObject)
    {
        if (armorObject == null) return;

        // The armor object becomes the hero's body: it is placed at the hero's origin and supplies
        // the new animator, weapon slot, projectile spawner and face slot.
        armorObject.transform.SetParent(transform);
        armorObject.transform.localPosition = Vector3.zero;

        Animator arm = armorObject.GetComponent<Animator>();
        WeaponSlot slot = armorObject.GetComponent<WeaponSlot>();

        Animator oldAnimator = animator;
        // The equipped weapon object is handed to the new slot before the old animator's object is
        // destroyed.
        if (weaponSlot != null)
        {
            GameObject weaponObject = weaponSlot.GetWeapon();
            if (weaponObject != null)
                slot.SetWeapon(weaponObject);
        }

        animator = arm;
        weaponSlot = slot;
        projectileSpawner = slot.projectileSlot;
        faceSlot = armorObject.GetComponent<FaceSlot>();
        if (oldAnimator != null) Destroy(oldAnimator.gameObject);
    }

    protected override void CheckState()
    {
        CheckOwnState();
        if (currState == State.Dead)
            if (hpGauge.cCurHP == 0f)
                return;

        // Stun, fall, skill and repeat attack run to their end without any target or waiting
        // updates.
        if (currState == State.Stun || currState == State.Fall || currState == State.Skill || currState == State.RepeatAttack)
            return;

        CheckTargetState();
        CheckColleagueState();

        if (recoverTutorialPlayed == false)
        {
            // With max HP 200 the check fires below 60; once the tutorial counts as played, the
            // flag stops further checks.
            if (hpGauge.cCurHP < (hpGauge.cMaxHP * 0.3f))
            {
                if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.RecoverHP))
                    TutorialManager.ShowTutorial(TutorialManager.TutorialKind.RecoverHP, 0, hpGauge.transform.position + new Vector3(0, 0.5f, 0), null);
                else
                    recoverTutorialPlayed = true;
            }
        }
    }

    private void CheckOwnState()
    {
        if (hpGauge.cCurHP == 0f)
        {
            if (currState != State.Dead)
            {
                PlayAnimation("Die");
                ReserveDestroy();
            }
            currState = State.Dead;

            ChangeFace(FaceSlot.FaceType.Hit, true, 0f);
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

    private void CheckColleagueState()
    {
        // Waiting only applies while at least two heroes are alive.
        if (2 <= PlayManager.SP.GetLiveHeroCount())
        {
            float heroStartPos = PlayManager.SP.GetHeroStartPosition(lineIndex).x;
            float distFromStart = transform.position.x - heroStartPos;
            // With waitColleagueDistance 10, the hero starts waiting at 10 or more from the hero
            // start and resumes only below 9, so it does not flicker at the boundary.
            if (isWaiting)
            {
                if (distFromStart < PlayManager.SP.waitColleagueDistance * 0.9f)
                    isWaiting = false;
                else
                    isWaiting = true;
            }
            else
            {
                if (PlayManager.SP.waitColleagueDistance <= distFromStart)
                    isWaiting = true;
                else
                    isWaiting = false;
            }
        }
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
            float dist = Mathf.Abs(tPos - transform.position.x);
            // A target whose front edge is already behind the hero counts as distance zero, so it
            // is attacked at once.
            if (target.AttackPosition < transform.position.x)
                dist = 0f;

            float attackRange = model.cAttackRange;
            // Targets still right of the monster start position are not attacked; the hero walks
            // toward them or waits.
            if (PlayManager.SP.GetMonsterStartPosition(lineIndex).x < target.transform.position.x)
            {
                if (isWaiting)
                    currState = State.Idle;
                else
                    currState = State.Walk;
            }
            else if (dist <= attackRange)
                currState = State.Attack;
            else
                currState = State.Walk;
        }
    }

    private void FindTarget()
    {
        if (targetable == false) return;

        GameCharacter t = PlayManager.SP.GetLeftEndMonster(cLineIndex);
        if (t == null) return;

        // The first monster found is taken; a later leftmost monster replaces it only when it is
        // more than a fifth of the attack range further left.
        if (target == null)
            target = t;
        else if (t.AttackPosition < target.AttackPosition - model.cAttackRange * 0.2f)
            target = t;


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
        if (isWaiting && target == null) return;

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Walk"))
        {
            if (effector.freezeCount == 0 && effector.faintingCount == 0)
                MoveForward(GameMovement.MoveType.GoRight, moveSpeed);
            // The normal face is restored while walking, even when freezing or fainting stops the
            // movement.
            ChangeFace(FaceSlot.FaceType.Nomal, false, 0f);
        }
    }

    public void AcquireItem(Item item)
    {
        if (item == null) return;
        acquiredItem = item;


        // After the type-specific step, every item is recorded on the model, which must be a Hero
        // for the cast to succeed.
        if (item.cItemType == Item.ItemType.Skill)
        {
            skill = (Skill)item;
            InitSkill();
        }
        else if (item.cItemType == Item.ItemType.Weapon)
        {
            if (weapon != null)
                weapon.RestoreOwnerStet();
            weapon = (Weapon)item;
            if (weapon.prefab != null)
            {
                GameObject equipObject = Instantiate(weapon.prefab);
                weaponSlot.SetWeapon(equipObject);
            }

            currState = State.Idle;

            InitWeapon();
        }
        else if (item.cItemType == Item.ItemType.Armor)
        {
            if (armor != null)
                armor.RestoreOwnerStet();
            armor = (Armor)item;
            if (armor.prefab != null)
            {
                GameObject armorObject = Instantiate(armor.prefab);
                SetArmor(armorObject);
            }

            currState = State.Idle;

            InitArmor();
        }

        ((Hero)model).SetItemForHeroData(item);
    }

    public void RecoverHpForLevelUp()
    {
        // HP is reset against the model's current MaxHP stet value.
        hpGauge.ResetForLevelUp(model.cStet.GetValue(Stet.StetType.MaxHP));
    }





    /// <summary>
    /// Right edge of the trigger box in world x; monsters use their left edge, so the two fronts
    /// face each other.
    /// </summary>
    public override float AttackPosition
    {
        get { return transform.position.x + trigger.center.x + trigger.size.x * 0.5f; }
    }
}
