using UnityEngine;

/// <summary>
/// Gives each manager component one shared instance: the one found in the scene.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance_;

    public static T instance
    {
        get
        {
            if (instance_ == null)
            {
                instance_ = FindObjectOfType<T>();
            }
            return instance_;
        }
    }

    public static T Manager
    {
        get { return instance; }
    }
}
