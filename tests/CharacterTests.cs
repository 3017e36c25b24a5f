/*
 * Checks how CharacterManager builds character info sets out of skins, hero data and the keyword
 * table, and how it keeps the seen flags for heroes, monsters, weapons, armor and skills. Each
 * test starts the world first, then reads info sets by index or sets and clears flags. It also
 * checks the side effects on GameManager's new icons and AchievementManger's counters.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests
{
    [Fact]
    public void InfoSetsComeFromSkinsHeroDataAndKeywords()
    {
        World.Start();

        // Index 0 is the warrior. Each effect line ends with Environment.NewLine, even when the
        // item has only one effect.
        CharacterInfoSet warrior = CharacterManager.GetHeroInfoSet(0);
        Assert.Equal("Warrior", warrior.charName);
        Assert.Equal("Guards the front.", warrior.charStory);
        Assert.Equal("Melee physical, Front", warrior.charType);
        Assert.Equal(3, warrior.level);
        // The four stats are compared as one array in the order stetVit, stetStr, stetDex,
        // stetInt, so a single assertion covers them all.
        Assert.Equal(new[] { 15, 12, 6, 3 }, new[] { warrior.stetVit, warrior.stetStr, warrior.stetDex, warrior.stetInt });
        Assert.Equal("Sword", warrior.weaponName);
        Assert.Equal("Str +5" + Environment.NewLine, warrior.weaponEffect);
        Assert.Equal("sword", warrior.weaponSprite.name);
        // Assert.Same requires the prefab to be the very object SkinManager hands out for the
        // sword skin.
        Assert.Same(SkinManager.SP.GetWeaponSkin("sword").gameObject, warrior.weaponPrefab);
        Assert.Equal("Plate Armor", warrior.armorName);
        Assert.Equal("MaxHP +50" + Environment.NewLine, warrior.armorEffect);
        // A hero without a skill leaves skillName null, not empty.
        Assert.Null(warrior.skillName);
        // ToString is expected to list each field as a 'name : value' pair.
        Assert.Contains("charName : Warrior", warrior.ToString());

        CharacterInfoSet druid = CharacterManager.GetHeroInfoSet(2);
        Assert.Equal("Summon Golem", druid.skillName);
        Assert.Equal("Golem with 0.5x stats for 8 s.", druid.skillEffect);
        Assert.Equal("golem", druid.skillSprite.name);
        // For hero 1 the first token is replaced by a shorter value, and the second token of the
        // same kind must still be replaced correctly, giving 20+10.
        Assert.Equal("Ranged magic, Back", CharacterManager.GetHeroInfoSet(1).charType);
        // Two tokens of one kind, the first replaced by a shorter value.
        Assert.Equal("Deals 20+10 damage.", CharacterManager.GetHeroInfoSet(1).skillEffect);

        // The thief has no hero data: only its texts.
        CharacterInfoSet thief = CharacterManager.GetHeroInfoSet(4);
        Assert.Equal("Thief", thief.charName);
        Assert.Equal("Melee physical, Middle", thief.charType);
        // Without hero data, level keeps its default of 0 and the equipment fields stay null.
        // Index 5 is past the heroes and gives null rather than an exception.
        Assert.Equal(0, thief.level);
        Assert.Null(thief.weaponName);
        Assert.Null(CharacterManager.GetHeroInfoSet(5));

        // Monsters are at the level of the stages played (two).
        CharacterInfoSet ogre = CharacterManager.GetMonsterInfoSet(1);
        Assert.Equal("Ogre", ogre.charName);
        Assert.Equal(2, ogre.level);
        Assert.Equal(new[] { 20, 16, 2, 2 }, new[] { ogre.stetVit, ogre.stetStr, ogre.stetDex, ogre.stetInt });
        // Index 4 is past the monster list, so the result is null.
        Assert.Null(CharacterManager.GetMonsterInfoSet(4));

    }

    [Fact]
    public void SeenFlagsPersistAndAnnounceTheFirstSight()
    {
        World.Start();
        GameManager game = Singleton<GameManager>.instance;

        // A first sight sets the flag and turns on the new icon whose key is "hero" plus the
        // index, here hero1.
        CharacterManager.SetHeroAppearance(1);
        Assert.True(CharacterManager.IsHeroAppearance(1));
        Assert.Equal(GameManager.EnumNewIcon.newIconOn, game.GetNewIcon("hero1"));
        // The lobby turns the icon off once shown; a second sight neither turns it on nor counts.
        game.SetNewHero(1, GameManager.EnumHeroNewIconType.hero, GameManager.EnumNewIcon.newIconOff);
        CharacterManager.SetHeroAppearance(1);
        Assert.Equal(GameManager.EnumNewIcon.newIconOff, game.GetNewIcon("hero1"));
        // The wizardAppear counter stays at 1 after two sightings of hero 1, so only the first
        // sight counts.
        Assert.Equal(1, Singleton<AchievementManger>.instance.AchievementSaveDataContainer["wizardAppear"].totalCount_);

        CharacterManager.SetHeroAppearance(0);
        Assert.Equal(GameManager.EnumNewIcon.newIconOn, game.GetNewIcon("hero0"));
        // Flags are kept per index: seeing heroes 0 and 1 leaves hero 2 unseen.
        Assert.False(CharacterManager.IsHeroAppearance(2));

        CharacterManager.SetMonsterAppearance(3);
        Assert.True(CharacterManager.IsMonsterAppearance(3));
        Assert.Equal(GameManager.EnumNewIcon.newIconOn, game.GetNewIcon("monster3"));
        // The icon is turned off by hand, as for heroes, to show that a repeat sight does not turn
        // it back on.
        game.SetNewMonster(3, GameManager.EnumNewIcon.newIconOff);
        CharacterManager.SetMonsterAppearance(3);
        Assert.Equal(GameManager.EnumNewIcon.newIconOff, game.GetNewIcon("monster3"));
        // Weapon, armor and skill flags are only set and read here; no icon is checked for them.
        CharacterManager.SetWeaponAppearance(1);
        CharacterManager.SetArmorAppearance(2);
        CharacterManager.SetSkillAppearance(3);
        Assert.True(CharacterManager.IsWeaponAppearance(1) && CharacterManager.IsArmorAppearance(2) && CharacterManager.IsSkillAppearance(3));
        Assert.False(CharacterManager.IsWeaponAppearance(2));

        // One call clears every kind of flag at once.
        CharacterManager.InitCharacterAppearance();
        Assert.False(CharacterManager.IsHeroAppearance(1) || CharacterManager.IsMonsterAppearance(3) || CharacterManager.IsWeaponAppearance(1)
            || CharacterManager.IsArmorAppearance(2) || CharacterManager.IsSkillAppearance(3));
    }

    [Fact]
    public void LastStageMarksItsUsableHeroesAndMonstersSeen()
    {
        World.Start();

        // Heroes and monsters usable on the last stage are marked seen in one call.
        CharacterManager.PrepareCharacterForLastStage();

        // Stage 2: every hero but the archer; the slime and the devil.
        Assert.Equal(new[] { true, true, true, false, true }, new[] { 0, 1, 2, 3, 4 }.Select(CharacterManager.IsHeroAppearance));
        Assert.Equal(new[] { true, false, false, true }, new[] { 0, 1, 2, 3 }.Select(CharacterManager.IsMonsterAppearance));
        // Marking the thief here counts thiefAppear once, the same way an ordinary first sight
        // does.
        Assert.Equal(1, Singleton<AchievementManger>.instance.AchievementSaveDataContainer["thiefAppear"].totalCount_);
    }
}
