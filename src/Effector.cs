/// <summary>
/// The effects acting on a character now: speed changes, a replaced attack range, and freeze and
/// faint counts (a character moves only while both are zero).
/// </summary>
public class Effector
{
    public float moveFastValue;
    public float moveSlowValue;
    public float targetRangeValue;
    public int freezeCount;
    public int faintingCount;
}
