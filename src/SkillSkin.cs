/*
 * Gives the skill info its own copy of the effect list set on this skin.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillSkin : MonoBehaviour
{
    public SkillInfo skillInfo;
    public List<SkillEffect> skillEffectList;

    public void InitializeEffectList()
    {
        // A new list, but the effect objects in it are shared with this skin.
        skillInfo.cSkillEffectList = new List<SkillEffect>(skillEffectList);
    }
}
