using UnityEngine;

/// <summary>
/// Plays one cut scene; when it has run its length or is skipped, the popup closes itself and then
/// runs the finish action.
/// </summary>
public class PopupCutScene : Popup
{
    [SerializeField]
    private Animator animator_;
    [SerializeField]
    private float playTime_ = 3f;

    private System.Action finishAction_;

    public override bool Init(Metadata metadata)
    {
        if (!base.Init(metadata))
        {
            return false;
        }

        finishAction_ = metadata["action"] as System.Action;
        animator_.Play(metadata["cutScene"].ToString());
        Invoke("Skip", playTime_);
        return true;
    }

    public void Skip()
    {
        CancelInvoke();
        Singleton<PopupManager>.instance.Close(this);
        System.Action finishAction = finishAction_;
        // Cleared first so that a second skip runs nothing.
        finishAction_ = null;
        if (finishAction != null)
        {
            finishAction();
        }
    }
}
