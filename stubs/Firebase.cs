// Stands in for the Firebase Unity SDK (older API): the app's dependency check, which finds every
// dependency present, and Analytics, whose calls are written to standard output.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public static class FirebaseApp
    {
        public static DependencyStatus CheckDependencies()
        {
            return DependencyStatus.Available;
        }

        // Nothing is ever missing here, so there is nothing to fix.
        public static Task FixDependenciesAsync()
        {
            return Task.CompletedTask;
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";

        private static bool enabled_;

        static FirebaseAnalytics()
        {
            EngineHost.onReset += () => enabled_ = false;
        }

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            enabled_ = enabled;
            Console.WriteLine("FirebaseAnalytics: collection " + (enabled ? "enabled" : "disabled"));
        }

        public static void SetUserId(string id)
        {
            Console.WriteLine("FirebaseAnalytics: user id \"" + id + "\"");
        }

        // Events are dropped while collection is disabled.
        public static void LogEvent(string name)
        {
            if (enabled_)
            {
                Console.WriteLine("FirebaseAnalytics: event " + name);
            }
        }
    }
}
