using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one page (step) of a tutorial, its image at the position given; its button closes it and
/// then runs the finish action.
/// </summary>
public class PopupTutorial : Popup
{
    [SerializeField]
    private Image image_;

    private int step_;
    private System.Action finishAction_;

    public int cStep
    {
        get { return step_; }
    }

    public override bool Init(Metadata metadata)
    {
        if (!base.Init(metadata))
        {
            return false;
        }

        step_ = (int)metadata["step"];
        image_.transform.position = (Vector3)metadata["position"];
        finishAction_ = metadata["action"] as System.Action;
        return true;
    }

    public void TouchButton()
    {
        Singleton<PopupManager>.instance.Close(this);
        if (finishAction_ != null)
        {
            finishAction_();
        }
    }
}
