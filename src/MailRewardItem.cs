using UnityEngine;
using UnityEngine.UI;
using Server;

public class MailRewardItem : MonoBehaviour
{
    [SerializeField]
    private Text message_;
    [SerializeField]
    private Text gemCount_;

    public string Message
    {
        set { message_.text = value; }
    }

    public string GemCount
    {
        set { gemCount_.text = value; }
    }

    public Reward Reward { get; set; }

    public void TouchClaimButton()
    {
        // A notification's reward is not on the server: the mailbox takes it off here.
        if (NotificationManager.Instance != null && NotificationManager.Instance.rewardList.Contains(Reward))
        {
            GetComponentInParent<PopupMailbox>().DeleteRewardMailHeart(this);
        }
        else
        {
            ServerManager.instance.ClaimReward(Reward.ObjectId);
        }
    }
}
