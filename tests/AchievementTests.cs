/*
 * Exercises AchievementManger against a started World. Counts arrive through an AchievementSender
 * or directly, and each test then checks four things: the saved records, the new-icon flags
 * GameManager keeps per group, the progress reported to PlayGamesPlatform and the status
 * GameServer holds. Server replies come on other threads, so tests first wait for ServerManager to
 * initialise and later poll with Wait. Relaunch checks persistence: the in-memory PlayerPrefs
 * survive while the manager is rebuilt. The Manager shortcut is read anew on each use, so tests
 * always reach the live instance.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using T = EnumClass.AchievementType;
using Status = EnumClass.AchievementStatus;

public class AchievementTests
{
    static AchievementManger Manager { get { return AchievementManger.Manager; } }

    static AchievementSaveData Record(T type)
    {
        // Records are keyed by the type's enum name, so T.stageClear reads the entry "stageClear".
        return Manager.AchievementSaveDataContainer[type.ToString()];
    }

    static double Reported(string id)
    {
        double progress;
        // An id never reported reads as 0, which the monster-kill check below relies on.
        PlayGamesPlatform.progress.TryGetValue(id, out progress);
        return progress;
    }

    // A relaunch: the managers go and the Detector brings them back; PlayerPrefs stay.
    static void Relaunch()
    {
        Object.Destroy(GameObject.FindGameObjectWithTag("Manager"));
        // The first frame lets the destroy take effect before the Detector rebuilds the managers;
        // the second runs a frame of the rebuilt ones before the test reads them.
        EngineHost.Frame();
        new GameObject("Detector").AddComponent<Detector>();
        EngineHost.Frame();
    }

    // The server answers on other threads; a minute of frames leaves them time.
    static void Wait(System.Func<bool> condition)
    {
        Assert.True(EngineHost.RunUntil(condition, 60));
    }

    [Fact]
    public void CountingCapsAtTheTargetReportsCrossingsAndIsSaved()
    {
        World.Start();
        Wait(() => ServerManager.instance.Initialized());
        AchievementSender sender = new AchievementSender();
        // Twelve stage clears meet a first target of 10. The record stops at 10, and the step
        // completes and is reported, while one monster kill, short of its target, reports nothing.
        for (int i = 0; i < 12; i++)
        {
            sender.AddChievementCount(T.stageClear);
        }
        sender.AddChievementCount(T.monsterKill);
        Manager.AddMultiTypeCount(sender.container);

        Assert.Equal(10, Record(T.stageClear).totalCount_);
        Assert.Equal(1, Record(T.monsterKill).totalCount_);
        // Only the challenge group's icon lights up; the progress group's waits for the wizard
        // achievement below.
        Assert.Equal(GameManager.EnumNewIcon.newIconOn, GameManager.Manager.GetNewIcon("achievementchallenge"));
        Assert.Equal(GameManager.EnumNewIcon.newIconOff, GameManager.Manager.GetNewIcon("achievementprogress"));
        Assert.Equal(1, Reported("achievement_stage_clear"));
        Assert.Equal(0, Reported("achievement_monster_kill"));

        // Two counts against a target of 1 still leave 1 on the record.
        Manager.AddCountAndSaveData(T.wizardAppear, 2);
        Assert.Equal(1, Record(T.wizardAppear).totalCount_);
        Assert.Equal(GameManager.EnumNewIcon.newIconOn, GameManager.Manager.GetNewIcon("achievementprogress"));
        Assert.Equal(100, Reported("achievement_wizard_appear"));
        Wait(() => GameServer.AchievementStatus("stageClear_1") == 1 && GameServer.AchievementStatus("wizardAppear") == 1);
        Assert.Equal(0, GameServer.AchievementStatus("monsterKill_1"));

        // A relaunch reads the save back; Clear starts over for good.
        Relaunch();
        Assert.Equal(10, Record(T.stageClear).totalCount_);
        Assert.Equal(1, Record(T.wizardAppear).totalCount_);
        // A save from before a definition was added gets a fresh record for it.
        Manager.AchievementSaveDataContainer.Remove(T.monsterKill.ToString());
        Manager.SaveData();
        Relaunch();
        Manager.AddCountAndSaveData(T.monsterKill, 1);
        Assert.Equal(1, Record(T.monsterKill).totalCount_);
        // Clear wipes the save, so the next relaunch starts from 0.
        Manager.Clear();
        Relaunch();
        Assert.Equal(0, Record(T.stageClear).totalCount_);
    }

    [Fact]
    public void ServerAnswerToAClaimTakesTheStepAndRefreshesThePopup()
    {
        World.Start();
        Wait(() => ServerManager.instance.Initialized());
        int step;
        bool isChallenge;
        // 9 of a 10 target is not claimable; the tenth count makes step 0 claimable as a
        // challenge.
        Manager.AddCountAndSaveData(T.stageClear, 9);
        Assert.False(Manager.IsRewardable(T.stageClear, out step, out isChallenge));
        Manager.AddCountAndSaveData(T.stageClear, 1);
        Assert.True(Manager.IsRewardable(T.stageClear, out step, out isChallenge));
        Assert.Equal(0, step);
        Assert.True(isChallenge);

        Popup popup = PopupManager.instance.Open("PopupAchievement", new Metadata());
        Text row = popup.transform.Find("stageClear").GetComponent<Text>();
        Assert.Contains("10/10", row.text);
        // One opened without metadata fails; its going leaves the open one refreshed.
        Assert.Null(PopupManager.instance.Open("PopupAchievement"));
        EngineHost.Frame();
        // Claiming step 0 moves the server status from 1 to 2, advances the record to step 1 and
        // redraws the open row against the next target, 50; at 10/50 nothing is claimable.
        Manager.TakeRewarded(T.stageClear, 0);
        Wait(() => Manager.IsStepComplete(T.stageClear, 0));
        Assert.Equal(2, GameServer.AchievementStatus("stageClear_1"));
        Assert.Equal(1, Record(T.stageClear).Step);
        Assert.Contains("10/50", row.text);
        Assert.False(Manager.IsRewardable(T.stageClear, out step, out isChallenge));

        // Completed on the server only (another device): once its last step is taken, counting stops.
        ServerManager.Manager.CompleteAchieve("druidAppear");
        Wait(() => GameServer.AchievementStatus("druidAppear") == 1);
        // No step is passed here; once all steps are taken, the record ignores further counts.
        Manager.TakeRewarded(T.druidAppear);
        Wait(() => Record(T.druidAppear).IsTakeAllReward);
        Manager.AddCountAndSaveData(T.druidAppear, 1);
        Assert.Equal(0, Record(T.druidAppear).totalCount_);

        Relaunch();
        Assert.True(Manager.IsStepComplete(T.stageClear, 0));
    }

    [Fact]
    public void SyncCompleteRaisesCountsMarksClaimsAndTutorials()
    {
        World.Start();
        // Status none leaves the count alone, while claimed lifts it to step 0's target, 10, and
        // marks the step taken. Complete never lowers a higher count (30 stays 30), and step 1
        // complete lifts it to 50 without marking it taken.
        Manager.SyncComplete(T.stageClear, 0, (int)Status.none);
        Assert.Equal(0, Record(T.stageClear).totalCount_);
        Manager.SyncComplete(T.stageClear, 0, (int)Status.claimed);
        Assert.Equal(10, Record(T.stageClear).totalCount_);
        Assert.True(Manager.IsStepComplete(T.stageClear, 0));
        Manager.AddCountAndSaveData(T.stageClear, 20);
        Manager.SyncComplete(T.stageClear, 0, (int)Status.complete);
        Assert.Equal(30, Record(T.stageClear).totalCount_);
        Manager.SyncComplete(T.stageClear, 1, (int)Status.complete);
        Assert.Equal(50, Record(T.stageClear).totalCount_);
        Assert.False(Manager.IsStepComplete(T.stageClear, 1));

        // For tutorial achievements, the status decides whether the tutorial counts as played.
        Manager.SyncComplete(T.tutorialSummon, 0, (int)Status.none);
        Manager.SyncComplete(T.tutorialBoss, 0, (int)Status.complete);
        Assert.False(TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Summon));
        Assert.True(TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Boss));
    }

    [Fact]
    public void PopupInfoFormatsSubTextsAndCompletePossibleFollowsTargets()
    {
        World.Start();
        string title, message;
        int current, complete, step, reward;
        bool done;
        // wizardAppear starts at 0 of 1 on step 0 with reward 10. Once step 0 of stageClear is
        // claimed, its info moves on to step 1: Stage II, 10 of 50, reward 30.
        Manager.GetPopupItemInfo("wizardAppear", out title, out message, out current, out complete, out step, out reward, out done);
        Assert.Equal(("Wizard", "Meet the Wizard", 0, 1, 0, 10, false), (title, message, current, complete, step, reward, done));
        Manager.SyncComplete(T.stageClear, 0, (int)Status.claimed);
        Manager.GetPopupItemInfo("stageClear", out title, out message, out current, out complete, out step, out reward, out done);
        Assert.Equal(("Stage II", "Clear 50 stages", 10, 50, 1, 30, false), (title, message, current, complete, step, reward, done));

        // With step 0 taken, 10 of 50 leaves nothing claimable in the challenge group; 40 more
        // reaches 50, while the progress group stays without one.
        Assert.False(Manager.IsCompletePossibleItem(EnumClass.AchievementGroup.challenge));
        Manager.AddCountAndSaveData(T.stageClear, 40);
        Assert.True(Manager.IsCompletePossibleItem(EnumClass.AchievementGroup.challenge));
        Assert.False(Manager.IsCompletePossibleItem(EnumClass.AchievementGroup.progress));
    }
}
