// Stands in for the Facebook SDK for Unity (Facebook.Unity): a log-in that succeeds or fails as the host or test
// chose, the access token while logged in, and the Graph API's /me/friends and /me/invitable_friends answered from
// the friend lists the host or test put in.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

    public interface IResult { string Error { get; } bool Cancelled { get; } IDictionary<string, object> ResultDictionary { get; } }

    public interface IGraphResult : IResult { }

    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }

    class Result : IGraphResult, ILoginResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
        public AccessToken AccessToken { get; set; }
    }

    public class AccessToken
    {
        public AccessToken(string userId) => UserId = userId;
        public string UserId { get; }
        public static AccessToken CurrentAccessToken { get; internal set; }
    }

    public static class FB
    {
        // Stand-in only: the account a log-in signs in as (null: the player cancels it), and the Graph friend lists.
        public static string account;
        public static readonly List<object> friends = new List<object>(), invitableFriends = new List<object>();

        static FB() => EngineHost.onReset += () => { account = null; friends.Clear(); invitableFriends.Clear(); AccessToken.CurrentAccessToken = null; };

        // Stand-in only: puts a friend, as the Graph API gives one, in one of the lists.
        public static void AddFriend(string id, string name, bool invitable = false) => (invitable ? invitableFriends : friends)
            .Add(new Dictionary<string, object> { { "id", id }, { "name", name }, { "picture", "https://graph.facebook.com/" + id + "/picture" } });

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (account != null) AccessToken.CurrentAccessToken = new AccessToken(account);
            callback?.Invoke(new Result { Cancelled = account == null, AccessToken = AccessToken.CurrentAccessToken });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            string[] parts = query.Split('?');
            List<object> list = parts[0] == "/me/friends" ? friends : parts[0] == "/me/invitable_friends" ? invitableFriends : null;
            var result = new Result();
            if (!IsLoggedIn || list == null || method != HttpMethod.GET) result.Error = IsLoggedIn ? "Unsupported request " + query : "Not logged in";
            else
            {
                int limit = 25;
                foreach (string arg in parts.Skip(1).SelectMany(a => a.Split('&')).Where(a => a.StartsWith("limit="))) limit = int.Parse(arg.Substring(6));
                result.ResultDictionary["data"] = list.Take(limit).ToList();
            }
            callback?.Invoke(result);
        }
    }
}
