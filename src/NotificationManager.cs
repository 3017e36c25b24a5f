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

    public static NotificationManager Instance { get; private set; }

    public List<Reward> rewardList = new List<Reward>();

    private void Awake()
    {
        Instance = this;
    }

    public void DeleteRepeatReward(Reward reward)
    {
        rewardList.Remove(reward);
    }
}
