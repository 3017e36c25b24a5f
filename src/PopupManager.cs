/*
 * Open loads the named prefab, instantiates it under this object and pushes it only if its Init
 * accepts the metadata; Close and CloseLastPopup remove and destroy. The Open... helpers pack a
 * Metadata with an "action" entry and popup-specific keys that each popup's Init reads back by the
 * same names.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens popups from Resources/Prefab/UI/Popup under the UI root and keeps them as a stack; the
/// newest one is on top.
/// </summary>
public class PopupManager : Singleton<PopupManager>
{
    static readonly string POPUP_PATH = "Prefab/UI/Popup/";

    private List<Popup> popupStack_ = new List<Popup>();

    public Popup LastPopup
    {
        get
        {
            // A popup destroyed by other code leaves the stack here.
            popupStack_.RemoveAll(popup => popup == null);
            // An empty stack gives null.
            return popupStack_.Count > 0 ? popupStack_[popupStack_.Count - 1] : null;
        }
    }

    public Popup Open(string prefabName, Metadata metadata = null)
    {
        // e.g. "PopupMessage" loads Prefab/UI/Popup/PopupMessage; Resources.Load gives null when
        // nothing is there.
        GameObject prefab = Resources.Load<GameObject>(POPUP_PATH + prefabName);
        if (prefab == null)
        {
            Debug.LogError("PopupManager => no popup " + prefabName);
            return null;
        }

        // The prefab's root must carry a Popup component.
        Popup popup = Instantiate(prefab, transform).GetComponent<Popup>();
        // A popup whose Init refuses is destroyed before it reaches the stack, so callers see null
        // for both a missing prefab and a failed Init.
        if (!popup.Init(metadata))
        {
            Destroy(popup.gameObject);
            return null;
        }
        popupStack_.Add(popup);
        return popup;
    }

    public void Close(Popup popup)
    {
        // Popups not in the stack are left alone, so closing one twice destroys it only once.
        if (popupStack_.Remove(popup))
        {
            Destroy(popup.gameObject);
        }
    }

    public void CloseLastPopup()
    {
        Popup popup = LastPopup;
        if (popup != null)
        {
            Close(popup);
        }
    }

    public void OpenMessage(string message, System.Action action)
    {
        OpenText("PopupMessage", message, action);
    }

    public void OpenCredit()
    {
        // The credits' action closes whatever popup is on top when it runs.
        OpenText("PopupCredit", Singleton<DataManager>.instance.GetVaule("staff_roll"), CloseLastPopup);
    }

    // showEffect shows the skill's effect list instead of its story.
    public void OpenItemInformation(System.Action action, SkillInfo skillInfo, bool showEffect)
    {
        Metadata metadata = new Metadata();
        metadata.Add("action", action);
        metadata.Add("skillInfo", skillInfo);
        metadata.Add("showEffect", showEffect);
        Open("PopupItemInformation", metadata);
    }

    public void OpenCutScene(EnumClass.EnumCutScene cutScene, System.Action finishAction = null)
    {
        Metadata metadata = new Metadata();
        metadata.Add("action", finishAction);
        metadata.Add("cutScene", cutScene);
        Open("PopupCutScene", metadata);
    }

    private void OpenText(string prefabName, string message, System.Action action)
    {
        Metadata metadata = new Metadata();
        metadata.Add("action", action);
        metadata.Add("message", message);
        Open(prefabName, metadata);
    }
}
