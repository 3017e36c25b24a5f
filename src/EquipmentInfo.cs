/*
 * Inspector data for one equipment item; the effect list is filled only by serialization and
 * exposed read-only through cEquipEffectList.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EquipmentInfo
{
    public string keyword;
    public Item.UsableClass usableClass;
    public Sprite profileSprite;
    public GameObject prefab;
    [SerializeField]
    private List<EquipEffect> equipEffectList = null;

    public List<EquipEffect> cEquipEffectList { get { return equipEffectList; } }
}
