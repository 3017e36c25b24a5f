using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's data: each hero's data (Data/HeroData) and the scores of the stages played so far
/// (Data/StageData). Each is read again whenever Resources hands out a fresh copy of its file.
/// </summary>
public static class DataBank
{
    private static TextAsset heroSource_;
    private static TextAsset stageSource_;
    private static List<HeroData> heroDatas_;
    private static List<int> stageDatas_;

    public static List<int> stageDatas
    {
        get
        {
            TextAsset source = Resources.Load<TextAsset>("Data/StageData");
            if (source != stageSource_)
            {
                stageSource_ = source;
                stageDatas_ = JsonManager.JsonDeserialize<List<int>>(source.text);
            }
            return stageDatas_;
        }
    }

    public static HeroData GetHeroData(Hero.ClassType classType)
    {
        TextAsset source = Resources.Load<TextAsset>("Data/HeroData");
        if (source != heroSource_)
        {
            heroSource_ = source;
            heroDatas_ = JsonManager.JsonDeserialize<List<HeroData>>(source.text);
        }
        return heroDatas_.Find(d => d.classType == classType);
    }
}
