/// <summary>
/// Groups the game's shared enums; several are kept in step with other tables by their numeric
/// values, so member order matters as much as the names.
/// </summary>
public class EnumClass
{
    /// <summary>
    /// Names are save keys and server achievement names; values index AchievementList.
    /// </summary>
    public enum AchievementType
    {
        /// <summary>
        /// Inserting or reordering members shifts the AchievementList id each one reads, and
        /// renaming one changes its stored key, so data saved under the old name is no longer read.
        /// </summary>
        stageClear,
        monsterKill,
        wizardAppear,
        druidAppear,
        archerAppear,
        thiefAppear,
        tutorialSummon,
        tutorialPosion,
        tutorialEquip,
        tutorialSkill,
        tutorialMissItem,
        tutorialStageFail,
        tutorialBoss,
        tutorialTimeOut,
        tutorialRecoverHP
    }

    public enum AchievementGroup { progress, challenge }

    /// <summary>
    /// Values are the server's status codes.
    /// </summary>
    public enum AchievementStatus { none = 0, complete = 1, claimed = 2 }

    public enum BenefitAdsType { None, gem, heart }

    public enum AdsWatchable { unknown, can, cannot }

    public enum PurchaseGemRequest { gem_ad }

    /// <summary>
    /// none is 0; chapter n starts at 2n and ends at 2n+1, e.g. chapterEnd03 is 7; chapter 10 has
    /// only a start, so ending is 21.
    /// </summary>
    public enum EnumCutScene
    {
        none,
        opening,
        chapterStart01, chapterEnd01,
        chapterStart02, chapterEnd02,
        chapterStart03, chapterEnd03,
        chapterStart04, chapterEnd04,
        chapterStart05, chapterEnd05,
        chapterStart06, chapterEnd06,
        chapterStart07, chapterEnd07,
        chapterStart08, chapterEnd08,
        chapterStart09, chapterEnd09,
        chapterStart10,
        ending
    }

    /// <summary>
    /// Each replay item is its cut scene's value + 2.
    /// </summary>
    public enum EnumSettingItemType
    {
        inquiry,
        staffRoll,
        /// <summary>
        /// Pinning openingReplay to 3 keeps later members lined up with EnumCutScene only while
        /// both lists keep the same order, e.g. chapterEndRePlay03 is 9, chapterEnd03 plus 2; no
        /// member has value 2.
        /// </summary>
        openingReplay = EnumCutScene.opening + 2,
        chapterStartRePlay01, chapterEndRePlay01,
        chapterStartRePlay02, chapterEndRePlay02,
        chapterStartRePlay03, chapterEndRePlay03,
        chapterStartRePlay04, chapterEndRePlay04,
        chapterStartRePlay05, chapterEndRePlay05,
        chapterStartRePlay06, chapterEndRePlay06,
        chapterStartRePlay07, chapterEndRePlay07,
        chapterStartRePlay08, chapterEndRePlay08,
        chapterStartRePlay09, chapterEndRePlay09,
        chapterStartRePlay10,
        endingReplay
    }

    /// <summary>
    /// Same order as DataManager's languageHash columns.
    /// </summary>
    public enum EnumLanguage
    {
        /// <summary>
        /// GameManager stores the chosen member's number in PlayerPrefs, so reordering changes
        /// which language a saved choice reads back as.
        /// </summary>
        korean, english, japanese, chinese, german, french, spanish,
        portuguess, italian, russian, vietnamese, thai, indonesian, turkish, arabic
    }

    /// <summary>
    /// Notice language codes, in EnumLanguage order.
    /// </summary>
    public enum EnumLanguageCode
    {
        /// <summary>
        /// Matching positions let a language cast to its code by value, e.g. japanese (2) to jpn
        /// (2).
        /// </summary>
        kor, eng, jpn, chn, ger, fra, spa, por, ita, rus, vie, tha, ind, tur, ara
    }

    public enum EnumMailType { heart, reward }

    public enum EffectSound { ui_button, transform }

    public enum SoundChannel { Nomal, System }
}
