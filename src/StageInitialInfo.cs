/// <summary>
/// Serializable wrapper for one stage's StageInfoBundle, read from the stage JSON.
/// </summary>
[System.Serializable]
public class StageInitialInfo
{
    public StageInfoBundle stageInfoBundle;
}
