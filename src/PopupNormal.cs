using UnityEngine;

/// <summary>
/// A popup whose button runs the action it was opened with, or closes it when none was given.
/// </summary>
public class PopupNormal : Popup
{
    private System.Action action_;

    public override bool Init(Metadata metadata)
    {
        if (!base.Init(metadata))
        {
            return false;
        }

        action_ = metadata["action"] as System.Action;
        return true;
    }

    public void TouchButton()
    {
        if (action_ != null)
        {
            action_();
        }
        else
        {
            Singleton<PopupManager>.instance.Close(this);
        }
    }
}
