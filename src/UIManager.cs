using UnityEngine;

public class UIManager : Singleton<UIManager>
{
    // Covers the UI while the server is waited on.
    [SerializeField]
    private GameObject blocker_;

    public void ShowBlocker(bool show)
    {
        blocker_.SetActive(show);
    }

    /// <summary>
    /// Refreshes every popup open under the UI root after the data behind it has changed.
    /// </summary>
    public void UpdateDisplay()
    {
        foreach (Popup popup in GetComponentsInChildren<Popup>())
        {
            popup.UpdateDisplay();
        }
    }
}
