/*
 * One reward row in the mailbox: the mailbox fills its texts and Reward, and the claim button
 * sends it either to the parent PopupMailbox or to the server by object id.
 */
using UnityEngine;
using UnityEngine.UI;
using Server;

public class MailRewardItem : MonoBehaviour
{
    [SerializeField]
    private Text message_;
    [SerializeField]
    private Text gemCount_;

    private Reward reward_;

    public string Message
    {
        set { message_.text = value; }
    }

    public string GemCount
    {
        set { gemCount_.text = value; }
    }

    public Reward Reward
    {
        get { return reward_; }
        set { reward_ = value; }
    }

    public void TouchClaimButton()
    {
        // A notification's reward is not on the server: the mailbox takes it off here.
        if (NotificationManager.Instance != null && NotificationManager.Instance.rewardList.Contains(Reward))
        {
            // Needs a PopupMailbox among this row's parents.
            GetComponentInParent<PopupMailbox>().DeleteRewardMailHeart(this);
        }
        else
        {
            ServerManager.instance.ClaimReward(Reward.ObjectId);
        }
    }
}
