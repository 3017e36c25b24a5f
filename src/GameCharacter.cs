using System.Collections;
using UnityEngine;

/// <summary>
/// A fighter on a lane. Once started, each frame it checks its state and then walks, travels, attacks
/// or plays the state's animation, and charges its skill. Heroes, monsters and golems decide the state.
/// </summary>
public abstract class GameCharacter : MonoBehaviour
{
    public enum State { Idle, Walk, Attack, Skill, RepeatAttack, Stun, Fall, Travel, Dead }

    // The animator's "State" parameter value of each state.
    protected static readonly int[] stateHash = { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
    // Seconds the Die animation plays before the character is removed.
    private static readonly float DIE_TIME = 1f;

    [SerializeField]
    protected Animator animator;
    [SerializeField]
    protected BoxCollider trigger;
    [SerializeField]
    protected Transform gaugePoint;
    [SerializeField]
    protected HPGauge hpGauge;
    [SerializeField]
    protected ItemGauge itemGauge;
    [SerializeField]
    protected WeaponSlot weaponSlot;
    [SerializeField]
    protected Transform projectileSpawner;
    [SerializeField]
    protected FaceSlot faceSlot;

    protected Effector effector = new Effector();
    protected Character model;
    protected GameCharacter target;
    protected State currState = State.Idle;
    protected int lineIndex;
    protected float moveSpeed;
    protected bool targetable = true;
    protected bool regeonable = true;
    protected bool destroyReserved;
    protected Weapon weapon;
    protected Armor armor;
    protected Skill skill;
    protected Posion posion;

    private bool moving_;
    private float attackTime_;
    private State animatedState_ = State.Idle;

    public HPGauge cHpGauge { get { return hpGauge; } }
    public GameCharacter cTarget { get { return target; } set { target = value; } }
    public int cLineIndex { get { return lineIndex; } set { lineIndex = value; } }
    public Character cModel { get { return model; } }
    public Skill cSkill { get { return skill; } }
    public State cState { get { return currState; } set { currState = value; } }
    public bool cDestroyReserveed { get { return destroyReserved; } }
    public bool cTargetable { get { return targetable; } }

    public abstract float AttackPosition { get; }

    protected abstract void CheckState();
    protected abstract void Forward();

    /// <summary>
    /// Builds the character from its skin unless a model is set already, fills its HP and equips what
    /// it carries; a hero or monster then joins the field at its lane (cLineIndex) start point.
    /// </summary>
    public virtual void Initialize()
    {
        if (model == null) MakeModel();
        InitWeapon();
        InitArmor();
        InitHPGauge();
        InitSkill();
        PlayManager.SP.AddLiveCharacter(this);
    }

    public virtual void StartMovement()
    {
        moving_ = true;
    }

    protected virtual void Update()
    {
        if (!moving_) return;

        if (regeonable && 0f < hpGauge.cCurHP) hpGauge.Recover(model.cRegenHP * Time.deltaTime);
        CheckState();
        // Dying in CheckState stops the character with its Die animation showing.
        if (!moving_) return;

        if (animatedState_ != currState)
        {
            animatedState_ = currState;
            SetAnimationInteager(stateHash[(int)currState]);
        }
        SetAnimationSpeed(effector.freezeCount == 0 ? 1f : 0f);

        switch (currState)
        {
            case State.Walk:
                PlayAnimation("Walk");
                Forward();
                break;
            // Travel moves only while the Walk animation shows, as walking does.
            case State.Travel:
                PlayAnimation("Walk");
                Travel();
                break;
            case State.Attack:
                PlayAnimation("Attack");
                Attack();
                break;
            default:
                PlayAnimation(currState.ToString());
                break;
        }
        ChargeSkill();
    }

    private void MakeModel()
    {
        SkillSkin skillSkin;
        EquipmentSkin weaponSkin;
        EquipmentSkin armorSkin;
        HeroSkin heroSkin = GetComponent<HeroSkin>();
        if (heroSkin != null)
        {
            HeroData heroData = DataBank.GetHeroData(heroSkin.heroInfo.classType);
            model = new Hero(heroSkin.heroInfo, heroData);
            if (heroData == null) return;
            skillSkin = SkinManager.SP.GetSkillSkin(heroData.cSkill);
            weaponSkin = SkinManager.SP.GetWeaponSkin(heroData.cWeapon);
            armorSkin = SkinManager.SP.GetArmorSkin(heroData.cArmor);
        }
        else
        {
            // Monsters grow with the stage number.
            MonsterSkin monsterSkin = GetComponent<MonsterSkin>();
            model = new Monster(monsterSkin.monsterInfo, StageInfoSender.SP.GetStageInfoBundle().stageNumber);
            skillSkin = monsterSkin.skill;
            weaponSkin = monsterSkin.weapon;
            armorSkin = monsterSkin.armor;
            if (monsterSkin.posion != null)
            {
                monsterSkin.posion.InitializeEffectList();
                posion = new Posion(monsterSkin.posion.posionInfo);
            }
        }
        if (skillSkin != null) skill = new Skill(skillSkin.skillInfo);
        if (weaponSkin != null) weapon = new Weapon(weaponSkin.equipmentInfo);
        if (armorSkin != null) armor = new Armor(armorSkin.equipmentInfo);
    }

    protected void InitHPGauge()
    {
        hpGauge.Init(model.cStet.GetValue(Stet.StetType.MaxHP));
    }

    protected void InitWeapon()
    {
        if (weapon != null) weapon.SetOwnerStet(model.cStet);
    }

    protected void InitArmor()
    {
        if (armor != null) armor.SetOwnerStet(model.cStet);
    }

    /// <summary>
    /// Shows the skill gauge, empty, when there is a skill, and makes the golem a golem skill summons.
    /// </summary>
    protected void InitSkill()
    {
        if (itemGauge != null)
        {
            itemGauge.gameObject.SetActive(skill != null);
            itemGauge.cFillValue = 0f;
        }
        if (skill != null && skill.cSkillInfo.golemPrefab != null && skill.cGolem == null)
            MakeGolem();
    }

    private void MakeGolem()
    {
        SkillEffect effect = skill.cSkillInfo.cSkillEffectList[0];
        GameGolem golem = Instantiate(skill.cSkillInfo.golemPrefab);
        golem.cOwner = this;
        golem.cStetScale = effect.rate;
        golem.cUsableTime = effect.seconds;
        golem.Initialize();
        // Unseen until it is summoned, which fades it in.
        golem.GetComponent<CharacterMaterial>().SetAlpha(0f);
        skill.cGolem = golem;
    }

    private void Attack()
    {
        attackTime_ += Time.deltaTime;
        if (target == null || attackTime_ < model.cAttackDelay) return;

        attackTime_ = 0f;
        target.cHpGauge.Damage(model.cPower);
    }

    /// <summary>
    /// The gauge fills over the skill's cool time; when full, the skill fires during an attack.
    /// </summary>
    private void ChargeSkill()
    {
        if (skill == null) return;

        itemGauge.cFillValue += Time.deltaTime / skill.cCoolTime;
        if (itemGauge.cFillValue < 1f || currState != State.Attack || target == null) return;

        SkillInfo skillInfo = skill.cSkillInfo;
        if (skillInfo.golemPrefab != null)
        {
            // One golem at a time: a full gauge waits until the summoned one has left.
            if (skill.cGolem != null && skill.cGolem.cVisible) return;
            if (skill.cGolem == null || skill.cGolem.cDestroyReserveed) MakeGolem();
            skill.cGolem.transform.position = transform.position;
            skill.cGolem.Summon();
        }
        else
        {
            foreach (SkillEffect effect in skillInfo.cSkillEffectList)
            {
                target.cHpGauge.Damage(effect.power);
                hpGauge.Recover(effect.value);
            }
        }
        RessetSkillSetting();
    }

    protected virtual void RessetSkillSetting()
    {
        itemGauge.cFillValue = 0f;
    }

    /// <summary>
    /// Only monsters travel; any other character asked to stands still instead.
    /// </summary>
    protected virtual void Travel()
    {
        currState = State.Idle;
    }

    protected void MoveForward(GameMovement.MoveType moveType, float speed)
    {
        transform.position += GameMovement.GetDirection(moveType) * (speed * Time.deltaTime);
    }

    /// <summary>
    /// Leaves the live lists at once, stops acting and fades out, and is destroyed once Die has played.
    /// </summary>
    protected void ReserveDestroy()
    {
        destroyReserved = true;
        moving_ = false;
        PlayManager.SP.RemoveLiveCharacter(this);
        CharacterMaterial characterMat = GetComponent<CharacterMaterial>();
        if (characterMat != null) characterMat.StartFadeOut();
        Destroy(gameObject, DIE_TIME);
    }

    /// <summary>
    /// Its hit collider is set up a frame after it starts; until then it cannot be targeted.
    /// </summary>
    protected IEnumerator InitCapsuleCollider()
    {
        SetTargetable(false);
        yield return null;
        SetTargetable(true);
    }

    protected void SetTargetable(bool value)
    {
        targetable = value;
    }

    protected void ChangeFace(FaceSlot.FaceType faceType, bool fix, float time)
    {
        if (faceSlot != null) faceSlot.SetFace(faceType, fix, time);
    }

    public virtual void PlayAnimation(string stateName)
    {
        animator.Play(stateName);
    }

    public virtual void SetAnimationSpeed(float speed)
    {
        animator.speed = speed;
    }

    public virtual void SetAnimationInteager(int value)
    {
        animator.SetInteger("State", value);
    }
}
