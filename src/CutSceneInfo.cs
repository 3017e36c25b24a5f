/*
 * Serializable pair of a stage's opening and closing cutscenes; none means no cutscene.
 */
using UnityEngine;

[System.Serializable]
public class CutSceneInfo
{
    public EnumClass.EnumCutScene beginCutScene = EnumClass.EnumCutScene.none;
    public EnumClass.EnumCutScene endCutScene = EnumClass.EnumCutScene.none;

    public CutSceneInfo()
    {
    }
}
