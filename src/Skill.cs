/// <summary>
/// A skill item made from a SkillInfo, keeping that info, its own cool time and a GameGolem set
/// from outside.
/// </summary>
public class Skill : Item
{
    private SkillInfo skillInfo_;
    private float coolTime_;
    private GameGolem golem_;

    public Skill(SkillInfo skillInfo)
    {
        itemType = ItemType.Skill;
        usableClass = skillInfo.usableClass;
        keyword = skillInfo.keyword;
        profileSprite = skillInfo.profileSprite;
        skillInfo_ = skillInfo;
        // Starts at the info's cool time; changing cCoolTime leaves the SkillInfo untouched.
        coolTime_ = skillInfo.coolTime;
    }

    public SkillInfo cSkillInfo { get { return skillInfo_; } }
    public float cCoolTime { get { return coolTime_; } set { coolTime_ = value; } }
    public GameGolem cGolem { get { return golem_; } set { golem_ = value; } }
}
