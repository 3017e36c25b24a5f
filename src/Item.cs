using UnityEngine;

/// <summary>
/// Something a character carries and a monster may drop: a skill, a weapon, an armor or a potion.
/// </summary>
public abstract class Item
{
    public enum ItemType { Skill, Weapon, Armor, Posion }
    public enum UsableClass { Warrior, Wizard, Druid, Archer, Thief, Monster }

    protected ItemType itemType;
    protected UsableClass usableClass;
    protected string keyword;
    protected Sprite profileSprite;

    public ItemType cItemType { get { return itemType; } }
    public UsableClass cUsableClass { get { return usableClass; } set { usableClass = value; } }
    public string cKeyword { get { return keyword; } }
}
