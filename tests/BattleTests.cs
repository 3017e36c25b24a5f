/*
 * Drives battles: each test starts World, lays out the field from the PlayManager prefab and
 * spawns characters from Resources prefabs into lanes. It then advances EngineHost time and checks
 * states, targets, positions, HP, drops, tutorials and material fades. Spawn sets the lane before
 * the character is activated and initialised, and only then starts it moving, since prefab
 * instances start inactive. Helpers read max HP from the stats rather than the gauge, and they
 * expect exactly one tutorial popup under the UI manager.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    // The play field as a stage lays it out: the PlayManager prefab, then characters placed in lanes.
    static void Field()
    {
        // The field supplies the lanes' start points, which later tests move and read through
        // PlayManager.SP.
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
        // Reads the stat, which follows a chimera's body: 140 as itself and a hero's value in
        // another.
        return character.cModel.cStet.GetValue(Stet.StetType.MaxHP);
    }

    static PopupTutorial Tutorial()
    {
        // Assert.Single fails on none or several, so calling it after a second trigger proves no
        // extra tutorial opened.
        return Assert.Single(UIManager.instance.GetComponentsInChildren<PopupTutorial>());
    }

    [Fact]
    public void HeroWaitsForColleaguesFightsAndDies()
    {
        World.Start();
        Field();
        GameHero warrior = Spawn<GameHero>("Hero/Warrior", 0);
        GameHero wizard = Spawn<GameHero>("Hero/Wizard", 1);
        Assert.Equal(new Vector3(0f, 0f, 3f), wizard.transform.position);

        // After 5 s the warrior has stopped near x 6 and idles.
        EngineHost.Run(5f);
        Assert.Equal(GameCharacter.State.Idle, warrior.cState);
        Assert.InRange(warrior.transform.position.x, 6f, 6.1f);
        // It walks on only below 90% of the distance.
        warrior.transform.position = new Vector3(5.5f, 0f, 0f);
        // 5.5 stays idle and 5.3 walks, so the 90% mark falls between them.
        EngineHost.Run(0.1f);
        Assert.Equal(GameCharacter.State.Idle, warrior.cState);
        warrior.transform.position = new Vector3(5.3f, 0f, 0f);
        EngineHost.Run(0.1f);
        Assert.Equal(GameCharacter.State.Walk, warrior.cState);

        GameMonster slime = Spawn<GameMonster>("Monster/Slime", 0);
        // The slime in the same lane becomes the warrior's target.
        Assert.True(EngineHost.RunUntil(() => warrior.cState == GameCharacter.State.Attack));
        Assert.Same(slime, warrior.cTarget);
        // A monster still past its lane's start point is not attacked: the waiting hero idles.
        Transform start = PlayManager.SP.monsterStartPositionList[0];
        start.position = Vector3.zero;
        EngineHost.Frame();
        Assert.Equal(GameCharacter.State.Idle, warrior.cState);
        // Start points sit at x 20; restoring this one lets the fight resume.
        start.position = new Vector3(20f, 0f, 0f);
        // The slime gets up to 20 s to die, and the warrior takes damage meanwhile.
        Assert.True(EngineHost.RunUntil(() => slime.cHpGauge.cCurHP == 0f, 20f));
        Assert.True(warrior.cHpGauge.cCurHP < warrior.cHpGauge.cMaxHP);

        // Below 30% HP the RecoverHP tutorial shows, once: not again for the wizard. Closing it counts its achievement.
        warrior.cHpGauge.Damage(warrior.cHpGauge.cCurHP - 50f);
        wizard.cHpGauge.Damage(wizard.cHpGauge.cCurHP - 10f);
        EngineHost.Run(0.2f);
        PopupTutorial tutorial = Tutorial();
        Assert.Equal(0, tutorial.cStep);
        // The tutorial's pointer sits 0.5 above the warrior's gauge, showing it was opened for the
        // warrior, not the wizard.
        Assert.Equal(warrior.cHpGauge.transform.position + new Vector3(0f, 0.5f, 0f), tutorial.GetComponentInChildren<UnityEngine.UI.Image>().transform.position);
        tutorial.TouchButton();
        Assert.Equal(1, AchievementManger.Manager.AchievementSaveDataContainer["tutorialRecoverHP"].totalCount_);

        // A lethal hit switches the animation to Die and the face to Hit within one frame, leaving
        // one live hero. The body is destroyed by 1.1 s, which the Unity null comparison on
        // warrior shows.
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
    public void HeroTakesTheItemsMonstersDrop()
    {
        World.Start();
        Field();
        GameHero warrior = Spawn<GameHero>("Hero/Warrior", 0);
        Stet stet = warrior.cModel.cStet;
        // A bare warrior has Str 17 and 300 max HP; the bow later brings Str to 14 and Dex to 11.
        Assert.Equal(17f, stet.GetValue(Stet.StetType.Str));
        Assert.Equal(300f, warrior.cHpGauge.cMaxHP);

        // It takes on the lane's left-end monster: the slime, faster than the ogre spawned first.
        GameMonster ogre = Spawn<GameMonster>("Monster/Ogre", 0);
        GameMonster slime = Spawn<GameMonster>("Monster/Slime", 0);
        Assert.True(EngineHost.RunUntil(() => warrior.cState == GameCharacter.State.Attack));
        Assert.Same(slime, warrior.cTarget);

        // The slime carries a bow and a potion: only the bow drops, launched upward beside it.
        slime.cHpGauge.Damage(1000f);
        EngineHost.Frame();
        DropItem drop = Assert.Single(Object.FindObjectsOfType<DropItem>());
        Assert.Equal("bow", drop.cItem.cKeyword);
        // The drop starts 5 units right of the slime, rises within 0.3 s and lands back at y 0
        // within another second.
        Assert.Equal(slime.transform.position.x + 5f, drop.transform.position.x);
        EngineHost.Run(0.3f);
        Assert.True(0f < drop.transform.position.y);
        EngineHost.Run(1f);
        Assert.Equal(0f, drop.transform.position.y);

        drop.TouchItem();
        // Taking it equips the hero, is written into the warrior's hero data and puts a Bow clone
        // in the Body's weapon slot.
        Assert.Same(drop.cItem, warrior.acquiredItem);
        Assert.Equal(14f, stet.GetValue(Stet.StetType.Str));
        Assert.Equal(11f, stet.GetValue(Stet.StetType.Dex));
        Assert.Equal("bow", DataBank.GetHeroData(Hero.ClassType.Warrior).cWeapon);
        Assert.Equal("Bow(Clone)", warrior.transform.Find("Body").GetComponent<WeaponSlot>().GetWeapon().name);

        // The ogre drops its armor; a chimera not yet changed, its skill before its potion.
        ogre.cHpGauge.Damage(1e4f);
        Spawn<GameChimera>("Monster/Chimera", 0).cHpGauge.Damage(1e4f);
        EngineHost.Frame();
        DropItem[] drops = Object.FindObjectsOfType<DropItem>();
        Assert.Equal(new[] { "plate", "drain" }, drops.Select(d => d.cItem.cKeyword));
        drops[0].TouchItem();
        drops[1].TouchItem();
        EngineHost.Frame();
        // The plate replaces the Body child with a Plate clone whose slot carries the bow over.
        // Max HP stays 300, and the drain skill is saved to the hero data too.
        Assert.Null(warrior.transform.Find("Body"));
        Assert.Equal("Bow(Clone)", warrior.transform.Find("Plate(Clone)").GetComponent<WeaponSlot>().GetWeapon().name);
        Assert.Equal(300f, stet.GetValue(Stet.StetType.MaxHP));
        Assert.Equal("drain", warrior.cSkill.cKeyword);
        Assert.Equal("drain", DataBank.GetHeroData(Hero.ClassType.Warrior).cSkill);
        warrior.cHpGauge.Damage(100f);
        // After 100 damage, the level-up recovery brings HP back to the full 300.
        warrior.RecoverHpForLevelUp();
        Assert.Equal(300f, warrior.cHpGauge.cCurHP);
    }

    [Fact]
    public void MonstersTravelToHeroesAndATriggeredBossChangesLane()
    {
        World.Start();
        Field();
        // A fresh prefab instance is inactive, which is why Spawn activates it.
        Assert.False(Object.Instantiate(Resources.Load<GameMonster>("Prefab/Character/Monster/Slime")).gameObject.activeSelf);
        Spawn<GameHero>("Hero/Warrior", 0);
        Spawn<GameHero>("Hero/Wizard", 1);

        // No hero in its lane: it runs off to the right and comes back in the first lane with a hero.
        GameMonster lost = Spawn<GameMonster>("Monster/Slime", 2);
        // Lane 2 has no hero, so the slime travels untargetable, reappears in lane 0 at x 20 and
        // is targetable again a frame later.
        Assert.True(EngineHost.RunUntil(() => lost.cState == GameCharacter.State.Travel));
        Assert.False(lost.cTargetable);
        Assert.True(EngineHost.RunUntil(() => lost.cLineIndex != 2));
        Assert.Equal(0, lost.cLineIndex);
        Assert.Equal(new Vector3(20f, 0f, 0f), lost.transform.position);
        EngineHost.Frame();
        Assert.True(lost.cTargetable);

        GameMonster ogre = Spawn<GameMonster>("Monster/Ogre", 1);
        EngineHost.Run(1f);
        // A quarter of its HP triggers the boss: the Boss tutorial opens at step 1 and the ogre
        // travels, reaching lane 0 within 15 s.
        ogre.cHpGauge.Damage(ogre.cHpGauge.cMaxHP * 0.25f);
        EngineHost.Frame();
        Assert.True(TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Boss));
        Assert.Equal(1, Tutorial().cStep);
        Assert.Equal(GameCharacter.State.Travel, ogre.cState);
        Assert.True(EngineHost.RunUntil(() => ogre.cLineIndex == 0, 15f));
        EngineHost.Frame();
        Assert.True(ogre.cTargetable);
        // Regeneration stays off until it is back inside the lane.
        float hp = ogre.cHpGauge.cCurHP;
        // HP holds for a second, then rises within 3 s, by which point the ogre is at x 18 or
        // less.
        EngineHost.Run(1f);
        Assert.Equal(hp, ogre.cHpGauge.cCurHP);
        Assert.True(EngineHost.RunUntil(() => hp < ogre.cHpGauge.cCurHP, 3f));
        Assert.True(ogre.transform.position.x <= 18f);

        // The next trigger moves it on again, with no tutorial this time.
        ogre.cHpGauge.Damage(ogre.cHpGauge.cMaxHP * 0.2f);
        EngineHost.Frame();
        Assert.Equal(GameCharacter.State.Travel, ogre.cState);
        // Single still passes, so no second tutorial opened.
        Tutorial();
    }

    [Fact]
    public void GolemSkillSummonsAGolemThatLeavesOnTimeOrWithItsOwner()
    {
        World.Start();
        Field();
        GameHero druid = Spawn<GameHero>("Hero/Druid", 0);
        // The druid's skill holds its golem from spawn, hidden at alpha 0.
        GameGolem golem = druid.cSkill.cGolem;
        Assert.Same(druid, golem.cOwner);
        Assert.False(golem.cVisible);
        Assert.Equal(0f, golem.GetComponent<CharacterMaterial>().GetAlpha());

        GameMonster ogre = Spawn<GameMonster>("Monster/Ogre", 0);
        // The golem appears once the ogre comes and fades in within 2 s. It stands in lane 0 with
        // 80 max HP and draws the ogre's attack.
        Assert.True(EngineHost.RunUntil(() => golem.cVisible));
        float summoned = GameTimer.cTime;
        Material body = golem.GetComponentInChildren<Renderer>().materials[0];
        Assert.True(EngineHost.RunUntil(() => body.GetColor("_Color").a == 1f, 2f));
        Assert.Equal(0, golem.cLineIndex);
        Assert.Equal(80f, golem.cHpGauge.cMaxHP);
        Assert.NotNull(golem.GetComponentInChildren<Particle>());
        Assert.True(EngineHost.RunUntil(() => ogre.cTarget == golem));

        Assert.True(EngineHost.RunUntil(() => golem.cDestroyReserveed));
        // Destruction is reserved 8 to 8.1 s after summoning, then a new golem appears.
        Assert.InRange(GameTimer.cTime - summoned, 8f, 8.1f);
        Assert.True(EngineHost.RunUntil(() => druid.cSkill.cGolem != golem && druid.cSkill.cGolem.cVisible));

        GameGolem second = druid.cSkill.cGolem;
        // The owner's death reserves its current golem too; after 1.1 s both are destroyed.
        druid.cHpGauge.Damage(1000f);
        EngineHost.Frame();
        Assert.True(second.cDestroyReserveed);
        EngineHost.Run(1.1f);
        Assert.True(golem == null && second == null);
    }

    [Fact]
    public void ChimeraWearsHeroBodiesAndTurnsBackToChangeLaneOrDie()
    {
        World.Start();
        Field();
        GameChimera chimera = Spawn<GameChimera>("Monster/Chimera", 0);
        // Gives the name of the one child at full x scale; Single throws if none or several are.
        System.Func<char> body = () => "CWZDAT".Single(c => chimera.transform.Find(c.ToString()).localScale.x == 1f);
        // Starts travel and gives the chimera 0.6 s to pick a body.
        System.Action roll = () => { chimera.StartTravel(0); EngineHost.Run(0.6f); };
        Assert.Equal(140f, MaxHP(chimera));

        // It keeps its own body at 1.9 s and has changed by 2.2 s, with the transform sound on the
        // SoundManager's Nomal source and a particle.
        EngineHost.Run(1.9f);
        Assert.Equal('C', body());
        EngineHost.Run(0.3f);
        Assert.NotEqual('C', body());
        Assert.Equal("Sound/transform", Singleton<SoundManager>.instance.transform.Find("Nomal").GetComponent<AudioSource>().clip.name);
        Assert.NotNull(chimera.GetComponentInChildren<Particle>());
        // A hero's stats, keeping the skill gauge's fill: 2 s of the chimera's own skill (5 s).
        Assert.Contains(MaxHP(chimera), new[] { 150f, 120f, 130f });
        // The upper bound allows for frame steps past 2 s.
        Assert.InRange(chimera.GetComponentInChildren<ItemGauge>(true).cFillValue, 0.4f, 0.5f);

        // Stage 1 leaves the thief out of the roll; once it is usable, it can be rolled.
        string bodies = "";
        // Twenty rolls give exactly ADWZ between them, with no T and no return to C.
        for (int i = 0; i < 20; i++)
        {
            roll();
            bodies += body();
        }
        Assert.Equal("ADWZ", string.Concat(bodies.Distinct().OrderBy(c => c)));
        // Once the thief is usable, rolls continue until T, whose body moves at 2.5, then until D.
        StageInfoSender.SP.GetStageInfoBundle().thiefInfo.usable = true;
        for (int i = 0; i < 20 && body() != 'T'; i++) roll();
        Assert.Equal(2.5f, chimera.cModel.cMoveSpeed);
        for (int i = 0; i < 20 && body() != 'D'; i++) roll();

        // As a druid it summons a golem, which the warrior takes on in its place.
        GameHero warrior = Spawn<GameHero>("Hero/Warrior", 0);
        GameHero wizard = Spawn<GameHero>("Hero/Wizard", 1);
        GameGolem golem = chimera.cSkill.cGolem;
        // The golem from the druid body is targeted by the warrior.
        Assert.True(EngineHost.RunUntil(() => golem.cVisible && warrior.cTarget == golem));

        // The golem leaves with no target left; the chimera turns back to change lane.
        warrior.cHpGauge.Damage(1000f);
        // With the warrior dead, the golem is reserved within 0.2 s. The chimera, back in its own
        // body with 140 max HP, travels to change lane.
        Assert.True(EngineHost.RunUntil(() => golem.cDestroyReserveed, 0.2f));
        Assert.True(EngineHost.RunUntil(() => chimera.cState == GameCharacter.State.Travel));
        Assert.Equal('C', body());
        Assert.Equal(140f, MaxHP(chimera));

        // Dying in a hero body it turns back and drops its potion (the thief has no skill).
        wizard.cHpGauge.Damage(1000f);
        EngineHost.Frame();
        for (int i = 0; i < 20 && body() != 'T'; i++) roll();
        // Killed in the T body, it returns to C with 140 max HP before its potion drops.
        chimera.cHpGauge.Damage(1e4f);
        EngineHost.Frame();
        Assert.Equal('C', body());
        Assert.Equal(140f, MaxHP(chimera));
        // The potion carries its skin's effects in component order.
        Posion potion = (Posion)Assert.Single(Object.FindObjectsOfType<DropItem>()).cItem;
        Assert.Equal(new[] { PosionEffect.EffectType.RecoverHP, PosionEffect.EffectType.FastMove }, potion.cPosionEffectList.Select(e => e.effectType));
    }

    [Fact]
    public void DevilRollsAMonsterOnlySkillAtStartAndAfterEachUse()
    {
        World.Start();
        Field();
        Spawn<GameHero>("Hero/Archer", 0);
        GameMonster devil = Spawn<GameMonster>("Monster/Devil", 0);
        // A frame after spawning, the devil has rolled fireball or drain with cool time 10, usable
        // by monsters only. Within 15 s a use rolls another skill with the same values.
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
    public void CharacterMaterialFadesBodyAndShadow()
    {
        World.Start();
        Field();
        GameHero warrior = Spawn<GameHero>("Hero/Warrior", 0);
        CharacterMaterial fader = warrior.GetComponent<CharacterMaterial>();
        // materials makes the renderer's own copies on first read and then returns them, so these
        // references see every later fade.
        Material body = warrior.transform.Find("Body").GetComponent<Renderer>().materials[0];
        Material shadow = warrior.transform.Find("Shadow").GetComponent<Renderer>().materials[0];

        // Alpha starts at 0, is part-way at 0.5 s and full by 1.1 s; the shadow tint at full is
        // 108/500, 0.216.
        EngineHost.Frame();
        Assert.Equal(0f, body.GetColor("_Color").a);
        EngineHost.Run(0.5f);
        Assert.InRange(body.GetColor("_Color").a, 0.1f, 0.6f);
        EngineHost.Run(0.6f);
        Assert.Equal(1f, body.GetColor("_Color").a);
        Assert.Equal(108f / 500f, shadow.GetColor("_TintColor").a, 4);

        // Fading out reaches 0 within 1.1 s.
        fader.StartFadeOut();
        EngineHost.Run(1.1f);
        Assert.Equal(0f, body.GetColor("_Color").a);

        // SetAlpha scales the shadow too: 0.5 gives 0.108, half of 0.216.
        fader.SetAlpha(0.5f);
        Assert.Equal(0.5f, body.GetColor("_Color").a);
        Assert.Equal(0.108f, shadow.GetColor("_TintColor").a, 4);
    }
}
