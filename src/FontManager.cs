/*
 * Picks the TextMeshPro font asset for a language. Korean, Chinese and Japanese share the CJK
 * font, Thai and Arabic each have their own, and every other language gets the base font.
 */
using UnityEngine;
using TMPro;

public class FontManager : Singleton<FontManager>
{
    public TMP_FontAsset tmpFontNotoSans;
    public TMP_FontAsset tmpFontNotoSansCJK;
    public TMP_FontAsset tmpFontNotoSansThai;
    public TMP_FontAsset tmpFontNotoSansArabic;

    /// <summary>
    /// If the chosen field is unassigned the result is null; there is no fallback to the base font.
    /// </summary>
    public TMP_FontAsset GetTMPFontOfLanguage(EnumClass.EnumLanguage language)
    {
        TMP_FontAsset font = tmpFontNotoSans;

        if (language == EnumClass.EnumLanguage.korean)
        {
            font = tmpFontNotoSansCJK;
        }
        else if (language == EnumClass.EnumLanguage.chinese)
        {
            font = tmpFontNotoSansCJK;
        }
        else if (language == EnumClass.EnumLanguage.japanese)
        {
            font = tmpFontNotoSansCJK;
        }
        else if (language == EnumClass.EnumLanguage.thai)
        {
            font = tmpFontNotoSansThai;
        }
        else if (language == EnumClass.EnumLanguage.arabic)
        {
            font = tmpFontNotoSansArabic;
        }
        else
        {
            font = tmpFontNotoSans;
        }

        return font;
    }
}
