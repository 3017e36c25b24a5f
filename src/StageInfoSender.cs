using UnityEngine;

/// <summary>
/// Hands the play field the stage chosen to play.
/// </summary>
public class StageInfoSender : MonoBehaviour
{
    public static StageInfoSender SP;

    [SerializeField]
    private int stageNumber = 1;

    private StageInfoBundle stageInfoBundle_;

    private void Awake()
    {
        SP = this;
    }

    /// <summary>
    /// Made once from the stage list, with the player's heroes merged in.
    /// </summary>
    public StageInfoBundle GetStageInfoBundle()
    {
        if (stageInfoBundle_ == null)
        {
            stageInfoBundle_ = new StageInfoBundle(StageInfoList.SP.GetStageInfo(stageNumber).stageInfoBundle);
            stageInfoBundle_.MergeHeroDatas();
        }
        return stageInfoBundle_;
    }
}
