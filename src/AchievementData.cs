using System;

[Serializable]
public class AchievementData
{
    public EnumClass.AchievementType achievementType_;
    public EnumClass.AchievementGroup achievementGroup_;
    public bool isCountReset_;
    // One entry per reward step; completeCount_ is the running total that step needs.
    public AchievementInfomation[] achievementInfomation_;
}
