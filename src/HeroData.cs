/// <summary>
/// What the player's hero has reached: its level and the skill, weapon and armor it carries (keywords).
/// </summary>
public class HeroData
{
    public Hero.ClassType classType;
    public int cLevelR { get; set; }
    public string cSkill { get; set; }
    public string cWeapon { get; set; }
    public string cArmor { get; set; }
}
