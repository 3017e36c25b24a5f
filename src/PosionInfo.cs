/*
 * Item data for a Posion; its effect list is private and not serialized by Unity, so code must set
 * it through cPosionEffectList.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PosionInfo
{
    public string keyword;
    public Item.UsableClass usableClass;
    public Sprite profileSprite;
    private List<PosionEffect> posionEffectList_;

    public List<PosionEffect> cPosionEffectList { get { return posionEffectList_; } set { posionEffectList_ = value; } }
}
