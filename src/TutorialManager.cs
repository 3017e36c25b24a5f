using UnityEngine;

/// <summary>
/// Which tutorials the player has seen, kept in PlayerPrefs.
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
    /// Shows the tutorial's page (step) pointing at position and marks it seen; finishAction runs when
    /// it closes. There is no tutorial art, so it is logged and closes at once.
    /// </summary>
    public static void ShowTutorial(TutorialKind kind, int step, Vector3 position, System.Action finishAction = null)
    {
        Debug.Log(string.Format("TutorialManager => {0} page {1} at {2}", kind, step, position));
        SetTutorialPlayed(kind);
        if (finishAction != null) finishAction();
    }
}
