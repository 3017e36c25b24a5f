/// <summary>
/// How much each stat grows per level.
/// </summary>
[System.Serializable]
public class StetFactor
{
    public float incVit;
    public float incStr;
    public float incDex;
    public float incInt;
}
