public class Hero : Character
{
    public enum ClassType { Warrior, Wizard, Druid, Archer, Thief }

    private HeroData heroData_;

    public Hero(HeroInfo heroInfo, HeroData heroData)
    {
        egoType = EgoType.Hero;
        heroData_ = heroData;
        if (heroData != null) level = heroData.cLevelR;
        MakeCharacter(heroInfo);
    }

    /// <summary>
    /// The hero's data keeps what it carries, so it starts its next stage with it.
    /// </summary>
    public void SetItemForHeroData(Item item)
    {
        if (heroData_ == null) return;

        if (item.cItemType == Item.ItemType.Skill)
            heroData_.cSkill = item.cKeyword;
        else if (item.cItemType == Item.ItemType.Weapon)
            heroData_.cWeapon = item.cKeyword;
        else if (item.cItemType == Item.ItemType.Armor)
            heroData_.cArmor = item.cKeyword;
    }
}
