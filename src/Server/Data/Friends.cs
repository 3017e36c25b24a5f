/*
 * Keeps the current player's friend records in a dictionary keyed by each friendee's linkId, and
 * gives out a list copy of it that update() rebuilds only when a dirty flag has been set. sync()
 * loads the player's saved Friend rows from Parse and merges them in through addFriend.
 * syncFacebookFriend() asks the Graph API for friends. The friend-list callback queues them, drops
 * stored friends missing from the reply, and starts a chain that handles one queued friend per
 * async step until the queue is empty and onFriendSyncComplete is broadcast. unsync() clears all
 * of this state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Parse;
using Server;

namespace Server.Data
{
    public class Friends
    {
        public bool isDataLoading;

        /// <summary>
        /// Set whenever the map changes, and cleared only by update() or unsync(); it is always
        /// read and written under the mFriendMap lock.
        /// </summary>
        bool mIsDirty = false;
        Dictionary<string, Friend> mFriendMap = new Dictionary<string, Friend>();
        /// <summary>
        /// Copy of the map's values handed out by list; edits to the map show up here only after
        /// update() runs.
        /// </summary>
        List<Friend> mFriends = new List<Friend>();
        /// <summary>
        /// Facebook friends waiting to be checked by syncFBFriendOne, which takes one per step.
        /// </summary>
        Queue<FBFriend> mFBFriends = new Queue<FBFriend>();

        /// <summary>
        /// Returns the current copy; update() swaps in a new list, so a caller holding an old one
        /// keeps the old contents, while unsync() clears the held list in place.
        /// </summary>
        public List<Friend> list {
            get { return mFriends; }
        }

        //lock用途Main軸からのupdate
        public void update()
        {
            // The lock also guards mIsDirty, because Parse continuations on other threads set it
            // while calling addFriend.
            lock (mFriendMap)
            {
                if (mIsDirty)
                {
                    mFriends = new List<Friend>(mFriendMap.Values);
                    mIsDirty = false;
                }
            }
        }

        //ゲーム中の燃料送り合い機能の点数と友達
        public void sync()
        {
            if (!Facebook.Unity.FB.IsLoggedIn) return;
            
            Player me = System.inst.currentUser.player;
            
            System.inst.broadcast(Event.onFriendSyncBegin);
            
            // Include("friendee") loads the friendee Player, whose linkId addFriend uses as the
            // map key.
            ParseQuery<Friend> query = ParseObject.GetQuery<Friend>().WhereEqualTo("owner", me).Include("friendee");

            query.FindAsync().ContinueWith((t) => 
            {
                // On failure it returns without broadcasting onFriendSyncNext, so listeners see
                // only onFriendSyncBegin.
                if (t.IsFaulted || t.IsCanceled)
                {
                    return;
                }

                var friends = t.Result;
              
                // addFriend takes this same lock again, which C# locks allow on one thread;
                // holding it across the loop merges the whole batch at once.
                lock (mFriendMap)
                {
                    foreach (Friend friend in friends)
                    {
                        addFriend(friend);
                    }
                    mIsDirty = true;
                }
                
                System.inst.broadcast(Event.onFriendSyncNext);

            });

        }

        //Facebookの友達を取得
        public void syncFacebookFriend()
        {
            // The two requests are independent, and their callbacks may arrive in either order.
            Facebook.Unity.FB.API("/me/friends?limit=1000", Facebook.Unity.HttpMethod.GET, onFriendList);
            Facebook.Unity.FB.API("/me/invitable_friends?limit=1000", Facebook.Unity.HttpMethod.GET, onFacebookFriendInvitable);

        }

        void onFriendList(Facebook.Unity.IGraphResult result)
        {
            // An empty reply returns before syncFBFriendOne, so onFriendSyncComplete is not
            // broadcast for this call.
            if (result.ResultDictionary.Count < 1)
            {
                return;
            }

            isDataLoading = true;
            
            //Friend未登録のfacebook笑顔ID一覧を取得
            var dict = result.ResultDictionary;
            object data = null;
            if (dict.TryGetValue("data", out data))
            {
                List<object> list = (List<object>)data;
                
                lock (mFBFriends)
                {
                    foreach (object item in list)
                    {
                        mFBFriends.Enqueue(new FBFriend(item));
                    }
                
                    //笑顔から削除した友達は登録しても、笑顔だとエラーになるのでチェック処理を入れる
                    //なぜか、FacebookSDKにはログイン中のユーザーが【笑顔ゲームで利用可能な】という条件の元なので、友達も同じ条件の可能・・。
                    List<FBFriend> friendsList = new List<FBFriend>(mFBFriends);
                    // Locks the queue and then the map, the same order unsync uses.
                    lock (mFriendMap)
                    {
                        // Walks the list copy but removes only from the map. Example: the copy
                        // holds A and B and the reply lists only A, so B's linkId is removed and B
                        // leaves list at the next update(). Entries still queued from earlier
                        // calls also count as present.
                        for (int i = mFriends.Count - 1; 0 <= i; i--) {
                            Friend friend = mFriends[i];
                            FBFriend otherFriend = friendsList.Find(obj => obj.id.Equals(friend.friendee.facebookId));
                            if (otherFriend == null) {
                                mFriendMap.Remove(friend.friendee.linkId);
                                mIsDirty = true;
                            }
                
                        }
                    }
                }
            }

            // Runs even when "data" is missing; with an empty queue it broadcasts
            // onFriendSyncComplete right away.
            syncFBFriendOne();

        }

        void onFacebookFriendInvitable(Facebook.Unity.IGraphResult result)
        {
            var dict = result.ResultDictionary;

            //なぜか、FacebookSDKにはログイン中のユーザーが【笑顔ゲームで利用可能な】という条件の元なので、重複ユーザーがいる
            //重複は除かずに使う　
            object data = null;
            if (dict.TryGetValue("data", out data))
            {
                List<object> list = (List<object>)data;
                foreach (object item in list)
                {
                    // Appended without any duplicate check, so a repeated call adds the same
                    // friends again.
                    ServerManager.instance.cFbFriends.Add(new FBFriend(item));
                }
            }
        }
        //レコード数が多いので、１件ずつハッシュに登録する。友達検索を同一のハッシュで検索できるように知る為の処理
        void syncFBFriendOne()
        {
            Facebook.Unity.AccessToken accessToken = Facebook.Unity.AccessToken.CurrentAccessToken;
            // With no access token it returns without broadcasting onFriendSyncComplete, and the
            // queue keeps its entries.
            if (accessToken == null)
            {
                return;
            }

            FBFriend fbFriend = null;
            
            lock (mFBFriends)
            {
                do
                {
                    if (mFBFriends.Count == 0)
                    {
                        System.inst.broadcast(Event.onFriendSyncComplete);
                        return;
                    }
                    fbFriend = mFBFriends.Dequeue();

                } while (isGameFriendId(fbFriend.id));


            }
 
            Player me = System.inst.currentUser.player;

            ParseQuery<Player> query = ParseObject.GetQuery<Player>().WhereEqualTo("linkId", "fb://" + fbFriend.id);
            query.FirstOrDefaultAsync().ContinueWith(t => 
            {
                if (t.IsFaulted || t.IsCanceled)
                {
                    // The dequeued friend is dropped and the chain goes on with the next one, so
                    // each step sends one query after the last has finished.
                    syncFBFriendOne();
                    return;
                }

                Player user = t.Result;
                if (user != null)
                {
                    Friend friend = new Friend(me, user);
                    // A saved friend is added, and the chain continues after the save task finishes
                    // either way.
                    friend.SaveAsync().ContinueWith(t2 => 
                    {
                        if (!t2.IsFaulted && !t2.IsCanceled)
                        {
                            addFriend(friend);
                        }
                        syncFBFriendOne();
                    });

                }
                else
                {
                    syncFBFriendOne();
                }
            });
        }

        /// <summary>
        /// Adds or replaces by the friendee's linkId, so a second Friend for the same linkId
        /// replaces the first.
        /// </summary>
        public void addFriend(Friend friend)
        {
            string linkId = friend.friendee.linkId;

            lock (mFriendMap)
            {
                if (mFriendMap.ContainsKey(linkId))
                {
                    mFriendMap[linkId] = friend;
                }
                else
                {
                    mFriendMap.Add(linkId, friend);
                }

                mIsDirty = true;
            }
        }

        public bool isGameFriendId(string friendFacebookId)
        {
            lock (mFriendMap)
            {
                return mFriendMap.ContainsKey("fb://" + friendFacebookId);
            }
        }

        //cloudcodeにて、ログアウトで呼ばれる事がある。　エラー発生する初回起動時に呼ばれるので、データがなくてもエラーにならない見たいな設定にして置く必要がある。
        public void unsync()
        {
            // Same lock order as onFriendList; the list is cleared in place, so callers holding it
            // see it empty at once.
            lock (mFBFriends)
            {
                lock (mFriendMap)
                {
                    mFBFriends.Clear();
                    mFriends.Clear();
                    mFriendMap.Clear();
                    mIsDirty = false;
                }
            }
        }
    }
}
