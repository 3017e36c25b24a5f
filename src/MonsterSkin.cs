using UnityEngine;

/// <summary>
/// A monster's info and the items it carries into battle (and may drop).
/// </summary>
public class MonsterSkin : MonoBehaviour
{
    public MonsterInfo monsterInfo;
    public SkillSkin skill;
    public EquipmentSkin weapon;
    public EquipmentSkin armor;
    public PosionSkin posion;
}
