/*
 * Drives one settings menu row. Callers set its label, button caption and row type, and
 * TouchButton plays a click sound and then acts on that type: it sends an inquiry email, opens the
 * credits, or replays a cut scene chosen from the row type.
 */
using UnityEngine;
using TMPro;
using static EnumClass;

public class SettingItem : MonoBehaviour {
    [SerializeField]
    private TextMeshProUGUI text_;
    [SerializeField]
    private TextMeshProUGUI buttonText_;
    private EnumSettingItemType settingItemType_;

    public string Text {
        set {
            text_.text = value;
        }
    }

    public string ButtonText {
        set {
            buttonText_.text = value;
        }
    }

    /// <summary>
    /// Set this before TouchButton runs; until then the field holds the enum's zero value.
    /// </summary>
    public EnumSettingItemType SettingItemType {
        set {
            settingItemType_ = value;
        }
    }

    public void TouchButton()
    {
        Singleton<SoundManager>.instance.PlaySound(EffectSound.ui_button, 1, SoundChannel.System);
        // Row types not listed here only play the click sound.
        switch (settingItemType_)
        {
            case EnumSettingItemType.inquiry:
                // The mail title and body come from DataManager by key before the email is sent.
                Singleton<ServerManager>.instance.SendEmail(Singleton<DataManager>.instance.GetVaule("mail_title"), Singleton<DataManager>.instance.GetVaule("mail_msg_02"));
                break;
            
            case EnumSettingItemType.staffRoll:
                Singleton<PopupManager>.instance.OpenCredit();
                break;

            case EnumSettingItemType.openingReplay:
            case EnumSettingItemType.chapterStartRePlay01:
            case EnumSettingItemType.chapterEndRePlay01:
            case EnumSettingItemType.chapterStartRePlay02:
            case EnumSettingItemType.chapterEndRePlay02:
            case EnumSettingItemType.chapterStartRePlay03:
            case EnumSettingItemType.chapterEndRePlay03:
            case EnumSettingItemType.chapterStartRePlay04:
            case EnumSettingItemType.chapterEndRePlay04:
            case EnumSettingItemType.chapterStartRePlay05:
            case EnumSettingItemType.chapterEndRePlay05:
            case EnumSettingItemType.chapterStartRePlay06:
            case EnumSettingItemType.chapterEndRePlay06:
            case EnumSettingItemType.chapterStartRePlay07:
            case EnumSettingItemType.chapterEndRePlay07:
            case EnumSettingItemType.chapterStartRePlay08:
            case EnumSettingItemType.chapterEndRePlay08:
            case EnumSettingItemType.chapterStartRePlay09:
            case EnumSettingItemType.chapterEndRePlay09:
            case EnumSettingItemType.chapterStartRePlay10:
            case EnumSettingItemType.endingReplay:
                // The cut scene index is the row type's integer value minus 2, so the replay
                // entries must sit exactly two places after their EnumCutScene counterparts, in
                // the same order; for example, a row type with value 5 opens cut scene 3.
                EnumCutScene cutScene = (EnumCutScene)((int)settingItemType_ - 2);
                Singleton<PopupManager>.instance.OpenCutScene(cutScene);
                break;
        }
    }
}
