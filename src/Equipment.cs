/*
 * An equippable item built from EquipmentInfo, which adds its effect list to the owner's Stet at
 * factor 1 when an owner is set and subtracts it at factor -1 on restore.
 */
using System.Collections.Generic;
using UnityEngine;

public class Equipment : Item
{
    public GameObject prefab;
    private List<EquipEffect> equipEffectList_;
    private Stet ownerStet_;

    public Equipment(EquipmentInfo equipmentInfo, ItemType type)
    {
        itemType = type;
        usableClass = equipmentInfo.usableClass;
        keyword = equipmentInfo.keyword;
        profileSprite = equipmentInfo.profileSprite;
        prefab = equipmentInfo.prefab;
        equipEffectList_ = equipmentInfo.cEquipEffectList;
    }

    public void SetOwnerStet(Stet ownerStet)
    {
        ownerStet_ = ownerStet;
        EquipEffect.Apply(equipEffectList_, ownerStet_, 1f);
    }

    /// <summary>
    /// Meant to follow SetOwnerStet, so this -1 pass cancels the earlier +1 pass on the same Stet.
    /// </summary>
    public void RestoreOwnerStet()
    {
        EquipEffect.Apply(equipEffectList_, ownerStet_, -1f);
        ownerStet_ = null;
    }
}
