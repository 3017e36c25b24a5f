/*
 * A Unity asset holding the game's list of AchievementData entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementDataList : ScriptableObject
{
    public List<AchievementData> achievementDataList_;
}
