using System;

[Serializable]
public class AchievementSaveData
{
    public EnumClass.AchievementType achievementType_;
    public EnumClass.AchievementGroup achievementGroup_;
    public int totalCount_;
    public bool[] rewarded_;
    public int index_;
    public long clearTime_;

    /// <summary>
    /// The first step whose reward is not taken; the last step once all are taken.
    /// </summary>
    public int Step
    {
        get
        {
            int step = Array.IndexOf(rewarded_, false);
            return step < 0 ? rewarded_.Length - 1 : step;
        }
    }

    public bool IsTakeAllReward
    {
        get { return Array.IndexOf(rewarded_, false) < 0; }
    }
}
