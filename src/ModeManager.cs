/*
 * Holds the current stage mode, starting from the inspector value and set by any caller.
 */
using UnityEngine;

public class ModeManager : Singleton<ModeManager>
{
    public enum EnumMode { normalStage, normalStageFirst }

    [SerializeField]
    private EnumMode currentMode_ = EnumMode.normalStage;

    public EnumMode CurrentMode
    {
        get { return currentMode_; }
        set { currentMode_ = value; }
    }
}
