/// <summary>
/// A character built from MonsterInfo at a given level, marked normal or boss.
/// </summary>
public class Monster : Character
{
    public enum ClassType { Normal, Boss }

    public ClassType classType;

    public Monster(MonsterInfo monsterInfo, int level)
    {
        egoType = EgoType.Monster;
        classType = monsterInfo.classType;
        this.level = level;
        MakeCharacter(monsterInfo);
    }
}
