/// <summary>
/// Character data for a monster, plus whether it is normal or boss.
/// </summary>
[System.Serializable]
public class MonsterInfo : CharacterInfo
{
    public Monster.ClassType classType;
}
