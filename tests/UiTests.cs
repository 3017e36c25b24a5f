/*
 * Tests for the smaller UI and data pieces: the keyword table, the JsonTest key dump, language
 * fonts and underlay materials, cut-scene lists and played flags, the cut-scene popup, setting
 * items and a few prefab components. Spawn instantiates a prefab from Resources and returns one of
 * its components. Scene finds which cut scene the top popup is playing by matching its animator's
 * layer-0 state against the names of EnumCutScene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using Xunit;
using static EnumClass;

public class UiTests
{
    static T Spawn<T>(string path)
    {
        // Instantiate is used, so each call gives a new copy of the prefab.
        return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path)).GetComponent<T>();
    }

    static string Scene()
    {
        Animator animator = Singleton<PopupManager>.instance.LastPopup.GetComponent<Animator>();
        // First throws if no EnumCutScene name matches the current state.
        return Enum.GetNames(typeof(EnumCutScene)).First(n => animator.GetCurrentAnimatorStateInfo(0).IsName(n));
    }

    [Fact]
    public void KeywordTableAnswersInThePlayersLanguage()
    {
        World.Start();
        DataManager data = Singleton<DataManager>.instance;

        // The default language answers in English, and changing GameManager's language changes the
        // next lookup.
        Assert.Equal("No mail.", data.GetVaule("mail_nonemsg"));
        Singleton<GameManager>.instance.Language = EnumLanguage.korean;
        Assert.Equal("우편이 없습니다.", data.GetVaule("mail_nonemsg"));
        // An unknown key gives an empty string, not null or an exception.
        Assert.Equal(string.Empty, data.GetVaule("no_such_key"));
        Assert.True(data.HasKey("mail_title"));
        Assert.False(data.HasKey("no_such_key"));
        Assert.Equal(new[] { "push_msg_010" }, data.GetKeyList("sg_01"));
        // KVHistory records each lookup as key == value plus a newline, in call order.
        Assert.EndsWith("mail_nonemsg == No mail.\nmail_nonemsg == 우편이 없습니다.\n", data.KVHistory);
        // The two Arabic letters swap places, while the Latin parts and the spaces stay where they
        // are.
        Assert.Equal("ab \u0628\u0627 cd", data.ArabicString("ab \u0627\u0628 cd"));
    }

    [Fact]
    public void JsonTestLogsEveryKeyAtStart()
    {
        World.Start();
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured around the spawn and one frame, and the finally block
        // restores it even if the spawn throws.
        Console.SetOut(log);
        try
        {
            Spawn<JsonTest>("Prefab/JsonTest");
            EngineHost.Frame();
        }
        finally
        {
            Console.SetOut(console);
        }

        // Each key prints one line: the key, then ' || ', then its values each followed by ' , '.
        string[] lines = log.ToString().Split('\n').Where(l => l.Contains(" || ")).ToArray();
        // There must be exactly one line for every key that GetKeyList returns for an empty
        // argument.
        Assert.Equal(Singleton<DataManager>.instance.GetKeyList("").Count, lines.Length);
        Assert.Contains(lines, l => l.StartsWith("mail_title || 문의하기 , Inquiry , お問い合わせ , ") && l.EndsWith(" , استفسار , "));
    }

    [Fact]
    public void FontsAndUnderlayMaterialsFollowTheLanguage()
    {
        World.Start();
        FontManager fonts = Singleton<FontManager>.instance;

        foreach (EnumLanguage cjk in new[] { EnumLanguage.korean, EnumLanguage.chinese, EnumLanguage.japanese })
        {
            // Korean, Chinese and Japanese share one font.
            Assert.Equal("NotoSansCJK", fonts.GetTMPFontOfLanguage(cjk).name);
        }
        Assert.Equal("NotoSansThai", fonts.GetTMPFontOfLanguage(EnumLanguage.thai).name);
        Assert.Equal("NotoSansArabic", fonts.GetTMPFontOfLanguage(EnumLanguage.arabic).name);
        // Languages without a font of their own fall back to NotoSans.
        Assert.Equal("NotoSans", fonts.GetTMPFontOfLanguage(EnumLanguage.german).name);

        TMP_FontAsset font = fonts.GetTMPFontOfLanguage(EnumLanguage.english);
        Color shadow = new Color(0.2f, 0f, 0f);
        // A new material is made with the given underlay color. The same font and color return the
        // same cached object, while another color gives a different one.
        Material dark = FontMaterialManager.GetColorMaterial(font, shadow);
        Assert.NotSame(font.material, dark);
        Assert.Equal(shadow, dark.GetColor("_UnderlayColor"));
        Assert.Same(dark, FontMaterialManager.GetColorMaterial(font, shadow));
        Assert.NotSame(dark, FontMaterialManager.GetColorMaterial(font, Color.black));
    }

    [Fact]
    public void CutSceneListAndPlayedFlags()
    {
        World.Start();
        CutSceneManager cutScenes = Singleton<CutSceneManager>.instance;

        Assert.Equal(EnumCutScene.opening, cutScenes.GetBeginCutScene(0));
        // Chapter 0 has a begin scene, the opening, but no end scene.
        Assert.False(cutScenes.ExistEndCutScene(0));
        Assert.Equal(EnumCutScene.chapterEnd09, cutScenes.GetEndCutScene(9));
        // Chapters out of range give none in either direction.
        Assert.Equal(EnumCutScene.none, cutScenes.GetBeginCutScene(-1));
        Assert.Equal(EnumCutScene.none, cutScenes.GetEndCutScene(11));

        // Chapter 2 marks both its begin and its end scene.
        CutSceneManager.SetCutScenePlayed(2);
        Assert.True(cutScenes.IsBeginCutScenePlayed(2) && cutScenes.IsEndCutScenePlayed(2));
        Assert.False(cutScenes.IsBeginCutScenePlayed(3));
        // Index 100 marks the ending.
        CutSceneManager.SetCutScenePlayed(100);
        Assert.True(CutSceneManager.IsCutScenePlayed(EnumCutScene.ending));
        CutSceneManager.InitCutScenePlayed();
        Assert.False(cutScenes.IsEndCutScenePlayed(2) || CutSceneManager.IsCutScenePlayed(EnumCutScene.ending));
    }

    [Fact]
    public void CutScenePopupFinishesWhenItEndsOrIsSkipped()
    {
        World.Start();
        CutSceneManager cutScenes = Singleton<CutSceneManager>.instance;
        PopupManager popups = Singleton<PopupManager>.instance;
        int finished = 0;

        // Showing a begin scene does not mark it played. The callback fires only when the
        // animation ends: not after 2.5 s, but by 3.5 s, and then the popup closes.
        cutScenes.ShowBeginCutScene(1, () => ++finished);
        Assert.Equal("chapterStart01", Scene());
        Assert.False(cutScenes.IsBeginCutScenePlayed(1));
        EngineHost.Run(2.5f);
        Assert.Equal(0, finished);
        EngineHost.Run(1f);
        Assert.Equal(1, finished);
        Assert.Null(popups.LastPopup);

        // In normalStageFirst mode the end scene is marked played as soon as it is shown.
        Singleton<ModeManager>.instance.CurrentMode = ModeManager.EnumMode.normalStageFirst;
        cutScenes.ShowEndCutScene(1, () => ++finished);
        Assert.Equal("chapterEnd01", Scene());
        Assert.True(cutScenes.IsEndCutScenePlayed(1));
        ((PopupCutScene)popups.LastPopup).Skip();
        Assert.Equal(2, finished);
        EngineHost.Run(4f);
        Assert.Equal(2, finished);
        Assert.Null(popups.LastPopup);
    }

    [Fact]
    public void SettingItemsPlayTheClickAndOpenTheirPage()
    {
        World.Start();
        PopupManager popups = Singleton<PopupManager>.instance;
        SoundManager sound = Singleton<SoundManager>.instance;
        AudioSource system = sound.transform.Find("System").GetComponent<AudioSource>();
        SettingItem item = Spawn<SettingItem>("Prefab/UI/SettingItem");
        Action<EnumSettingItemType> touch = type =>
        {
            // Another clip is played first on the System channel at half volume, so each touch
            // must replace it with the click at full volume.
            sound.PlaySound(EffectSound.transform, 0.5f, SoundChannel.System);
            item.SettingItemType = type;
            item.TouchButton();
            Assert.Equal(("Sound/ui_button", 1f, true), (system.clip.name, system.volume, system.isPlaying));
        };

        touch(EnumSettingItemType.inquiry);
        // The inquiry item opens a mail URL with an escaped subject and body.
        Assert.Equal("mailto:?subject=Inquiry&body=Write%20your%20question%20here.", Application.lastOpenedURL);

        touch(EnumSettingItemType.staffRoll);
        PopupNormal credit = (PopupNormal)popups.LastPopup;
        Assert.Equal("Credits", credit.GetComponentInChildren<TextMeshProUGUI>().text);
        // The credits popup closes through its own button after one frame.
        credit.TouchButton();
        EngineHost.Frame();
        Assert.Null(popups.LastPopup);

        touch(EnumSettingItemType.openingReplay);
        Assert.Equal("opening", Scene());
        touch(EnumSettingItemType.chapterEndRePlay09);
        Assert.Equal("chapterEnd09", Scene());
        touch(EnumSettingItemType.endingReplay);
        Assert.Equal("ending", Scene());
    }

    [Fact]
    public void SmallComponentsOnTheirPrefabs()
    {
        World.Start();

        TextHeightCalculator calculator = Spawn<TextHeightCalculator>("Prefab/UI/TextHeightCalculator");
        calculator.GetComponentInChildren<TextMeshProUGUI>().text = "a\nb\nc";
        EngineHost.Frame();
        // The height follows the line count: 3 lines give 60 and 1 line gives 20.
        Assert.Equal(60f, ((RectTransform)calculator.transform).sizeDelta.y);
        calculator.GetComponentInChildren<TextMeshProUGUI>().text = "a";
        EngineHost.Frame();
        Assert.Equal(20f, ((RectTransform)calculator.transform).sizeDelta.y);

        RotateYAxis rotate = Spawn<RotateYAxis>("Prefab/UI/RotateYAxis");
        PointerEventData drag = new PointerEventData(null) { delta = new Vector2(10f, 3f) };
        rotate.OnDrag(drag);
        rotate.OnDrag(drag);
        // After two drags with an x delta of 10, the Monster child's y angle is 346, compared to
        // three decimals.
        Assert.Equal(346f, rotate.transform.Find("Monster").eulerAngles.y, 3);

        MailNoticeItem notice = Spawn<MailNoticeItem>("Prefab/UI/Mail/MailNoticeItem");
        float height = notice.GetComponent<UnityEngine.UI.LayoutElement>().minHeight;
        notice.Title = "Update";
        notice.Message = "one\ntwo";
        notice.Message = "three";
        Assert.Equal("Update", notice.Title);
        // After a two-line message and then a one-line one, minHeight ends 60 above the prefab's
        // value.
        Assert.Equal(height + 60f, notice.GetComponent<UnityEngine.UI.LayoutElement>().minHeight);
    }

    [Fact]
    public void LobbySkillInfoShowsTheHeroAndOpensTheSkillInformation()
    {
        World.Start();
        PopupManager popups = Singleton<PopupManager>.instance;
        LobbySkillInfo info = Spawn<LobbySkillInfo>("Prefab/UI/LobbySkillInfo");
        UnityEngine.UI.Image heroIcon = info.transform.Find("HeroIcon").GetComponent<UnityEngine.UI.Image>();

        // Warrior..Thief show their own sprite; Monster, the last, keeps Thief's.
        foreach (Item.UsableClass hero in Enum.GetValues(typeof(Item.UsableClass)))
        {
            info.SetHeroIcon(hero);
            Assert.Equal(hero == Item.UsableClass.Monster ? "Thief" : hero.ToString(), heroIcon.sprite.name);
        }

        // OnClick opens an information popup with the skill's name and info text, and the popup's
        // button closes it after one frame.
        info.SkillInfo = Resources.Load<SkillSkin>("Prefab/Skill/Fireball").skillInfo;
        info.OnClick();
        PopupNormal popup = (PopupNormal)popups.LastPopup;
        Assert.Equal("Fireball", popup.transform.Find("Name").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("Hot!", popup.transform.Find("Info").GetComponent<TextMeshProUGUI>().text);
        popup.TouchButton();
        EngineHost.Frame();
        Assert.Null(popups.LastPopup);
    }
}
