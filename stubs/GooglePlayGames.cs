// Stands in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform): sign-in always
// succeeds, and achievement progress is kept in memory per achievement id.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        // Steps for incremental achievements, percent for the others.
        public static readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        static PlayGamesPlatform()
        {
            EngineHost.onReset += () => progress.Clear();
        }

        public ILocalUser localUser { get; } = new PlayGamesLocalUser();

        public static void Activate()
        {
            Social.Active = new PlayGamesPlatform();
        }

        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            double current;
            progress.TryGetValue(achievementId, out current);
            progress[achievementId] = current + steps;
            callback?.Invoke(true);
        }

        public void ReportProgress(string achievementID, double percent, Action<bool> callback)
        {
            progress[achievementID] = percent;
            callback?.Invoke(true);
        }

        private class PlayGamesLocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                callback?.Invoke(true);
            }
        }
    }
}
