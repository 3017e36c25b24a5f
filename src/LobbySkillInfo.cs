/*
 * Displays one lobby skill entry. Callers set its icon, its skill data and a hero-class icon, and
 * a click opens the item information popup for the stored skill.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbySkillInfo : MonoBehaviour {
    [SerializeField]
    private Image heroIcon_;
    [SerializeField]
    private Image skillIcon_;

    [SerializeField]
    private Sprite[] heroIconList_;

    private SkillInfo skillInfo_;

    public Sprite SkillSprite {
        set {
            skillIcon_.sprite = value;
        }
    }

    public SkillInfo SkillInfo {
        set {
            skillInfo_ = value;
        }
    }

    public void SetHeroIcon( Item.UsableClass heroIcon)
    {
        // Each class uses a fixed slot of heroIconList_, so the array needs at least five sprites
        // in Warrior, Wizard, Druid, Archer, Thief order; any other class keeps the current
        // sprite.
        switch(heroIcon)
        {
            case Item.UsableClass.Warrior:
                heroIcon_.sprite = heroIconList_[0];
                break;
            case Item.UsableClass.Wizard:
                heroIcon_.sprite = heroIconList_[1];
                break;
            case Item.UsableClass.Druid:
                heroIcon_.sprite = heroIconList_[2];
                break;
            case Item.UsableClass.Archer:
                heroIcon_.sprite = heroIconList_[3];
                break;
            case Item.UsableClass.Thief:
                heroIcon_.sprite = heroIconList_[4];
                break;
        }
    }

    public void OnClick()
    {
        // The close callback shuts the most recent popup, and the stored skill must be set before
        // a click.
        Singleton<PopupManager>.instance.OpenItemInformation(() => { Singleton<PopupManager>.instance.CloseLastPopup(); }, skillInfo_, false);
    }
}
