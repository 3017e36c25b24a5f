/*
 * Drives PopupMailbox against the test game server. Each test logs in, seeds heart mails, rewards,
 * notices or local notification rewards, and opens the popup with its three tab captions passed as
 * metadata. It then runs the engine until the asynchronous mailbox fetch fills each tab's Content
 * area. The helpers find UI parts by hierarchy path, read TextMeshPro or legacy Text labels, and
 * check each tab's New badge, the no-mail text and the Facebook prompt. Together the tests cover
 * grouping, claiming, badge timing, notice language, tab switching and Facebook linking.
 */
using System.Linq;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Row = System.Collections.Generic.Dictionary<string, object>;

public class MailboxTests
{
    /// <summary>
    /// Runs up to 60 s of engine time until ServerManager reports its start-up login is done; the
    /// mailbox fetch needs a logged-in user.
    /// </summary>
    static void LoggedIn()
    {
        World.Start();
        Assert.True(EngineHost.RunUntil(() => ServerManager.instance.Initialized(), 60f));
    }

    /// <summary>
    /// The metadata keys tabButtonText01 to tabButtonText03 become the captions of Tab1 to Tab3, in
    /// that order.
    /// </summary>
    static PopupMailbox Open()
    {
        Metadata metadata = new Metadata();
        metadata.Add("tabButtonText01", "Hearts");
        metadata.Add("tabButtonText02", "Rewards");
        metadata.Add("tabButtonText03", "Notices");
        return (PopupMailbox)PopupManager.instance.Open("PopupMailbox", metadata);
    }

    /// <summary>
    /// Inactive children are included, so rows in a hidden tab are still counted.
    /// </summary>
    static T[] Rows<T>(Component popup, string area) => popup.transform.Find(area + "/Content").GetComponentsInChildren<T>(true);
    static void Until(System.Func<bool> condition) => Assert.True(EngineHost.RunUntil(condition, 60f));
    static Transform At(Component c, string path) => c.transform.Find(path);
    static string Tmp(Component c, string path) => At(c, path).GetComponent<TextMeshProUGUI>().text;
    static string Text(Component c, string path) => At(c, path).GetComponent<Text>().text;
    /// <summary>
    /// A tab's badge is the enabled state of the Image on its New child, not whether that object is
    /// active.
    /// </summary>
    static bool Badge(Component c, int tab) => At(c, "Tabs/Tab" + tab + "/New").GetComponent<Image>().enabled;
    static bool NoMail(Component c) => At(c, "NoMail").GetComponent<TextMeshProUGUI>().enabled;
    static bool Prompt(Component c) => At(c, "Hearts/Facebook").gameObject.activeSelf;
    /// <summary>
    /// Looks up a keyword in the current language, so the expected text matches the way the popup
    /// fills its labels.
    /// </summary>
    static string Key(string key) => DataManager.instance.GetVaule(key);

    // A reward a local notification handed out (its id names the notification).
    static void NotificationReward(string id) => NotificationManager.Instance.rewardList.Add(new Server.Reward { ObjectId = id, ["type"] = "heart", ["money"] = 1 });

    [Fact]
    public void InitAsksForTheMailboxAndHeartsComeInRowsOfFive()
    {
        LoggedIn();
        string ann = GameServer.AddPlayer("1", "Ann");
        // There are 12 requests and 3 sends from one player. Mails of one kind are grouped by
        // fives, so the requests make rows of 5, 5 and 2 and the sends one row of 3, four rows in
        // all.
        for (int i = 0; i < 12; ++i) GameServer.AddMail("HeartRequest", ann);
        for (int i = 0; i < 3; ++i) GameServer.AddMail("HeartSend", ann);

        PopupMailbox popup = Open();
        Assert.Equal(new[] { "Hearts", "Rewards", "Notices" }, new[] { 1, 2, 3 }.Select(i => Tmp(popup, "Tabs/Tab" + i + "/Text")));
        Assert.Equal(Key("heart_label2"), Tmp(popup, "Hearts/Advice"));
        Assert.Equal(Key("facebook_interlocked"), Tmp(popup, "Hearts/Facebook/Text"));
        Assert.Equal(Key("mail_nonemsg"), Tmp(popup, "NoMail"));
        Assert.True(Prompt(popup));
        // Straight after opening, before the fetch, no badge and no no-mail text show, but the
        // Facebook prompt does.
        Assert.False(Badge(popup, 1) || Badge(popup, 2) || Badge(popup, 3) || NoMail(popup));

        Until(() => Rows<MailHeartItem>(popup, "Hearts").Length == 4);
        MailHeartItem[] rows = Rows<MailHeartItem>(popup, "Hearts");
        Assert.Equal(new[] { "5", "5", "2", "3" }, rows.Select(r => Text(r, "Count")));
        // A row enables one of its five heart images per mail it holds, so the row of 2 enables
        // the first two.
        Assert.Equal(new[] { true, true, false, false, false }, rows[2].GetComponentsInChildren<Image>().Select(i => i.enabled));
        // The message names the sender of each grouped mail, joined by a comma and a space.
        Assert.Equal("Ann, Ann", Text(rows[2], "Message"));
        // The open heart tab marks the hearts seen; the badge goes half a second later.
        Assert.True(Badge(popup, 1));
        EngineHost.Run(0.6f);
        Assert.False(Badge(popup, 1));
        // All 15 heart mails are now seen, so a count of 15 is no longer new.
        Assert.False(GameManager.instance.IsNewHeartMail(15));

        // Claiming a row claims each of its mails; the emptied row goes and the open popups are refreshed.
        PopupManager.instance.OpenItemInformation(null, Resources.Load<SkillSkin>("Prefab/Skill/Fireball").skillInfo, false);
        GameManager.instance.Language = EnumClass.EnumLanguage.korean;
        rows[2].TouchClaimButton();
        Until(() => Rows<MailHeartItem>(popup, "Hearts").Length == 3);
        // Claiming the row of 2 takes the count from 15 to 13.
        Assert.Equal(13, GameManager.instance.CurrentHeartMailCount);
        Assert.False(GameManager.instance.IsNewHeartMail(13));
        // The item popup now shows the Korean name_fireball value, because the claim refreshed the
        // open popups.
        Assert.Equal(Key("name_fireball"), Tmp(PopupManager.instance.LastPopup, "Name"));
    }

    [Fact]
    public void RewardsGetTheirTypesMessageAndNotificationRewardsFollow()
    {
        LoggedIn();
        // Each reward type pairs with the message key at the same position. Their gem amounts are
        // 10 to 15 in that order.
        string[] types = { "daily", "return", "bug", "server", "pay", "event" };
        string[] keys = { "mail_msg_002", "mail_msg_003", "mail_msg_004", "mail_msg_005", "mail_msg_006", "mail_msg_001" };
        for (int i = 0; i < types.Length; ++i) GameServer.AddReward(types[i], 10 + i);
        // The notification reward comes last, with the push_msg_009 message and its money of 1
        // shown as the gem count.
        NotificationReward("_HEART_1320");

        PopupMailbox popup = Open();
        Until(() => Rows<MailRewardItem>(popup, "Rewards").Length == 7);
        MailRewardItem[] rows = Rows<MailRewardItem>(popup, "Rewards");
        Assert.Equal(keys.Concat(new[] { "push_msg_009" }).Select(Key), rows.Select(r => Text(r, "Message")));
        Assert.Equal(new[] { "10", "11", "12", "13", "14", "15", "1" }, rows.Select(r => Text(r, "GemCount")));
        // The Rewards tab is not open yet, so its badge is on.
        Assert.True(Badge(popup, 2));

        // Opening the Rewards tab marks the rewards seen, so the later new-mail check depends only
        // on the claim.
        popup.TouchTabButton02();
        rows[0].TouchClaimButton();
        // Unity's overloaded == reports a destroyed row as null; that is how the test waits for
        // the row to be removed.
        Until(() => rows[0] == null);
        // Six server rewards minus the claimed one leave 5, and the claimed daily reward's 10 gems
        // reach the player record.
        Assert.Equal(5, GameManager.instance.CurrentRewardMailCount);
        Assert.False(GameManager.instance.IsNewRewardMail(5));
        Assert.Equal(10, GameServer.PlayerValue("gem"));

        // A notification's reward is taken off here, not on the server.
        rows[6].TouchClaimButton();
        EngineHost.Frame();
        // The row is gone within one frame, with no server round trip, and the gem total stays at
        // 10.
        Assert.True(rows[6] == null);
        Assert.Empty(NotificationManager.Instance.rewardList);
        Assert.Equal(10, GameServer.PlayerValue("gem"));
    }

    [Fact]
    public void NoticesAreInTheGameLanguageElseEnglishAndArabicIsReordered()
    {
        LoggedIn();
        GameServer.AddNotice(new Row { { "eng", "News" }, { "kor", "소식" }, { "ara", "أخبار 1" } },
            new Row { { "eng", "Hello" }, { "kor", "안녕" }, { "ara", "مرحبا" } });
        // Each language shows its own text. Japanese has no entry, so English is used, and Arabic
        // is passed through ArabicString.
        foreach (var (language, title, message) in new[] { (EnumClass.EnumLanguage.korean, "소식", "안녕"),
            (EnumClass.EnumLanguage.japanese, "News", "Hello"), (EnumClass.EnumLanguage.arabic, "أخبار 1", "مرحبا") })
        {
            GameManager.instance.Language = language;
            PopupMailbox popup = Open();
            Until(() => Rows<MailNoticeItem>(popup, "Notices").Length == 1);
            MailNoticeItem item = Rows<MailNoticeItem>(popup, "Notices")[0];
            bool arabic = language == EnumClass.EnumLanguage.arabic;
            Assert.Equal(arabic ? DataManager.instance.ArabicString(title) : title, item.Title);
            // The message gets a trailing newline; for Arabic the newline is added before the
            // reordering.
            Assert.Equal(arabic ? DataManager.instance.ArabicString(message + "\n") : message + "\n", Text(item, "Message"));
            // The popup is closed so the next round's Open builds a fresh popup in the new
            // language.
            PopupManager.instance.CloseLastPopup();
        }
    }

    [Fact]
    public void EachTabShowsItsAreaMarksItSeenAndSaysWhenItIsEmpty()
    {
        LoggedIn();
        GameServer.AddMail("HeartSend", GameServer.AddPlayer("1", "Ann"));
        GameServer.AddReward("daily", 5);
        GameServer.AddNotice(new Row { { "eng", "News" } }, new Row { { "eng", "Hello" } });
        NotificationReward("_HEART_0840");
        PopupMailbox popup = Open();
        // The mailbox comes while the Rewards tab shows; the waiting notification reward keeps its badge on.
        popup.TouchTabButton02();
        // Hearts and notices arrive unseen while Rewards is showing, so their badges light up.
        Until(() => Rows<MailRewardItem>(popup, "Rewards").Length == 2 && Badge(popup, 1) && Badge(popup, 3));
        EngineHost.Run(0.6f);
        Assert.True(Badge(popup, 1) && Badge(popup, 2) && Badge(popup, 3));

        string[] areas = { "Hearts", "Rewards", "Notices" };
        System.Action[] touch = { popup.TouchTabButton01, popup.TouchTabButton02, popup.TouchTabButton03 };
        // Walks the tabs from Notices back to Hearts. Each touch must show only its own area, set
        // only its own button to tab_on, clear its badge and play the ui_button click on the
        // System channel.
        for (int tab = 2; tab >= 0; --tab)
        {
            touch[tab]();
            Assert.Equal(areas.Select((a, i) => i == tab), areas.Select(a => At(popup, a).gameObject.activeSelf));
            // The tab button images are picked by names starting with Tab and compared in
            // hierarchy order.
            Assert.Equal(new[] { 0, 1, 2 }.Select(i => i == tab ? "tab_on" : "tab_off"), popup.GetComponent<TabButtonController>()
                .GetComponentsInChildren<Image>().Where(i => i.name.StartsWith("Tab")).Select(i => i.sprite.name));
            Assert.False(Badge(popup, tab + 1));
            Assert.False(NoMail(popup));
            Assert.Equal("Sound/ui_button", SoundManager.instance.transform.Find("System").GetComponent<AudioSource>().clip.name);
        }
        // With all three tabs seen, the single heart mail, the single server reward and the
        // notice's creation time are no longer new.
        Assert.False(GameManager.instance.IsNewHeartMail(1) || GameManager.instance.IsNewRewardMail(1));
        Assert.False(GameManager.instance.IsNewNoticeMail(GameManager.instance.CurrentNoticeCreationTime));

        // The heart tab's texts are reset while it shows.
        touch[0]();
        // The Advice label's font must be the font for the current language.
        Assert.Equal(FontManager.instance.GetTMPFontOfLanguage(GameManager.instance.Language), At(popup, "Hearts/Advice").GetComponent<TextMeshProUGUI>().font);
    }

    [Fact]
    public void FacebookButtonLinksTheAccountOrShowsThePromptAgain()
    {
        LoggedIn();
        PopupMailbox popup = Open();
        // The prompt fills the empty heart tab: no no-mail text.
        popup.TouchTabButton01();
        Assert.False(NoMail(popup));
        // While offline, the button only raises the alert_offline popup.
        Application.internetReachability = NetworkReachability.NotReachable;
        popup.TouchFacebookButton();
        Assert.Equal(Key("alert_offline"), PopupManager.instance.LastPopup.GetComponentInChildren<TextMeshProUGUI>().text);
        PopupManager.instance.CloseLastPopup();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        // The player cancels the log-in.
        popup.TouchFacebookButton();
        // The prompt hides while the log-in runs and comes back after the cancel.
        Assert.False(Prompt(popup));
        Until(() => Prompt(popup));

        FB.account = "42";
        popup.TouchFacebookButton();
        Assert.False(Prompt(popup));
        Until(() => ServerManager.instance.IsFacebookLoggedIn());
        Assert.Equal("fb://42", Server.System.inst.currentUser.player.linkId);
        // Half a second later the prompt is still hidden, so a successful link keeps it off.
        EngineHost.Run(0.5f);
        Assert.False(Prompt(popup));

        // Linked, the mailbox opens without the prompt, and each empty tab says it has no mail.
        PopupManager.instance.CloseLastPopup();
        popup = Open();
        Assert.False(Prompt(popup));
        // With no prompt filling it, each empty tab shows the no-mail text.
        foreach (System.Action touch in new System.Action[] { popup.TouchTabButton01, popup.TouchTabButton02, popup.TouchTabButton03 })
        {
            touch();
            Assert.True(NoMail(popup));
        }
    }
}
