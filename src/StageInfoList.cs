/*
 * On Awake, parses the stage TextAsset as a JSON list of StageInitialInfo and publishes itself as
 * SP; GetStageInfo returns the first entry with that stage number, or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageInfoList : MonoBehaviour
{
    public static StageInfoList SP;

    [SerializeField]
    private TextAsset stageData = null;

    private List<StageInitialInfo> stageInfoList_;

    private void Awake()
    {
        SP = this;
        stageInfoList_ = JsonManager.JsonDeserialize<List<StageInitialInfo>>(stageData.text);
    }

    public StageInitialInfo GetStageInfo(int stageNumber)
    {
        return stageInfoList_.Find(s => s.stageInfoBundle.stageNumber == stageNumber);
    }
}
