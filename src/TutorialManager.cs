using UnityEngine;

/// <summary>
/// Shows the tutorials, and keeps which the player has seen in PlayerPrefs.
/// </summary>
public static class TutorialManager
{
    public enum TutorialKind { Summon, Posion, Equip, Skill, MissItem, StageFail, Boss, TimeOut, RecoverHP }

    private static readonly string TUTORIAL_PLAYED_KEY = "tutorialPlayed";

    public static bool IsTutorialPlayed(TutorialKind kind)
    {
        return PlayerPrefs.GetInt(TUTORIAL_PLAYED_KEY + kind) == 1;
    }

    public static void SetTutorialPlayed(TutorialKind kind)
    {
        PlayerPrefs.SetInt(TUTORIAL_PLAYED_KEY + kind, 1);
    }

    /// <summary>
    /// Opens the tutorial's page (step) pointing at position and marks it seen; when it closes, the
    /// tutorial's achievement is counted and finishAction runs.
    /// </summary>
    public static void ShowTutorial(TutorialKind kind, int step, Vector3 position, System.Action finishAction = null)
    {
        SetTutorialPlayed(kind);
        Metadata metadata = new Metadata();
        metadata.Add("step", step);
        metadata.Add("position", position);
        metadata.Add("action", (System.Action)delegate
        {
            AchievementManger.Manager.AddCountAndSaveData((EnumClass.AchievementType)System.Enum.Parse(typeof(EnumClass.AchievementType), "tutorial" + kind), 1);
            if (finishAction != null) finishAction();
        });
        Singleton<PopupManager>.instance.Open("PopupTutorial", metadata);
    }
}
