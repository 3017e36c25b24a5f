/*
 * Shows a skill's name and, by the showEffect flag, either its effect list or its story, both read
 * by the skill's keyword from the entries PopupManager.OpenItemInformation packs.
 */
using UnityEngine;
using TMPro;

public class PopupItemInformation : PopupNormal
{
    [SerializeField]
    protected TextMeshProUGUI name_;
    [SerializeField]
    protected TextMeshProUGUI info_;

    private SkillInfo skillInfo_;
    private bool showEffect_;

    public override bool Init(Metadata metadata)
    {
        if (!base.Init(metadata))
        {
            return false;
        }

        skillInfo_ = metadata["skillInfo"] as SkillInfo;
        // Only a boxed true counts; null or any non-bool value shows the story.
        showEffect_ = true.Equals(metadata["showEffect"]);
        UpdateDisplay();
        return true;
    }

    /// <summary>
    /// Reads the texts again in the current language; with no skill they stay empty.
    /// </summary>
    public override void UpdateDisplay()
    {
        if (skillInfo_ == null)
        {
            return;
        }

        // Keys are built from the keyword, e.g. keyword k reads "name_k" and, for the story,
        // "story_k".
        name_.text = Singleton<DataManager>.instance.GetVaule("name_" + skillInfo_.keyword);
        info_.text = showEffect_ ? CharacterManager.MakeSkillEffect(skillInfo_) : Singleton<DataManager>.instance.GetVaule("story_" + skillInfo_.keyword);
    }
}
