/*
 * Starts Firebase analytics once its dependencies are available, first trying an automatic
 * dependency fix when they are not. On success it enables collection, sets the user id saved in
 * PlayerPrefs and logs a login event.
 */
using UnityEngine;
using System.Security.Cryptography;
using Firebase;
using Firebase.Analytics;

public class FireBaseManager : MonoBehaviour
{
	public Firebase.DependencyStatus state = DependencyStatus.UnavailableOther;

	void Start()
	{
		Debug.logger.Log("Start FireBaseManager");
		Init();
	}

	void Init()
	{
		state = Firebase.FirebaseApp.CheckDependencies();
		Debug.logger.Log("Init : " + state);
		if (state != Firebase.DependencyStatus.Available)
		{
			// The recheck runs in the continuation after the fix completes; a failure is only
			// logged.
			Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
				state = Firebase.FirebaseApp.CheckDependencies();
				if (state == Firebase.DependencyStatus.Available)
					InitFireBase();
				else
					Debug.logger.Log(LogType.Error, "Error FirebaseApp.CheckDependencies");
			});
		}
		else
		{
			InitFireBase();
		}
	}

	void InitFireBase()
	{
		Debug.logger.Log("InitFireBase");

		FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
		FirebaseAnalytics.SetUserId(PlayerPrefs.GetString(Singleton<ServerManager>.instance.USER_ID));
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
	}
}
