/*
 * Maps stage numbers to begin and end cutscenes from a serialized list and records in PlayerPrefs
 * which cutscenes were played. Stage lookups go through the Exist methods, which bound-check the
 * index, and the Get methods return none for anything out of range. Played flags are keyed by the
 * cutscene enum value, so stage-based queries first resolve the stage to a cutscene. ShowCutScene
 * records the flag only in normalStageFirst mode, then opens the cutscene popup with the finish
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CutSceneManager : Singleton<CutSceneManager>
{
    [SerializeField]
    private List<CutSceneInfo> cutSceneInfoList;

	static readonly string CUTSCENE_PLAYED_KEY = "cutscenePlayed";
	public static readonly int CUTSCENE_COUNT_MAX = 22;

    /// <summary>
    /// Returns false for a null list, an index at or past Count, a negative index, or an entry
    /// whose begin cutscene is none.
    /// </summary>
    public bool ExistBeginCutScene(int stageNumber)
    {
        if (cutSceneInfoList == null)
        {
            return false;
        }
        if (cutSceneInfoList.Count <= stageNumber)
        {
            return false;
        }
        if (stageNumber < 0)
        {
            return false;
        }
        return cutSceneInfoList[stageNumber].beginCutScene != EnumClass.EnumCutScene.none;
    }

    public bool ExistEndCutScene(int stageNumber)
    {
        if (cutSceneInfoList == null)
        {
            return false;
        }
        if (cutSceneInfoList.Count <= stageNumber)
        {
            return false;
        }
        if (stageNumber < 0)
        {
            return false;
        }
        return cutSceneInfoList[stageNumber].endCutScene != EnumClass.EnumCutScene.none;
    }

    /// <summary>
    /// Returns none whenever ExistBeginCutScene is false, so callers can use the result directly.
    /// </summary>
    public EnumClass.EnumCutScene GetBeginCutScene(int stageNumber)
    {
        if (cutSceneInfoList == null)
        {
            return EnumClass.EnumCutScene.none;
        }
        if (!ExistBeginCutScene(stageNumber))
        {
            return EnumClass.EnumCutScene.none;
        }
        return cutSceneInfoList[stageNumber].beginCutScene;
    }

    public EnumClass.EnumCutScene GetEndCutScene(int stageNumber)
    {
        if (cutSceneInfoList == null)
        {
            return EnumClass.EnumCutScene.none;
        }
        if (!ExistEndCutScene(stageNumber))
        {
            return EnumClass.EnumCutScene.none;
        }
        return cutSceneInfoList[stageNumber].endCutScene;
    }
	
	/// <summary>
	/// A stage without a begin cutscene resolves to none, and then the played flag stored for none
	/// is read.
	/// </summary>
	public bool IsBeginCutScenePlayed(int stageNumber)
	{
		EnumClass.EnumCutScene cutScene = GetBeginCutScene(stageNumber);
		return IsCutScenePlayed(cutScene);
	}
	
	public bool IsEndCutScenePlayed(int stageNumber)
	{
		EnumClass.EnumCutScene cutScene = GetEndCutScene(stageNumber);
		return IsCutScenePlayed(cutScene);
	}
	
	public void ShowBeginCutScene(int stageNumber, System.Action finishAction)
	{
		EnumClass.EnumCutScene cutScene = GetBeginCutScene(stageNumber);
		CutSceneManager.ShowCutScene(cutScene, finishAction);
	}
	
	public void ShowEndCutScene(int stageNumber, System.Action finishAction)
	{
		EnumClass.EnumCutScene cutScene = GetEndCutScene(stageNumber);
		CutSceneManager.ShowCutScene(cutScene, finishAction);
	}
	
	public static void ShowCutScene(EnumClass.EnumCutScene cutScene, System.Action finishAction)
	{
		// The flag is written before the popup opens; in other modes the cutscene shows without
		// being recorded.
		if (Singleton<ModeManager>.instance.CurrentMode == ModeManager.EnumMode.normalStageFirst)
		{
			CutSceneManager.SetCutScenePlayed(cutScene);
		}
		Singleton<PopupManager>.instance.OpenCutScene(cutScene, finishAction);
	}
	
	/// <summary>
	/// Resets only existing keys 0 to 21 to 0; missing keys stay missing and read as not played.
	/// </summary>
	public static void InitCutScenePlayed()
	{
		for (int i = 0; i < CutSceneManager.CUTSCENE_COUNT_MAX; ++i)
		{
			if (PlayerPrefs.HasKey(CUTSCENE_PLAYED_KEY + i))
			{
				PlayerPrefs.SetInt(CUTSCENE_PLAYED_KEY + i, 0);
			}
		}
	}
	
	public static void SetCutScenePlayed(EnumClass.EnumCutScene cutScene)
	{
		PlayerPrefs.SetInt(CUTSCENE_PLAYED_KEY + (int)cutScene, 1);
	}
	
	/// <summary>
	/// Marks the stage's begin and end cutscenes if it has any; stage number 100 also marks the
	/// ending cutscene.
	/// </summary>
	public static void SetCutScenePlayed(int stageNumber)
	{
		if (Singleton<CutSceneManager>.instance.ExistBeginCutScene(stageNumber))
		{
			CutSceneManager.SetCutScenePlayed(Singleton<CutSceneManager>.instance.GetBeginCutScene(stageNumber));
		}
		
		if (Singleton<CutSceneManager>.instance.ExistEndCutScene(stageNumber))
		{
			CutSceneManager.SetCutScenePlayed(Singleton<CutSceneManager>.instance.GetEndCutScene(stageNumber));
		}
		
		if (stageNumber == 100)
		{
			CutSceneManager.SetCutScenePlayed(EnumClass.EnumCutScene.ending);
		}
	}
	
	/// <summary>
	/// A missing key reads as false; any nonzero stored value reads as true.
	/// </summary>
	public static bool IsCutScenePlayed(EnumClass.EnumCutScene cutScene)
	{
		if (!PlayerPrefs.HasKey(CUTSCENE_PLAYED_KEY + (int)cutScene)) return false;
		return Convert.ToBoolean(PlayerPrefs.GetInt(CUTSCENE_PLAYED_KEY + (int)cutScene));
	}
}
