using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SkillInfo
{
    public string keyword;
    public Item.UsableClass usableClass;
    public Sprite profileSprite;
    public float coolTime = 5f;
    // A skill with a golem summons it; the first effect's rate scales its stats and its seconds are
    // its lifetime.
    public GameGolem golemPrefab;
    private List<SkillEffect> skillEffectList_;

    public List<SkillEffect> cSkillEffectList { get { return skillEffectList_; } set { skillEffectList_ = value; } }
}
