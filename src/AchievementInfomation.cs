using System;

/// <summary>
/// One reward step. Titles and messages are keyword keys; a Sub value is formatted into its text,
/// translated first when it is a key itself.
/// </summary>
[Serializable]
public class AchievementInfomation
{
    public int completeCount_;
    public string challengeTitle_;
    public string challengeTitleSub_;
    public string challengeMessage_;
    public string challengeMessageSub_;
    public int rewardCount_;
}
