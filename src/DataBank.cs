using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's data: each hero's data (Data/HeroData) and the scores of the stages played so far
/// (Data/StageData), kept with the loaded file they were read from; a file loaded anew is read again.
/// </summary>
public static class DataBank
{
    private static TextAsset heroSource_;
    private static TextAsset stageSource_;
    private static List<HeroData> heroDatas_;
    private static List<int> stageDatas_;

    public static List<int> stageDatas
    {
        get { return Read("Data/StageData", ref stageSource_, ref stageDatas_); }
    }

    public static HeroData GetHeroData(Hero.ClassType classType)
    {
        return Read("Data/HeroData", ref heroSource_, ref heroDatas_).Find(d => d.classType == classType);
    }

    private static List<T> Read<T>(string path, ref TextAsset source, ref List<T> datas)
    {
        TextAsset file = Resources.Load<TextAsset>(path);
        if (file != source)
        {
            source = file;
            datas = JsonManager.JsonDeserialize<List<T>>(file.text);
        }
        return datas;
    }
}
