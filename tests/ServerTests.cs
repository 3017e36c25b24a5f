/*
 * Exercises ServerManager and the Server layer against a fake Parse server: version check, login,
 * stage scores and friend sync. Results reach the game as messages to the UI root, so a Probe
 * component there records which handlers ran. Restart destroys the Manager object and adds a new
 * Detector, so start-up runs again against changed server settings while the server data and
 * PlayerPrefs remain. ParseServer.Fail(name) and Fail(name, false) switch a named server call's
 * failure on and off, and Wait runs the engine until a condition holds.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Parse;
using Server.Response;
using UnityEngine;
using Xunit;

public class ServerTests
{
    // Receives server events on the UI root, as the game's popups do.
    class Probe : MonoBehaviour
    {
        /// <summary>
        /// The names of the events received, in the order they arrived.
        /// </summary>
        public List<string> seen = new List<string>();
        public StageInfo stage;
        void onCheckVersion() { seen.Add("onCheckVersion"); }
        void errorVersionCheck() { seen.Add("errorVersionCheck"); }
        void onLoginComplete() { seen.Add("onLoginComplete"); }
        void errorLogin() { seen.Add("errorLogin"); }
        /// <summary>
        /// This event carries data, so it stores the data instead of recording a name.
        /// </summary>
        void onStageInfo(StageInfo info) { stage = info; }
        void onFriendSyncBegin() { seen.Add("onFriendSyncBegin"); }
        void onFriendSyncNext() { seen.Add("onFriendSyncNext"); }
        void onFriendSyncComplete() { seen.Add("onFriendSyncComplete"); }
    }

    static ServerManager Manager => ServerManager.instance;
    static Server.Data.Friends Friends => Server.System.friends;

    static Probe AddProbe() => GameObject.FindGameObjectWithTag("UI").AddComponent<Probe>();

    // Several thread-pool hops, slow on a cold start: 60 s of game time.
    static void Wait(System.Func<bool> condition) => Assert.True(EngineHost.RunUntil(condition, 60));
    /// <summary>
    /// Waits until the probe has recorded the named event.
    /// </summary>
    static void Until(Probe p, string e) => Wait(() => p.seen.Contains(e));

    // The start's own version check and login.
    static Probe LoggedIn()
    {
        World.Start();
        Wait(() => Manager.Initialized());
        return AddProbe();
    }

    // A relaunch, with the server set otherwise: the managers start over; PlayerPrefs and the server's data stay.
    static void Restart(Probe p, string answer)
    {
        // The list is cleared first so the awaited answer must come from this relaunch.
        p.seen.Clear();
        Object.Destroy(GameObject.FindGameObjectWithTag("Manager"));
        // One frame lets the destroy take effect before the new Detector builds fresh managers.
        EngineHost.Frame();
        new GameObject("Detector").AddComponent<Detector>();
        Until(p, answer);
    }

    static StageInfo AskStage(Probe p, int stage)
    {
        // Reset first so a result from an earlier request cannot satisfy the wait.
        p.stage = null;
        Server.Process.getStageInfo(stage);
        Wait(() => p.stage != null);
        return p.stage;
    }

    [Fact]
    public void VersionCheckAcceptsTheMinimumAndRejectsOlderOrFailedChecks()
    {
        Probe p = LoggedIn();
        // With default settings the version check passes.
        Restart(p, "onCheckVersion");

        GameServer.minVersion = 2;
        // A minimum of 2 is rejected while 1 was accepted. Only errorVersionCheck arrives, never
        // onCheckVersion.
        Restart(p, "errorVersionCheck");
        Assert.DoesNotContain("onCheckVersion", p.seen);

        GameServer.minVersion = 1;
        // A failed check call is treated the same as a version that is too old.
        ParseServer.Fail("checkClient");
        Restart(p, "errorVersionCheck");
        Assert.DoesNotContain("onCheckVersion", p.seen);
    }

    [Fact]
    public void LoginFetchesUserAndPlayerElseErrorLogin()
    {
        Probe p = LoggedIn();
        var user = Server.System.inst.currentUser;
        // The user id is kept in PlayerPrefs under USER_ID, which lets a relaunch log in as the
        // same user.
        Assert.Equal(user.ObjectId, PlayerPrefs.GetString(Manager.USER_ID));
        Assert.Equal(GameServer.PlayerId(), user.player.ObjectId);
        Assert.Equal(0, user.player.Get<int>("gem"));

        Restart(p, "onLoginComplete");
        // The relaunch keeps the same user instance.
        Assert.Same(user, Server.System.inst.currentUser);

        // A failure in either the login or the fetch ends in errorLogin. The failure is switched
        // off again before the next round.
        foreach (string down in new[] { "login", "fetch" })
        {
            ParseServer.Fail(down);
            Restart(p, "errorLogin");
            Assert.DoesNotContain("onLoginComplete", p.seen);
            ParseServer.Fail(down, false);
        }

        // Deleting the saved user's row also makes the relaunch fail.
        ParseServer.Locked(() => ParseServer.Table("_User").Remove(user.ObjectId));
        Restart(p, "errorLogin");
        Assert.DoesNotContain("onLoginComplete", p.seen);
    }

    [Fact]
    public void StageInfoIsEmptyWithoutUserElseOwnAndFriendsScores()
    {
        World.Start();
        Probe p = AddProbe();
        // Before login there is no user, and a stage query still answers, with an empty list.
        Assert.Empty(AskStage(p, 1).scores);

        Wait(() => Manager.Initialized());
        string me = GameServer.PlayerId(), friend = GameServer.AddPlayer("f1", "Friend"), other = GameServer.AddPlayer("o1", "Other");
        FB.account = "me";
        FB.AddFriend("f1", "Friend");
        Manager.FacebookLogin();
        Until(p, "onFriendSyncComplete");
        // Own scores are 10 to 60, the friend has 100 on stage 1 and 2000 on stage 2, and a
        // non-friend has 1000 on stage 1.
        for (int i = 1; i <= 6; i++) GameServer.AddScore(me, 1, i * 10);
        GameServer.AddScore(friend, 1, 100);
        GameServer.AddScore(friend, 2, 2000);
        GameServer.AddScore(other, 1, 1000);

        // Only the friend's and own scores count, highest first and at most six. The 1000 of the
        // non-friend and the own 10 are left out.
        Assert.Equal(new[] { 100, 60, 50, 40, 30, 20 }, AskStage(p, 1).scores.Select(s => s.Get<int>("scoreMax")));

        // On an iPhone every player's query answers, with its score, none or a failure; each request starts empty.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Equal(new[] { 2000 }, AskStage(p, 2).scores.Select(s => s.Get<int>("scoreMax")));
        ParseServer.Fail("find");
        Assert.Empty(AskStage(p, 1).scores);
        ParseServer.Fail("find", false);
        // Without the failure each player's query gives one score, so stage 1 returns one row for
        // the friend and one for the player. Their order is not fixed, so both sides are sorted.
        var players = AskStage(p, 1).scores.Select(s => s.Get<Server.Player>("player").ObjectId);
        Assert.Equal(new[] { friend, me }.OrderBy(id => id), players.OrderBy(id => id));
    }

    [Fact]
    public void FriendSyncNeedsFacebookAndLoadsThePlayersFriendRows()
    {
        Probe p = LoggedIn();
        // Without a Facebook login, sync does nothing and sends no event.
        Friends.sync();
        EngineHost.Frame();
        Assert.Empty(p.seen);

        string g1 = GameServer.AddPlayer("g1", "Game friend");
        GameServer.AddFriend(GameServer.PlayerId(), g1);
        FB.account = "me";
        FB.AddFriend("g1", "Game friend");
        Manager.FacebookLogin();
        Until(p, "onFriendSyncComplete");

        // Sync sends begin, then next, before complete.
        Assert.Equal(new[] { "onFriendSyncBegin", "onFriendSyncNext" }, p.seen.Take(2));
        Assert.True(Manager.IsFacebookLoggedIn());
        Assert.Equal("fb://g1", Assert.Single(Friends.list).friendee.linkId);
        Assert.True(Friends.isGameFriendId("g1"));

        // After unsync and update, both the list and the game-friend lookup are empty.
        Friends.unsync();
        Friends.update();
        Assert.Empty(Friends.list);
        Assert.False(Friends.isGameFriendId("g1"));

        // Logged in to Facebook already, the next launch syncs the friends after its login.
        Restart(p, "onFriendSyncComplete");
        Assert.Equal("fb://g1", Assert.Single(Friends.list).friendee.linkId);
    }

    [Fact]
    public void FacebookFriendSyncDropsLostFriendsAddsLinkedOnesAndCollectsInvitable()
    {
        Probe p = LoggedIn();
        string gone = GameServer.AddPlayer("g1", "Gone"), f1 = GameServer.AddPlayer("f1", "New");
        GameServer.AddFriend(GameServer.PlayerId(), gone);
        FB.account = "me";
        FB.AddFriend("f1", "New");
        FB.AddFriend("f2", "Not playing");
        FB.AddFriend("i1", "Invite", true);
        FB.AddFriend("i2", "Invite", true);
        Manager.FacebookLogin();
        Until(p, "onFriendSyncComplete");

        // The old game friend who is not a Facebook friend is dropped, f1, who plays, is added,
        // and f2, who has no player, is not.
        Assert.Equal(new[] { "fb://f1" }, Friends.list.Select(f => f.friendee.linkId));
        // Exactly one Friend row on the server points at f1.
        ParseServer.Locked(() => Assert.Single(ParseServer.Table("Friend").Values, r => ((ParsePointer)r["friendee"]).ObjectId == f1));
        // Facebook friends marked invitable are collected in cFbFriends, in their original order.
        Assert.Equal(new[] { "i1", "i2" }, Manager.cFbFriends.Select(f => f.id));
    }
}
