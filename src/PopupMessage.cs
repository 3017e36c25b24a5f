/*
 * Popup that shows its metadata's "message" entry; a null entry keeps the prefab's text.
 */
using UnityEngine;
using TMPro;

public class PopupMessage : PopupNormal
{
    [SerializeField]
    protected TextMeshProUGUI message_;

    public override bool Init(Metadata metadata)
    {
        if (!base.Init(metadata))
        {
            return false;
        }

        if (metadata["message"] != null)
        {
            message_.text = metadata["message"].ToString();
        }
        return true;
    }
}
