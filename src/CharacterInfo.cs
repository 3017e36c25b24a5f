/// <summary>
/// What a character is, as its skin gives it: text keyword, types, stat growth and fighting values.
/// </summary>
[System.Serializable]
public class CharacterInfo
{
    public string keyword;
    // attackType and dealType are 0 or 1 each (melee/ranged, physical/magical); roleType counts from 0.
    public int attackType;
    public int dealType;
    public int roleType;
    public StetFactor stetFactor = new StetFactor();
    public float baseHP = 100f;
    public float moveSpeed = 2f;
    public float attackRange = 1.5f;
    public float attackDelay = 1f;
    public float regenHP;
}
