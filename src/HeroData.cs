/// <summary>
/// What the player's hero has reached: its level and the skill, weapon and armor it carries (keywords).
/// </summary>
public class HeroData
{
    public Hero.ClassType classType;
    private int levelR_;
    private string skill_;
    private string weapon_;
    private string armor_;

    public int cLevelR { get { return levelR_; } set { levelR_ = value; } }
    public string cSkill { get { return skill_; } set { skill_ = value; } }
    public string cWeapon { get { return weapon_; } set { weapon_ = value; } }
    public string cArmor { get { return armor_; } set { armor_ = value; } }
}
