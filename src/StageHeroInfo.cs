/// <summary>
/// A hero slot of a stage: whether it may play, the hero and the skill it brings (keywords).
/// </summary>
[System.Serializable]
public class StageHeroInfo
{
    public bool usable;
    public string hero;
    public string skill;

    public HeroInfo cHeroInfo
    {
        get
        {
            HeroSkin heroSkin = SkinManager.SP.GetHeroSkin(SkinManager.SP.GetHeroIndex(hero));
            return heroSkin == null ? null : heroSkin.heroInfo;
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

    public StageHeroInfo Clone()
    {
        return (StageHeroInfo)MemberwiseClone();
    }
}
