using System;
using System.Collections.Generic;
using UnityEngine;
using Parse;
using Server;
using Server.Data;
using Server.Response;

// Hands Server.System's events on, on the main thread, by name.
public class ServerManager : Singleton<ServerManager>
{
    public readonly string USER_ID = "USER_ID";

    [SerializeField]
    private int clientVersion_ = 1;

    private User user_;
    private bool initialized_;
    private EnumClass.AdsWatchable watchableAds_ = EnumClass.AdsWatchable.unknown;
    private List<FBFriend> fbFriends_ = new List<FBFriend>();
    private List<Score> iosScores_ = new List<Score>();
    private int iosAnswers_;
    private float waitingEnd_ = -1f;

    public EnumClass.AdsWatchable cWatchableAds { get { return watchableAds_; } }
    public List<FBFriend> cFbFriends { get { return fbFriends_; } }
    public bool cWaitingServer { get { return waitingEnd_ >= 0f; } }

    private void Awake()
    {
        // The server client starts over with its manager.
        Server.System.inst = new Server.System();
        Server.System.friends.unsync();
    }

    private void Start()
    {
        Debug.Log("ServerManager => checkClient version " + clientVersion_);
        Process.check(clientVersion_);
    }

    private void Update()
    {
        Server.System.friends.update();

        Server.Event e;
        object data;
        while (Server.System.inst.poll(out e, out data))
        {
            Debug.Log("ServerManager => " + e);
            // The managers first, so that what they keep is up to date before the UI hears of it.
            foreach (string tag in new string[] { "Manager", "UI" })
            {
                GameObject root = GameObject.FindGameObjectWithTag(tag);
                if (root != null) root.BroadcastMessage(e.ToString(), data, SendMessageOptions.DontRequireReceiver);
            }
        }

        if (cWaitingServer && waitingEnd_ <= Time.time)
        {
            EndWaitingServer(DataManager.instance.GetVaule("alert_offline"));
        }
    }

    public bool Initialized()
    {
        return initialized_;
    }

    private void onCheckVersion()
    {
        user_ = ParseUser.CurrentUser as User;
        if (user_ != null)
        {
            Process.login(user_);
            return;
        }

        // The first start on this device signs a user up.
        User user = new User();
        user.SignUpAsync().ContinueWith(t =>
        {
            if (t.IsFaulted || t.IsCanceled)
            {
                Server.System.inst.broadcast(Server.Event.errorLogin);
                return;
            }
            user_ = user;
            Process.login(user);
        });
    }

    private void onLoginComplete()
    {
        PlayerPrefs.SetString(USER_ID, user_.ObjectId);
        Server.System.inst.currentUser = user_;
        initialized_ = true;
        Server.System.friends.sync();
    }

    public bool IsFacebookLoggedIn()
    {
        User user = Server.System.inst.currentUser;
        return Facebook.Unity.FB.IsLoggedIn && user != null && user.player.linkId != null;
    }

    // Links the player to the Facebook account, by which friends' games find it, then syncs the friends.
    public void FacebookLogin()
    {
        Facebook.Unity.FB.LogInWithReadPermissions(new string[] { "public_profile", "user_friends" }, result =>
        {
            User user = Server.System.inst.currentUser;
            if (!Facebook.Unity.FB.IsLoggedIn || user == null)
            {
                Server.System.inst.broadcast(Server.Event.errorLinkFacebook);
                return;
            }
            Player player = user.player;
            player.facebookId = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
            player.linkId = "fb://" + player.facebookId;
            player.SaveAsync().ContinueWith(t =>
            {
                bool linked = !t.IsFaulted && !t.IsCanceled;
                if (!linked) player.linkId = null;
                Server.System.inst.broadcast(linked ? Server.Event.onLinkFacebook : Server.Event.errorLinkFacebook);
            });
        });
    }

    private void onLinkFacebook()
    {
        Server.System.friends.sync();
    }

    // The friends just synced are published before anyone hears of it (the Facebook pass compares with the list).
    private void onFriendSyncNext()
    {
        Server.System.friends.update();
        fbFriends_.Clear();
        Server.System.friends.syncFacebookFriend();
    }

    private void onFriendSyncComplete()
    {
        Server.System.friends.update();
    }

    // On an iPhone each player's query answers here on its own, from a worker thread, with its score or null; once all
    // have answered, the scores found are handed on and the next request starts empty.
    public void SetScoreDataiOS(Score score, int playerCount)
    {
        lock (iosScores_)
        {
            iosAnswers_++;
            if (score != null) iosScores_.Add(score);
            if (iosAnswers_ == playerCount)
            {
                StageInfo info = new StageInfo();
                info.scores = new List<Score>(iosScores_);
                Server.System.inst.broadcast(Server.Event.onStageInfo, info);
                iosScores_.Clear();
                iosAnswers_ = 0;
            }
        }
    }

    public void SyncMailbox()
    {
        User user = Server.System.inst.currentUser;
        Player me = user == null ? null : user.player;
        Find(ParseObject.GetQuery<Mail>().WhereEqualTo("to", me).WhereEqualTo("claimed", false).Include("sender"),
            Server.Event.onMailGet, Server.Event.errorMailGet, list => new MailGet(list));
        Find(ParseObject.GetQuery<Reward>().WhereEqualTo("to", me).WhereEqualTo("claimed", false),
            Server.Event.onRewardGet, Server.Event.errorRewardGet, list => new RewardGet(list));
        Find(ParseObject.GetQuery<Notice>().OrderByDescending("createdAt"),
            Server.Event.onNoticeGet, Server.Event.errorNoticeGet, list => new NoticeGet(list));
    }

    private void Find<T>(ParseQuery<T> query, Server.Event ok, Server.Event error, Func<List<T>, object> answer) where T : ParseObject
    {
        query.FindAsync().ContinueWith(t =>
        {
            if (t.IsFaulted || t.IsCanceled)
            {
                Server.System.inst.broadcast(error);
                return;
            }
            Server.System.inst.broadcast(ok, answer(new List<T>(t.Result)));
        });
    }

    private void onMailGet(MailGet get)
    {
        GameManager.instance.ReceivedMail(EnumClass.EnumMailType.heart, get.mails.Count);
    }

    private void onRewardGet(RewardGet get)
    {
        GameManager.instance.ReceivedMail(EnumClass.EnumMailType.reward, get.rewards.Count);
    }

    // The notices come newest first.
    private void onNoticeGet(NoticeGet get)
    {
        if (get.notices.Count > 0)
        {
            GameManager.instance.CurrentNoticeCreationTime = get.notices[0].creationTime;
        }
    }

    public void ClaimMail(string objectId)
    {
        Call("claimMail", "id", objectId, Server.Event.onMailClaim, Server.Event.errorMailClaim);
    }

    public void ClaimReward(string objectId)
    {
        Call("claimReward", "id", objectId, Server.Event.onRewardClaim, Server.Event.errorRewardClaim);
    }

    public void CompleteAchieve(string achievementName)
    {
        Call("completeAchieve", "name", achievementName, Server.Event.onAchieveComplete, Server.Event.errorAchieveComplete);
    }

    public void ClaimAchieve(string achievementName)
    {
        Call("claimAchieve", "name", achievementName, Server.Event.onAchieveClaim, Server.Event.errorAchieveClaim);
    }

    // A challenge's name carries its step 1-based: "type_N" is step N-1.
    private void onAchieveClaim(object data)
    {
        string name = data.ToString();
        int cut = name.LastIndexOf('_');
        int step;
        if (cut > 0 && int.TryParse(name.Substring(cut + 1), out step))
        {
            name = name.Substring(0, cut);
        }
        else
        {
            step = 1;
        }
        AchievementManger.Manager.CompleteRewarded((EnumClass.AchievementType)Enum.Parse(typeof(EnumClass.AchievementType), name), step - 1);
    }

    // A check that says no more ads may be watched today fails.
    public void CheckAd()
    {
        Call("checkAd", null, null, Server.Event.onCheckAd, Server.Event.errorCheckAd, answer => AdAnswer(answer) == EnumClass.AdsWatchable.can);
    }

    public void PlayAd(EnumClass.BenefitAdsType benefitType)
    {
        Call("playAd", "benefit", benefitType.ToString(), Server.Event.onPlayAd, Server.Event.errorPlayAd, answer =>
        {
            AdAnswer(answer);
            return true;
        });
    }

    // Both ad answers say whether one more ad may be watched today and what the server has counted.
    private EnumClass.AdsWatchable AdAnswer(Dictionary<string, object> answer)
    {
        List<CashItem> cashItems = new List<CashItem>();
        foreach (object item in (List<object>)answer["cashItems"])
        {
            cashItems.Add(new CashItem((IDictionary<string, object>)item));
        }
        Server.System.inst.cashItems = cashItems;
        watchableAds_ = (bool)answer["watchable"] ? EnumClass.AdsWatchable.can : EnumClass.AdsWatchable.cannot;
        return watchableAds_;
    }

    // The event carries the call's value (an object id or an achievement name); an answer read may still fail the call.
    private void Call(string function, string key, object value, Server.Event ok, Server.Event error, Func<Dictionary<string, object>, bool> answer = null)
    {
        var parameters = new Dictionary<string, object>();
        if (key != null) parameters[key] = value;
        ParseCloud.CallFunctionAsync<Dictionary<string, object>>(function, parameters).ContinueWith(t =>
        {
            bool done = !t.IsFaulted && !t.IsCanceled && "ok".Equals(t.Result["ret"]) && (answer == null || answer(t.Result));
            Server.System.inst.broadcast(done ? ok : error, value);
        });
    }

    public void StartWaitingServer(float seconds)
    {
        waitingEnd_ = Time.time + seconds;
        UIManager.instance.ShowBlocker(true);
    }

    // A message is shown in a message popup whose button closes it and then runs ok.
    public void EndWaitingServer(string message = null, string title = null, Action ok = null, Action cancel = null)
    {
        waitingEnd_ = -1f;
        UIManager.instance.ShowBlocker(false);
        if (!string.IsNullOrEmpty(message))
        {
            PopupManager.instance.OpenMessage(message, () =>
            {
                PopupManager.instance.CloseLastPopup();
                if (ok != null) ok();
            });
        }
    }

    public void SendEmail(string title, string body)
    {
        Application.OpenURL("mailto:?subject=" + Uri.EscapeDataString(title) + "&body=" + Uri.EscapeDataString(body));
    }
}
