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

    [SerializeField]
    private int heartReward_ = 1;

    public List<Reward> rewardList = new List<Reward>();

    private void Awake()
    {
        Instance = this;
    }

    // A notification that repeats before its reward is taken gives no second one.
    public void AddRepeatReward(E_NOTI noti)
    {
        if (rewardList.Exists(r => r.ObjectId == noti.ToString()))
        {
            return;
        }

        Reward reward = new Reward();
        reward.ObjectId = noti.ToString();
        reward.type = "heart";
        reward.money = heartReward_;
        rewardList.Add(reward);
    }

    public void DeleteRepeatReward(Reward reward)
    {
        rewardList.Remove(reward);
    }
}
