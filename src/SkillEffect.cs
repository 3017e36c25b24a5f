/// <summary>
/// The numbers of one skill effect; the skill's info text shows them through its placeholders.
/// </summary>
[System.Serializable]
public class SkillEffect
{
    public float periodSecondX;
    public float periodSecondY;
    public float value;
    public float rate;
    public float power;
    public float casting;
    public float increase;
    public float decrease;
    public float seconds;
    public float distance;
    public float probability;
    public int count;
}
