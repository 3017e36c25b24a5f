/*
 * Activates Google Play Games on Start and signs the local user in; IsLogin reads false until the
 * sign-in callback reports success.
 */
using UnityEngine;

public class GooglePlayGameServiceManager : Singleton<GooglePlayGameServiceManager>
{
    private bool isLogin_;

    public bool IsLogin
    {
        get { return isLogin_; }
    }

    void Start()
    {
        GooglePlayGames.PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool success) =>
        {
            isLogin_ = success;
            Debug.Log("Google Play Games login : " + success);
        });
    }
}
