/*
 * Fills a mail notice row's title and message, making the row taller to fit the message.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailNoticeItem : MonoBehaviour {
    [SerializeField]
    private Text title_;
    [SerializeField]
    private Text message_;

    public string Title {
        get {
            return title_.text;
        }
        set {
            title_.text = value;
        }
    }

    public string Message {
        set {
            message_.text = value;

            // The height is added rather than replaced, so each Message assignment grows the row
            // again.
            GetComponent<LayoutElement>().minHeight += message_.preferredHeight;
        }
    }
}
