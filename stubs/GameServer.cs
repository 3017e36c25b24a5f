// Stands in for the game's own server: the cloud functions the client calls, plain rules over the Parse stand-in's
// rows, and settings and seeding helpers for the host and tests (settings reset with the world).
using System;
using System.Collections.Generic;
using System.Linq;
using Parse;
using UnityEngine;
using Row = System.Collections.Generic.Dictionary<string, object>;

public static class GameServer
{
    // The oldest client version checkClient accepts; ads a player may watch a day.
    public static int minVersion, dailyAdLimit;

    static void Defaults() { minVersion = 1; dailyAdLimit = 5; }

    static GameServer() { Defaults(); EngineHost.onReset += Defaults; }

    // The cloud functions by name, run by ParseCloud with the calling user's id.
    internal static readonly Dictionary<string, CloudFunction> functions = new Dictionary<string, CloudFunction>
    {
        ["checkClient"] = (p, u) => Convert.ToInt32(p["version"]) >= minVersion ? Ok() : Ret("update"),
        ["login"] = Login,
        ["completeAchieve"] = (p, u) => Achieve(u, p["name"].ToString(), 0, 1),
        ["claimAchieve"] = (p, u) => Achieve(u, p["name"].ToString(), 1, 2),
        ["checkAd"] = (p, u) => Ad(u, null),
        ["playAd"] = (p, u) => Ad(u, p["benefit"].ToString()),
        ["claimMail"] = (p, u) => Claim(u, "Mail", p["id"].ToString()),
        ["claimReward"] = (p, u) => Claim(u, "Reward", p["id"].ToString())
    };

    // A user's first login makes its player.
    static object Login(IDictionary<string, object> p, string u)
    {
        Row user = Get("_User", u);
        if (user == null) return Ret("noUser");
        if (!user.ContainsKey("player")) user["player"] = Ptr(ParseServer.Insert("Player", new Row { { "gem", 0 }, { "heart", 0 } }));
        return Ok();
    }

    // An achievement goes none → complete → claimed; completing it again is no error, claiming it twice is.
    static object Achieve(string u, string name, int from, int to)
    {
        string player = PlayerOf(u);
        if (player == null) return Ret("noPlayer");
        Row row = Find("Achievement", player, r => name.Equals(r["name"]));
        int status = row == null ? 0 : (int)row["status"];
        if (status < from) return Ret("notComplete");
        if (status > from && to == 2) return Ret("claimed");
        if (status == from)
        {
            if (row == null) ParseServer.Insert("Achievement", row = new Row { { "player", Ptr(player) }, { "name", name } });
            row["status"] = to;
        }
        return Ok();
    }

    // Ads are counted per day; a watched one credits one gem or heart, and a gem ad counts the gem_ad cash item.
    static object Ad(string u, string benefit)
    {
        Row player = Get("Player", PlayerOf(u));
        if (player == null) return Ret("noPlayer");
        string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
        int count = today.Equals(Value(player, "adDay")) ? (int)player["adCount"] : 0;
        if (!player.ContainsKey("cashItems")) player["cashItems"] = new Row();
        var cash = (Row)player["cashItems"];
        if (benefit != null)
        {
            if (count >= dailyAdLimit) return Ret("limit");
            if (benefit == "gem")
            {
                Add(player, "gem", 1);
                Add(cash, "gem_ad", 1);
            }
            else if (benefit == "heart") Add(player, "heart", 1);
            else return Ret("noBenefit");
            player["adDay"] = today;
            player["adCount"] = ++count;
        }
        Row answer = Ok();
        answer["watchable"] = count < dailyAdLimit;
        answer["cashItems"] = cash.Select(kv => (object)new Row { { "dataId", kv.Key }, { "count", kv.Value } }).ToList();
        return answer;
    }

    // A mail or reward is claimed once, by its addressee: a sent heart gives a heart, a heart request sends one
    // back to its sender, a reward gives its gems.
    static object Claim(string u, string className, string id)
    {
        string player = PlayerOf(u);
        Row row = Get(className, id);
        if (row == null || !Is(row["to"], player) || true.Equals(row["claimed"])) return Ret("notFound");
        row["claimed"] = true;
        if (className == "Reward") Add(Get("Player", player), "gem", (int)row["money"]);
        else if ("HeartSend".Equals(row["type"])) Add(Get("Player", player), "heart", 1);
        else Mail(((ParsePointer)row["sender"]).ObjectId, player, "HeartSend");
        return Ok();
    }

    // For the host and tests (under the backend's lock): the current user's player, its int fields ("gem", "heart"), its
    // achievements' status.
    public static string PlayerId() => ParseServer.Locked(() => PlayerOf(ParseUser.CurrentUser?.ObjectId));
    public static int PlayerValue(string key) => ParseServer.Locked(() => (int)(Value(Get("Player", PlayerId()), key) ?? 0));
    public static int AchievementStatus(string name) =>
        ParseServer.Locked(() => (int)(Value(Find("Achievement", PlayerId(), r => name.Equals(r["name"])), "status") ?? 0));

    // Seeding: mails and rewards go to the current user's player; notice texts by language code ("eng", ...).
    public static string AddPlayer(string facebookId, string name) => ParseServer.Insert("Player", new Row { { "linkId", "fb://" + facebookId },
        { "facebookId", facebookId }, { "name", name }, { "picture", "https://graph.facebook.com/" + facebookId + "/picture" }, { "gem", 0 }, { "heart", 0 } });
    public static string AddFriend(string ownerId, string friendeeId) => ParseServer.Insert("Friend", new Row { { "owner", Ptr(ownerId) }, { "friendee", Ptr(friendeeId) } });
    public static string AddScore(string playerId, int stage, int scoreMax) =>
        ParseServer.Insert("Score", new Row { { "player", Ptr(playerId) }, { "stage", stage }, { "scoreMax", scoreMax } });
    public static string AddMail(string type, string senderId) => Mail(PlayerId(), senderId, type);
    public static string AddReward(string type, int money) =>
        ParseServer.Insert("Reward", new Row { { "to", Ptr(PlayerId()) }, { "type", type }, { "money", money }, { "claimed", false } });
    public static string AddNotice(Row titles, Row contents) => ParseServer.Insert("Notice", new Row { { "title", titles }, { "contents", contents } });

    static string Mail(string to, string from, string type) =>
        ParseServer.Insert("Mail", new Row { { "to", Ptr(to) }, { "sender", Ptr(from) }, { "type", type }, { "claimed", false } });
    static string PlayerOf(string userId) => (Value(Get("_User", userId), "player") as ParsePointer)?.ObjectId;
    static Row Find(string className, string player, Func<Row, bool> test) => ParseServer.Table(className).Values.FirstOrDefault(r => Is(r["player"], player) && test(r));
    static Row Get(string className, string id) => id != null && ParseServer.Table(className).TryGetValue(id, out Row row) ? row : null;
    static object Value(Row row, string key) => row != null && row.TryGetValue(key, out object v) ? v : null;
    static void Add(Row row, string key, int n) => row[key] = (int)(Value(row, key) ?? 0) + n;
    static bool Is(object value, string id) => value is ParsePointer p && p.ObjectId == id;
    static ParsePointer Ptr(string id) => new ParsePointer("Player", id);
    static Row Ok() => Ret("ok");
    static Row Ret(string ret) => new Row { { "ret", ret } };
}
