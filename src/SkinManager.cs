/*
 * Awake publishes this instance through the static SP and prepares every skill skin's effect list,
 * so SP and skill lookups are usable only after it runs. Heroes and monsters are fetched by list
 * index, with keyword lookups returning that index; skills, weapons and armor are found by keyword
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the skins of every hero, monster, skill and equipment. Hero indexes follow Hero.ClassType.
/// </summary>
public class SkinManager : MonoBehaviour
{
    public static SkinManager SP;

    [SerializeField]
    private List<HeroSkin> heroSkinList = null;
    [SerializeField]
    private List<MonsterSkin> monsterSkinList = null;
    [SerializeField]
    private List<SkillSkin> skillSkinList = null;
    [SerializeField]
    private List<EquipmentSkin> weaponSkinList = null;
    [SerializeField]
    private List<EquipmentSkin> armorSkinList = null;

    private void Awake()
    {
        SP = this;
        foreach (SkillSkin skillSkin in skillSkinList)
            skillSkin.InitializeEffectList();
    }

    public HeroSkin GetHeroSkin(int index)
    {
        // An out-of-range index, e.g. -1, gives null instead of throwing.
        return (index < 0 || heroSkinList.Count <= index) ? null : heroSkinList[index];
    }

    public MonsterSkin GetMonsterSkin(int index)
    {
        return (index < 0 || monsterSkinList.Count <= index) ? null : monsterSkinList[index];
    }

    public int GetHeroIndex(string keyword)
    {
        // An unknown keyword gives -1, which GetHeroSkin turns into null.
        return heroSkinList.FindIndex(s => s.heroInfo.keyword == keyword);
    }

    public int GetMonsterIndex(string keyword)
    {
        return monsterSkinList.FindIndex(s => s.monsterInfo.keyword == keyword);
    }

    public SkillSkin GetSkillSkin(string keyword)
    {
        // Null when no keyword matches; with duplicates the first in the list wins.
        return skillSkinList.Find(s => s.skillInfo.keyword == keyword);
    }

    public EquipmentSkin GetWeaponSkin(string keyword)
    {
        return weaponSkinList.Find(s => s.equipmentInfo.keyword == keyword);
    }

    public EquipmentSkin GetArmorSkin(string keyword)
    {
        return armorSkinList.Find(s => s.equipmentInfo.keyword == keyword);
    }
}
