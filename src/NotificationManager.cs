using System.Collections.Generic;
using UnityEngine;
using Server;

/// <summary>
/// Keeps the heart rewards that the daily local notifications hand out until the mailbox takes them.
/// </summary>
public class NotificationManager : MonoBehaviour
{
    // Each name is the ObjectId of its reward.
    public enum E_NOTI
    {
        _HEART_0840,
        _HEART_1320,
        _HEART_1930
    }

    private static NotificationManager instance_;

    public static NotificationManager Instance
    {
        get { return instance_; }
    }

    public List<Reward> rewardList = new List<Reward>();

    private void Awake()
    {
        instance_ = this;
    }

    public void DeleteRepeatReward(Reward reward)
    {
        rewardList.Remove(reward);
    }
}
