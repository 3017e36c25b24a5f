using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Server;

/// <summary>
/// One row of up to five heart mails: a thumbnail per sender, their names and the heart count.
/// </summary>
public class MailHeartItem : MonoBehaviour
{
    [SerializeField]
    private Image[] thumbnails_;
    [SerializeField]
    private Text message_;
    [SerializeField]
    private Text heartCount_;

    private List<Mail> mailList_ = new List<Mail>();

    public List<Mail> MailList
    {
        get { return mailList_; }
    }

    public string HeartCount
    {
        set { heartCount_.text = value; }
    }

    // A sender with no picture leaves its slot hidden.
    public void SetThumbnail(int index, string picture)
    {
        thumbnails_[index].enabled = !string.IsNullOrEmpty(picture);
    }

    public void ResetMessage()
    {
        List<string> names = new List<string>();
        foreach (Mail mail in mailList_)
        {
            string name;
            if (mail.sender.TryGetValue("name", out name))
            {
                names.Add(name);
            }
        }
        message_.text = string.Join(", ", names.ToArray());
    }

    public bool ContainsMailWithId(string id)
    {
        return mailList_.Exists(mail => mail.ObjectId == id);
    }

    public void RemoveMailWithId(string id)
    {
        mailList_.RemoveAll(mail => mail.ObjectId == id);
        for (int i = 0; i < thumbnails_.Length; ++i)
        {
            thumbnails_[i].enabled = false;
        }
        for (int i = 0; i < mailList_.Count; ++i)
        {
            SetThumbnail(i, mailList_[i].sender.picture);
        }
        ResetMessage();
        HeartCount = mailList_.Count.ToString();
    }

    // Claims the whole row; each answer (onMailClaim) takes its mail off.
    public void TouchClaimButton()
    {
        foreach (Mail mail in mailList_)
        {
            ServerManager.instance.ClaimMail(mail.ObjectId);
        }
    }
}
