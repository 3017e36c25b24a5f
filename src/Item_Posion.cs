/*
 * Builds a potion item from a PosionInfo and defines the effect type each potion effect carries,
 * with a constructor that copies that type from an existing effect when one is given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Posion : Item
{
    private List<PosionEffect> posionEffectList;
    public Posion(PosionInfo posionInfo)
    {
        this.itemType = Item.ItemType.Posion;

        this.usableClass = posionInfo.usableClass;
        this.keyword = posionInfo.keyword;
        this.profileSprite = posionInfo.profileSprite;
        // The list reference is shared with posionInfo, so later changes to that list show up in
        // this potion.
        this.posionEffectList = posionInfo.cPosionEffectList;
    }

    public List<PosionEffect> cPosionEffectList { get { return posionEffectList; } }
}

[System.Serializable]
public class PosionEffect : Effect
{
    public enum EffectType { RecoverHP, Damage, FastCool, SlowCool, FastMove, SlowMove, Avoid }

    public EffectType effectType;

    public PosionEffect(PosionEffect origin = null) : base(origin)
    {
        if (origin != null)
        {
            effectType = origin.effectType;
        }
    }
}
