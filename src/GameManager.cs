/*
 * Language is kept in PlayerPrefs as the enum's number; new-icon flags and the server's latest
 * mail counts and notice time live only in memory, while the counts or time the player has already
 * seen are kept in PlayerPrefs. An IsNew... check compares a fresh server value with the stored
 * seen value, and the matching Set... call records it once shown. Start hands the achievement
 * setup to AchievementManger.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the player's settings and the seen/new state that the lobby shows, and starts the
/// achievement data.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    public enum EnumAchievementNewIconType { challenge, progress }
    public enum EnumHeroNewIconType { hero }
    public enum EnumNewIcon { newIconOff, newIconOn }

    private static readonly string KEY_LANGUAGE = "LANGUAGE";
    private static readonly string KEY_HEART_MAIL = "HEART_MAIL_COUNT";
    private static readonly string KEY_REWARD_MAIL = "REWARD_MAIL_COUNT";
    private static readonly string KEY_NOTICE_TIME = "NOTICE_CREATION_TIME";

    [SerializeField]
    private EnumClass.EnumLanguage defaultLanguage = EnumClass.EnumLanguage.english;

    /// <summary>
    /// Keys are strings built by the Set methods, e.g. "achievementprogress", "hero3" or
    /// "monster2", so GetNewIcon must be given the same spelling.
    /// </summary>
    private Dictionary<string, EnumNewIcon> newIcons_ = new Dictionary<string, EnumNewIcon>();
    private int currentHeartMailCount_;
    private int currentRewardMailCount_;
    private long currentNoticeCreationTime_;

    public EnumClass.EnumLanguage Language
    {
        get
        {
            if (!PlayerPrefs.HasKey(KEY_LANGUAGE))
            {
                return defaultLanguage;
            }
            return (EnumClass.EnumLanguage)PlayerPrefs.GetInt(KEY_LANGUAGE);
        }
        set { PlayerPrefs.SetInt(KEY_LANGUAGE, (int)value); }
    }

    private void Start()
    {
        Singleton<AchievementManger>.instance.Initialize();
    }

    #region new icon
    public void SetNewAchievement(EnumAchievementNewIconType type, EnumNewIcon icon)
    {
        newIcons_["achievement" + type] = icon;
    }

    public void SetNewHero(int index, EnumHeroNewIconType type, EnumNewIcon icon)
    {
        newIcons_[type.ToString() + index] = icon;
    }

    public void SetNewMonster(int index, EnumNewIcon icon)
    {
        newIcons_["monster" + index] = icon;
    }

    public EnumNewIcon GetNewIcon(string key)
    {
        EnumNewIcon icon;
        // A key never set reads as newIconOff.
        return newIcons_.TryGetValue(key, out icon) ? icon : EnumNewIcon.newIconOff;
    }
    #endregion

    #region mail
    /// <summary>
    /// What the server last handed on; the Set... calls store what the player has seen.
    /// </summary>
    public void ReceivedMail(EnumClass.EnumMailType type, int count)
    {
        if (type == EnumClass.EnumMailType.heart)
        {
            currentHeartMailCount_ = count;
        }
        else
        {
            currentRewardMailCount_ = count;
        }
    }

    public int CurrentHeartMailCount { get { return currentHeartMailCount_; } }
    public int CurrentRewardMailCount { get { return currentRewardMailCount_; } }
    public long CurrentNoticeCreationTime { get { return currentNoticeCreationTime_; } set { currentNoticeCreationTime_ = value; } }

    public void SetHeartMailCount(int count)
    {
        PlayerPrefs.SetInt(KEY_HEART_MAIL, count);
    }

    public bool IsNewHeartMail(int count)
    {
        // PlayerPrefs.GetInt gives 0 for a missing key, so on first run any positive count is new;
        // a stored 3 against 5 is new, against 3 it is not.
        return PlayerPrefs.GetInt(KEY_HEART_MAIL) < count;
    }

    public void SetRewardMailCount(int count)
    {
        PlayerPrefs.SetInt(KEY_REWARD_MAIL, count);
    }

    public bool IsNewRewardMail(int count)
    {
        return PlayerPrefs.GetInt(KEY_REWARD_MAIL) < count;
    }

    public void SetNoticeMailCreationTime(long creationTime)
    {
        // Saved as text because PlayerPrefs has no long setter and tick values exceed the int
        // range.
        PlayerPrefs.SetString(KEY_NOTICE_TIME, creationTime.ToString());
    }

    public bool IsNewNoticeMail(long creationTime)
    {
        long seen;
        // A missing or unparsable value leaves seen at 0, so any positive creation time counts as
        // new.
        long.TryParse(PlayerPrefs.GetString(KEY_NOTICE_TIME), out seen);
        return seen < creationTime;
    }
    #endregion
}
