using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    // The play field as a stage lays it out: the PlayManager prefab, then characters placed in lanes.
    static void Field()
    {
        Object.Instantiate(Resources.Load<PlayManager>("Prefab/Play/PlayManager"));
    }

    static T Spawn<T>(string prefab, int line) where T : GameCharacter
    {
        T character = Object.Instantiate(Resources.Load<T>("Prefab/Character/" + prefab));
        character.cLineIndex = line;
        character.gameObject.SetActive(true);
        character.Initialize();
        character.StartMovement();
        return character;
    }

    static float MaxHP(GameCharacter character)
    {
        return character.cModel.cStet.GetValue(Stet.StetType.MaxHP);
    }

    [Fact]
    public void HeroWaitsForColleaguesFightsAndDies()
    {
        World.Start();
        Field();
        GameHero warrior = Spawn<GameHero>("Hero/Warrior", 0);
        GameHero wizard = Spawn<GameHero>("Hero/Wizard", 1);
        Assert.Equal(new Vector3(0f, 0f, 3f), wizard.transform.position);

        EngineHost.Run(5f);
        Assert.Equal(GameCharacter.State.Idle, warrior.cState);
        Assert.InRange(warrior.transform.position.x, 6f, 6.1f);

        GameMonster slime = Spawn<GameMonster>("Monster/Slime", 0);
        Assert.True(EngineHost.RunUntil(() => warrior.cState == GameCharacter.State.Attack));
        Assert.Same(slime, warrior.cTarget);
        Assert.True(EngineHost.RunUntil(() => slime.cHpGauge.cCurHP == 0f, 20f));
        Assert.True(warrior.cHpGauge.cCurHP < warrior.cHpGauge.cMaxHP);

        warrior.cHpGauge.Damage(warrior.cHpGauge.cCurHP - 50f);
        EngineHost.Frame();
        Assert.True(TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.RecoverHP));

        warrior.cHpGauge.Damage(1000f);
        EngineHost.Frame();
        Assert.True(warrior.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Die"));
        Assert.Equal(FaceSlot.FaceType.Hit, warrior.GetComponentInChildren<FaceSlot>().cFace);
        Assert.Equal(1, PlayManager.SP.GetLiveHeroCount());
        float x = wizard.transform.position.x;
        EngineHost.Run(1.1f);
        Assert.True(warrior == null);
        // Alone now, the wizard walks on.
        Assert.True(x + 1f < wizard.transform.position.x);
    }

    [Fact]
    public void HeroTakesADroppedWeaponAndGivenItems()
    {
        World.Start();
        Field();
        GameHero warrior = Spawn<GameHero>("Hero/Warrior", 0);
        Stet stet = warrior.cModel.cStet;
        Assert.Equal(17f, stet.GetValue(Stet.StetType.Str));
        Assert.Equal(300f, warrior.cHpGauge.cMaxHP);

        // The slime carries a bow and a potion: only the bow drops, launched upward beside it.
        GameMonster slime = Spawn<GameMonster>("Monster/Slime", 0);
        slime.cHpGauge.Damage(1000f);
        EngineHost.Frame();
        DropItem drop = Assert.Single(Object.FindObjectsOfType<DropItem>());
        Assert.Equal("bow", drop.cItem.cKeyword);
        Assert.Equal(25f, drop.transform.position.x);
        EngineHost.Run(0.3f);
        Assert.True(0f < drop.transform.position.y);
        EngineHost.Run(1f);
        Assert.Equal(0f, drop.transform.position.y);

        drop.TouchItem();
        Assert.Same(drop.cItem, warrior.acquiredItem);
        Assert.Equal(14f, stet.GetValue(Stet.StetType.Str));
        Assert.Equal(11f, stet.GetValue(Stet.StetType.Dex));
        Assert.Equal("bow", DataBank.GetHeroData(Hero.ClassType.Warrior).cWeapon);
        Assert.Equal("Bow(Clone)", warrior.transform.Find("Body").GetComponent<WeaponSlot>().GetWeapon().name);

        warrior.AcquireItem(new Armor(SkinManager.SP.GetArmorSkin("plate").equipmentInfo));
        EngineHost.Frame();
        Assert.Null(warrior.transform.Find("Body"));
        Assert.Equal("Bow(Clone)", warrior.transform.Find("Plate(Clone)").GetComponent<WeaponSlot>().GetWeapon().name);
        Assert.Equal(300f, stet.GetValue(Stet.StetType.MaxHP));
        warrior.cHpGauge.Damage(100f);
        warrior.RecoverHpForLevelUp();
        Assert.Equal(300f, warrior.cHpGauge.cCurHP);

        warrior.AcquireItem(new Skill(SkinManager.SP.GetSkillSkin("fireball").skillInfo));
        Assert.Equal("fireball", warrior.cSkill.cKeyword);
        Assert.Equal("fireball", DataBank.GetHeroData(Hero.ClassType.Warrior).cSkill);
    }

    [Fact]
    public void MonstersTravelToHeroesAndATriggeredBossChangesLane()
    {
        World.Start();
        Field();
        Assert.False(Object.Instantiate(Resources.Load<GameMonster>("Prefab/Character/Monster/Slime")).gameObject.activeSelf);
        Spawn<GameHero>("Hero/Warrior", 0);
        Spawn<GameHero>("Hero/Wizard", 1);

        // No hero in its lane: it runs off to the right and comes back in the first lane with a hero.
        GameMonster lost = Spawn<GameMonster>("Monster/Slime", 2);
        Assert.True(EngineHost.RunUntil(() => lost.cState == GameCharacter.State.Travel));
        Assert.False(lost.cTargetable);
        Assert.True(EngineHost.RunUntil(() => lost.cLineIndex != 2));
        Assert.Equal(0, lost.cLineIndex);
        Assert.Equal(new Vector3(20f, 0f, 0f), lost.transform.position);
        EngineHost.Frame();
        Assert.True(lost.cTargetable);

        GameMonster ogre = Spawn<GameMonster>("Monster/Ogre", 1);
        EngineHost.Run(1f);
        ogre.cHpGauge.Damage(ogre.cHpGauge.cMaxHP * 0.25f);
        EngineHost.Frame();
        Assert.True(TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Boss));
        Assert.Equal(GameCharacter.State.Travel, ogre.cState);
        Assert.True(EngineHost.RunUntil(() => ogre.cLineIndex == 0, 15f));
        EngineHost.Frame();
        Assert.True(ogre.cTargetable);
        // Regeneration stays off until it is back inside the lane.
        float hp = ogre.cHpGauge.cCurHP;
        EngineHost.Run(1f);
        Assert.Equal(hp, ogre.cHpGauge.cCurHP);
        Assert.True(EngineHost.RunUntil(() => hp < ogre.cHpGauge.cCurHP, 3f));
        Assert.True(ogre.transform.position.x <= 18f);
    }

    [Fact]
    public void GolemSkillSummonsAGolemThatLeavesOnTimeOrWithItsOwner()
    {
        World.Start();
        Field();
        GameHero druid = Spawn<GameHero>("Hero/Druid", 0);
        GameGolem golem = druid.cSkill.cGolem;
        Assert.Same(druid, golem.cOwner);
        Assert.False(golem.cVisible);

        GameMonster ogre = Spawn<GameMonster>("Monster/Ogre", 0);
        Assert.True(EngineHost.RunUntil(() => golem.cVisible));
        float summoned = GameTimer.cTime;
        Assert.Equal(0, golem.cLineIndex);
        Assert.Equal(80f, golem.cHpGauge.cMaxHP);
        Assert.NotNull(golem.GetComponentInChildren<Particle>());
        Assert.True(EngineHost.RunUntil(() => ogre.cTarget == golem));

        Assert.True(EngineHost.RunUntil(() => golem.cDestroyReserveed));
        Assert.InRange(GameTimer.cTime - summoned, 8f, 8.1f);
        Assert.True(EngineHost.RunUntil(() => druid.cSkill.cGolem != golem && druid.cSkill.cGolem.cVisible));

        GameGolem second = druid.cSkill.cGolem;
        druid.cHpGauge.Damage(1000f);
        EngineHost.Frame();
        Assert.True(second.cDestroyReserveed);
        EngineHost.Run(1.1f);
        Assert.True(golem == null && second == null);
    }

    [Fact]
    public void ChimeraWearsAHeroBodyAndTurnsBackToChangeLane()
    {
        World.Start();
        Field();
        GameHero warrior = Spawn<GameHero>("Hero/Warrior", 0);
        Spawn<GameHero>("Hero/Wizard", 1);
        GameChimera chimera = Spawn<GameChimera>("Monster/Chimera", 0);
        Transform own = chimera.transform.Find("C");
        Assert.Equal(140f, MaxHP(chimera));

        EngineHost.Run(1.9f);
        Assert.Equal(Vector3.one, own.localScale);
        EngineHost.Run(0.3f);
        Assert.NotEqual(Vector3.one, own.localScale);
        Assert.Equal(EnumClass.EffectSound.transform, Singleton<SoundManager>.instance.LastSound);
        Assert.NotNull(chimera.GetComponentInChildren<Particle>());
        // A hero's stats; stage 1 leaves the thief (the fast one) out of the roll.
        Assert.Contains(MaxHP(chimera), new[] { 150f, 120f, 130f });
        Assert.Equal(2f, chimera.cModel.cMoveSpeed);
        Assert.Equal(1f, chimera.GetComponentInChildren<ItemGauge>(true).cFillValue);

        warrior.cHpGauge.Damage(1000f);
        Assert.True(EngineHost.RunUntil(() => chimera.cState == GameCharacter.State.Travel));
        Assert.Equal(Vector3.one, own.localScale);
        Assert.Equal(140f, MaxHP(chimera));
    }

    [Fact]
    public void DevilRollsAMonsterOnlySkillAtStartAndAfterEachUse()
    {
        World.Start();
        Field();
        Spawn<GameHero>("Hero/Archer", 0);
        GameMonster devil = Spawn<GameMonster>("Monster/Devil", 0);
        EngineHost.Frame();
        Skill first = devil.cSkill;
        Assert.Contains(first.cKeyword, new[] { "fireball", "drain" });
        Assert.Equal(10f, first.cCoolTime);
        Assert.Equal(Item.UsableClass.Monster, first.cUsableClass);

        Assert.True(EngineHost.RunUntil(() => devil.cSkill != first, 15f));
        Assert.Equal(10f, devil.cSkill.cCoolTime);
        Assert.Equal(Item.UsableClass.Monster, devil.cSkill.cUsableClass);

        // A monster-only item never drops.
        devil.cHpGauge.Damage(1000f);
        EngineHost.Frame();
        Assert.Empty(Object.FindObjectsOfType<DropItem>());
    }

    [Fact]
    public void PotionCarriesItsSkinsEffectsInComponentOrder()
    {
        World.Start();
        PosionSkin skin = Resources.Load<PosionSkin>("Prefab/Item/Potion");
        skin.InitializeEffectList();
        skin.InitializeEffectList();

        Posion potion = new Posion(skin.posionInfo);
        Assert.Equal(Item.ItemType.Posion, potion.cItemType);
        Assert.Equal(new[] { PosionEffect.EffectType.RecoverHP, PosionEffect.EffectType.FastMove }, potion.cPosionEffectList.Select(e => e.effectType));
        Assert.Same(skin.GetComponents<PosionEffectSkin>()[1].posionEffect, potion.cPosionEffectList[1]);
        PosionEffect copy = new PosionEffect(potion.cPosionEffectList[1]);
        Assert.Equal((PosionEffect.EffectType.FastMove, 1f, 5f), (copy.effectType, copy.value, copy.seconds));
    }

    [Fact]
    public void CharacterMaterialFadesBodyAndShadow()
    {
        World.Start();
        Field();
        GameHero warrior = Spawn<GameHero>("Hero/Warrior", 0);
        CharacterMaterial fader = warrior.GetComponent<CharacterMaterial>();
        Material body = warrior.transform.Find("Body").GetComponent<Renderer>().materials[0];
        Material shadow = warrior.transform.Find("Shadow").GetComponent<Renderer>().materials[0];

        EngineHost.Frame();
        Assert.Equal(0f, body.GetColor("_Color").a);
        EngineHost.Run(0.5f);
        Assert.InRange(body.GetColor("_Color").a, 0.1f, 0.6f);
        EngineHost.Run(0.6f);
        Assert.Equal(1f, body.GetColor("_Color").a);
        Assert.Equal(108f / 500f, shadow.GetColor("_TintColor").a, 4);

        fader.StartFadeOut();
        EngineHost.Run(1.1f);
        Assert.Equal(0f, body.GetColor("_Color").a);

        fader.SetAlpha(0.5f);
        Assert.Equal(0.5f, body.GetColor("_Color").a);
        Assert.Equal(0.108f, shadow.GetColor("_TintColor").a, 4);
    }
}
