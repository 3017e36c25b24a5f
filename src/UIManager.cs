using UnityEngine;

public class UIManager : Singleton<UIManager>
{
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
