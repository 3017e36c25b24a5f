using UnityEngine;

/// <summary>
/// The time the current stage has been played, counted from when its play field appeared.
/// </summary>
public class GameTimer : MonoBehaviour
{
    private static float time_;

    public static float cTime { get { return time_; } }

    private void Awake()
    {
        time_ = 0f;
    }

    private void Update()
    {
        time_ += Time.deltaTime;
    }
}
