/// <summary>
/// Google Play achievement ids, indexed by EnumClass.AchievementType.
/// </summary>
public static class AchievementList
{
    /// <summary>
    /// Order must track EnumClass.AchievementType one for one: tutorialSummon is value 6 and reads
    /// index 6, "achievement_tutorial_summon", so inserting into either list alone shifts every
    /// later id.
    /// </summary>
    public static readonly string[] achievementList =
    {
        "achievement_stage_clear",
        "achievement_monster_kill",
        "achievement_wizard_appear",
        "achievement_druid_appear",
        "achievement_archer_appear",
        "achievement_thief_appear",
        "achievement_tutorial_summon",
        "achievement_tutorial_posion",
        "achievement_tutorial_equip",
        "achievement_tutorial_skill",
        "achievement_tutorial_miss_item",
        "achievement_tutorial_stage_fail",
        "achievement_tutorial_boss",
        "achievement_tutorial_time_out",
        "achievement_tutorial_recover_hp"
    };
}
