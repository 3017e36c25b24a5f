/*
 * Init registers the popup as AchievementManger's current popup, then creates one text row from
 * itemPrefab_ per AchievementType, named after it, and fills each through ChangeContentItem, which
 * stays public so a single row can be redrawn later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists every achievement, one row each, as AchievementManger describes it.
/// </summary>
public class PopupAchievement : Popup
{
    [SerializeField] private Text itemPrefab_;

    private Dictionary<EnumClass.AchievementType, Text> items_ = new Dictionary<EnumClass.AchievementType, Text>();

    public override bool Init(Metadata metadata)
    {
        if (!base.Init(metadata))
        {
            return false;
        }

        AchievementManger.Manager.CurrentPopup = this;

        foreach (EnumClass.AchievementType type in Enum.GetValues(typeof(EnumClass.AchievementType)))
        {
            Text item = Instantiate(itemPrefab_, transform);
            item.name = type.ToString();
            items_.Add(type, item);
            // The row must already be in items_, since ChangeContentItem looks it up there.
            ChangeContentItem(type);
        }
        return true;
    }

    public void ChangeContentItem(EnumClass.AchievementType type)
    {
        string title, message;
        int currentCount, completeCount, step, rewardCount;
        bool isComplete;
        AchievementManger.Manager.GetPopupItemInfo(type.ToString(), out title, out message, out currentCount, out completeCount, out step, out rewardCount, out isComplete);

        // e.g. current 3, target 10 and reward 50 give "3/10 +50" on the third line; a completed
        // achievement drops the " +50".
        items_[type].text = string.Format("{0}\n{1}\n{2}/{3}{4}", title, message, currentCount, completeCount,
            isComplete ? string.Empty : " +" + rewardCount);
    }

    void OnDestroy()
    {
        // Only an opened popup registered itself.
        if (items_.Count > 0 && AchievementManger.Manager != null)
        {
            AchievementManger.Manager.CurrentPopup = null;
        }
    }
}
