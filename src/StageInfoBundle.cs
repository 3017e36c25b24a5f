using System.Collections.Generic;

/// <summary>
/// Who plays a stage: its five hero slots (Warrior..Thief) and its monster slots.
/// </summary>
[System.Serializable]
public class StageInfoBundle
{
    public int stageNumber;
    public StageHeroInfo warriorInfo;
    public StageHeroInfo wizardInfo;
    public StageHeroInfo druidInfo;
    public StageHeroInfo archerInfo;
    public StageHeroInfo thiefInfo;
    public List<StageMonsterInfo> monsterInfoList;

    /// <summary>
    /// A copy to change for one play. A null origin gives an empty bundle for the data reader to fill.
    /// </summary>
    public StageInfoBundle(StageInfoBundle origin)
    {
        if (origin == null) return;

        stageNumber = origin.stageNumber;
        warriorInfo = origin.warriorInfo.Clone();
        wizardInfo = origin.wizardInfo.Clone();
        druidInfo = origin.druidInfo.Clone();
        archerInfo = origin.archerInfo.Clone();
        thiefInfo = origin.thiefInfo.Clone();
        monsterInfoList = new List<StageMonsterInfo>(origin.monsterInfoList);
    }

    /// <summary>
    /// Each hero the player has brings the skill it carries into its slot.
    /// </summary>
    public void MergeHeroDatas()
    {
        foreach (StageHeroInfo info in GetStageHeroInfoList())
        {
            HeroInfo heroInfo = info.cHeroInfo;
            HeroData heroData = heroInfo == null ? null : DataBank.GetHeroData(heroInfo.classType);
            if (heroData != null && !string.IsNullOrEmpty(heroData.cSkill))
                info.skill = heroData.cSkill;
        }
    }

    public List<StageHeroInfo> GetStageHeroInfoList()
    {
        return new List<StageHeroInfo> { warriorInfo, wizardInfo, druidInfo, archerInfo, thiefInfo };
    }

    public List<StageMonsterInfo> GetStageMonsterInfoList()
    {
        return monsterInfoList;
    }
}
