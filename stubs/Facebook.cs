// Stands in for the Facebook SDK for Unity (Facebook.Unity): a log-in that succeeds or fails as the host or test
// chose, the access token while logged in, and the Graph API's /me/friends and /me/invitable_friends answered from
// the friend lists the host or test put in (any other request, or one while logged out, answers nothing).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult { IDictionary<string, object> ResultDictionary { get; } }

    public interface IGraphResult : IResult { }

    public interface ILoginResult : IResult { }

    class Result : IGraphResult, ILoginResult
    {
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
    }

    public class AccessToken
    {
        internal AccessToken(string userId) => UserId = userId;
        public string UserId { get; }
        public static AccessToken CurrentAccessToken { get; internal set; }
    }

    public static class FB
    {
        // Stand-in only: the account a log-in signs in as (null: the player cancels it).
        public static string account;
        static readonly List<object> friends_ = new List<object>(), invitableFriends_ = new List<object>();

        static FB() => EngineHost.onReset += () => { account = null; friends_.Clear(); invitableFriends_.Clear(); AccessToken.CurrentAccessToken = null; };

        // Stand-in only: puts a friend in the friend or the invitable friend list, as the Graph API gives one but with
        // only its "id", the one key the game reads (the name is not kept).
        public static void AddFriend(string id, string name, bool invitable = false) => (invitable ? invitableFriends_ : friends_)
            .Add(new Dictionary<string, object> { { "id", id } });

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (account != null) AccessToken.CurrentAccessToken = new AccessToken(account);
            callback?.Invoke(new Result());
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            string[] parts = query.Split('?');
            List<object> list = parts[0] == "/me/friends" ? friends_ : parts[0] == "/me/invitable_friends" ? invitableFriends_ : null;
            var result = new Result();
            if (IsLoggedIn && list != null)
            {
                int limit = 25;
                foreach (string arg in parts.Skip(1).SelectMany(a => a.Split('&')).Where(a => a.StartsWith("limit="))) limit = int.Parse(arg.Substring(6));
                result.ResultDictionary["data"] = list.Take(limit).ToList();
            }
            callback?.Invoke(result);
        }
    }
}
