/// <summary>
/// A monster slot of a stage: whether it appears, the monster and its skill (keywords).
/// </summary>
[System.Serializable]
public class StageMonsterInfo
{
    public bool usable;
    public string monster;
    public string skill;

    public MonsterInfo cMonsterInfo
    {
        get
        {
            MonsterSkin monsterSkin = SkinManager.SP.GetMonsterSkin(SkinManager.SP.GetMonsterIndex(monster));
            return monsterSkin == null ? null : monsterSkin.monsterInfo;
        }
    }

    public SkillInfo cSkillInfo
    {
        get
        {
            SkillSkin skillSkin = SkinManager.SP.GetSkillSkin(skill);
            return skillSkin == null ? null : skillSkin.skillInfo;
        }
    }
}
