/*
 * Sends version checks, login and stage score requests to Parse as static calls. Results go out as
 * System.inst.broadcast events from the task continuations, not as return values. check and login
 * treat a cloud reply whose "ret" reads "ok" as success. After that, login fetches the user and
 * then, if it has one, the user's player before it signals completion. getStageInfo builds a
 * player list from the current player plus Server.System.friends.list. On iPhone it sends one
 * query per player and hands each answer to ServerManager. On other platforms it sends one
 * combined top-six query and broadcasts a StageInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Parse;

namespace Server
{
    internal sealed class Process
    {
        /// <summary>
        /// バージョンを確認する
        /// </summary>
        public static void check( int clientVersion )
        {
            // The cloud function receives the client version under the key "version".
            var dictionary = new Dictionary<string, object>
            {
                {"version", clientVersion}
            };

            ParseCloud.CallFunctionAsync<Dictionary<string, object>>("checkClient", dictionary).ContinueWith(t =>
            {
                if (t.IsFaulted || t.IsCanceled)
                {
                    System.inst.broadcast(Event.errorVersionCheck);
                    return;
                }

                Dictionary<string, object> result = t.Result;

                // Any "ret" value other than exactly "ok" is reported as errorVersionCheck, the
                // same event used for a failed call.
                if ( string.Compare( result[ "ret" ].ToString(), "ok" ) == 0 )
                {
                    System.inst.broadcast(Event.onCheckVersion);
                }
                else
                {
                    System.inst.broadcast(Event.errorVersionCheck);
                }
                
            });
        }

        /// <summary>
        /// ログイン後にサーバーの必要なデータ取得
        /// </summary>
        /// <param name="user"></param>
        public static void login( User user )
        {
            // The login cloud function is called with no parameters; all user context comes from
            // the Parse session.
            ParseCloud.CallFunctionAsync<Dictionary<string, object>>("login", null).ContinueWith(t =>
            {
                if (t.IsFaulted || t.IsCanceled)
                {
                    System.inst.broadcast(Event.errorLogin);
                    return;
                }

                Dictionary<string, object> result = t.Result;

                if (string.Compare(result["ret"].ToString(), "ok") == 0)
                {
                    //まとめて問い合わせ
                    user.FetchAsync().ContinueWith(t2 => {

                        if (t2.IsFaulted || t2.IsCanceled)
                        {
                            System.inst.broadcast(Event.errorLogin);
                            return;
                        }
                        

                        // A user with no player still completes the login, without a second fetch.
                        if (user.player != null)
                        {
                            user.player.FetchAsync().ContinueWith(t3 => {
                                if (t3.IsFaulted || t3.IsCanceled)
                                {
                                    System.inst.broadcast(Event.errorLogin);
                                    return;
                                }
                                System.inst.broadcast(Event.onLoginComplete);
                            });
                        }
                        else
                        {
                            System.inst.broadcast(Event.onLoginComplete);
                        }
                    });

                }
                else
                {
                    System.inst.broadcast(Event.errorLogin);
                }
            });
        }

        /// <summary>
        /// ステージの情報を取得
        /// どのステージからでも取得可能なようにして置く
        /// </summary>
        public static void getStageInfo(int stage)
        {
            Debug.logger.Log("ServerProcess => getStageInfo");

            // With no current user, an empty StageInfo is broadcast at once and no query is sent.
            User user = System.inst.currentUser;
            if ( user == null )
            {
                System.inst.broadcast(Event.onStageInfo, new Server.Response.StageInfo() );
                return;
            }

            // The current player comes first, then each friendee from the list copy, so friends
            // added since the last Friends.update() are left out.
            List<ParseObject> players = new List<ParseObject>();
            players.Add( user.player );
            foreach (Friend f in Server.System.friends.list )
            {
                players.Add( f.friendee );
            }
            Debug.logger.Log("ServerProcess => getStageInfo friend : " + players.Count);

            
            // res is filled only on the non-iPhone path; the iPhone path sends its results
            // elsewhere.
            var res = new Server.Response.StageInfo();

            if( Application.platform == RuntimePlatform.IPhonePlayer )
            {
                // Sends one query per player. Example: 3 friends give 4 queries, and each answer
                // (its first score, none, or a failed query) is counted against 4.
                for (int i = 0; i < players.Count; i++)
                {
                    ParseObject entry = players[i];
                    // Each query has no sort order, so if one player has several scores for the
                    // stage, which one comes first is not fixed.
                    var query = ParseObject.GetQuery<Score>().WhereEqualTo("stage", stage).WhereEqualTo("player", entry).Include("scoreMax").Include("player");

                    query.FindAsync().ContinueWith((t) =>
                    {
                        // A failed query is still counted by passing null, so the total passed
                        // alongside each answer can still be reached.
                        if(! t.IsCompleted || t.IsFaulted || t.IsCanceled){
                            Debug.logger.Log("!complete");
                            ServerManager.instance.SetScoreDataiOS(null, players.Count);
                            return;
                        }

                        if ( t != null ){
                            List<Score> lst = new List<Score>(t.Result);
                            ServerManager.instance.SetScoreDataiOS(lst.Count > 0 ? lst[0] : null, players.Count);
                        }
                    });
                }
            }
            else
            {
                // One query for all players, sorted by scoreMax and cut to six rows. Example: with
                // ten players only the six best rows come back, and one player with several Score
                // rows can fill more than one of them.
                var query = ParseObject.GetQuery<Score>().WhereContainedIn("player", players).WhereEqualTo("stage", stage).Include("player").OrderByDescending("scoreMax").Limit(6);

                query.FindAsync().ContinueWith((t) =>
                {
                    if (!t.IsCompleted || t.IsFaulted || t.IsCanceled)
                    {
                        Debug.logger.Log("!complete");
                        // On failure, listeners still get onStageInfo, with a StageInfo whose
                        // scores were never set.
                        System.inst.broadcast(Event.onStageInfo, res);
                        return;
                    }

                    res.scores = new List<Score>(t.Result);
                    System.inst.broadcast(Event.onStageInfo, res);
                });
            }
        }

        /// <summary>
        /// Two times on the same calendar day at different hours give true; the same day number in
        /// different years gives false. DateTime.Kind is not compared.
        /// </summary>
        private static bool isSameDate(DateTime lhs, DateTime rhs)
        {
            return (lhs.Year == rhs.Year) && (lhs.DayOfYear == rhs.DayOfYear);
        }
    }
}
