/*
 * Keeps one saved progress record per achievement definition and advances the counts as the game
 * reports progress. It reports completions and reward claims to the game server and, when the
 * player is signed in, to Google Play Games. Initialize loads the JSON dictionary from PlayerPrefs
 * and adds a record for each definition that lacks one. It must run before any lookup, because
 * every lookup indexes the dictionary by the achievement type's ToString() and throws on a missing
 * key. AddCount, SyncComplete and CompleteRewarded change records and call SaveData, while
 * IsRewardable, IsCompletePossibleItem and GetPopupItemInfo only read records against their
 * definition's per-step targets and texts.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;

/// <summary>
/// 업적 Singleton Class
/// </summary>
public class AchievementManger : Singleton<AchievementManger>
{
    /// <summary>
    /// Definition list set in the Inspector, giving each achievement's type, group and per-step
    /// info (target count, reward count, text keys); its order drives record creation and the group
    /// scan.
    /// </summary>
    [SerializeField] private AchievementDataList achievementData_;
    /// <summary>
    /// Records keyed by AchievementType.ToString(); definitions and records are matched only
    /// through this string key.
    /// </summary>
    private Dictionary<string, AchievementSaveData> achievementSaveDataContainer_;
    /// <summary>
    /// Popup that receives ChangeContentItem after reward and sync changes; while it is null those
    /// refreshes are skipped.
    /// </summary>
    private PopupAchievement currentPopup_;

    /// <summary>
    /// PlayerPrefs key under which the whole record dictionary is stored as one JSON string.
    /// </summary>
    private readonly string KEY_ACHIEVEMENT = "ACHIEVEMENT";


    public Dictionary<string, AchievementSaveData> AchievementSaveDataContainer
    {
        // Creates an empty dictionary on first read, so a null assigned through the setter is
        // replaced by an empty one on the next read.
        get
        {
            if (this.achievementSaveDataContainer_ == null)
            {
                this.achievementSaveDataContainer_ = new Dictionary<string, AchievementSaveData>();
            }

            return this.achievementSaveDataContainer_;
        }
        set { this.achievementSaveDataContainer_ = value; }
    }

    /// <summary>
    /// Write-only; whatever is assigned here is refreshed by CompleteRewarded and SyncComplete.
    /// </summary>
    public PopupAchievement CurrentPopup
    {
        set { this.currentPopup_ = value; }
    }

    #region 데이터 Public 메서드
    public void Initialize()
    {
        Debug.logger.Log(gameObject.name + " => Initialize");

        if (PlayerPrefs.HasKey(KEY_ACHIEVEMENT))
        {
            // Definitions added after the save get a fresh record; saved records are kept.
            this.AchievementSaveDataContainer = JsonManager.JsonDeserialize<Dictionary<string, AchievementSaveData>>(PlayerPrefs.GetString(KEY_ACHIEVEMENT));
            InitSaveData();
        }
        else
        {
            // With no saved data, every definition gets a zeroed record.
            InitSaveData();
        }

        var enumrator = AchievementSaveDataContainer.GetEnumerator();

        // Numbers records in reverse enumeration order: with 3 records the first enumerated gets
        // index_ 2, the next 1 and the last 0.
        int count = 1;
        while (enumrator.MoveNext())
        {
            enumrator.Current.Value.index_ = AchievementSaveDataContainer.Count - count++;
        }
    }

    /// <summary>
    /// 데이터 초기화
    /// </summary>
    public void Clear()
    {
        // Clearing first matters because InitSaveData only adds missing keys; without it the
        // existing records would survive the reset.
        this.AchievementSaveDataContainer.Clear();
        InitSaveData();
        // Writes the reset state so it lasts past a restart.
        SaveData();
    }
    #endregion

    #region 데이터 Private 메서드
    /// <summary>
    /// 데이터 생성 Helper
    /// </summary>
    private void InitSaveData()
    {
        //업적 데이터 수에 맞게 저장 데이터 생성
        for (int i = 0; i < achievementData_.achievementDataList_.Count; i++)
        {
            // Fresh record with count 0 and one rewarded_ flag per step: three for the challenge
            // group and one otherwise. That length bounds every step index later used with
            // rewarded_.
            AchievementSaveData saveData = new AchievementSaveData();
            saveData.achievementType_ = achievementData_.achievementDataList_[i].achievementType_;
            saveData.achievementGroup_ = achievementData_.achievementDataList_[i].achievementGroup_;
            saveData.totalCount_ = 0;

            if (saveData.achievementGroup_ == EnumClass.AchievementGroup.challenge)
            {
                saveData.rewarded_ = new bool[3];
            }
            else
            {
                saveData.rewarded_ = new bool[1];
            }


            // Existing keys are left alone, so loaded progress is kept, and a type listed twice
            // yields one record from its first entry.
            if (!this.AchievementSaveDataContainer.ContainsKey(saveData.achievementType_.ToString()))
            {
                this.AchievementSaveDataContainer.Add(saveData.achievementType_.ToString(), saveData);
            }
        }
    }

    /// <summary>
    /// 데이터 저장
    /// </summary>
    public void SaveData()
    {
        // Serializes the whole dictionary on every call and replaces the previous value.
        PlayerPrefs.SetString(KEY_ACHIEVEMENT, JsonManager.JsonSerialize<Dictionary<string, AchievementSaveData>>(this.AchievementSaveDataContainer));
    }

    /// <summary>
    /// 획득 횟수 증가
    /// 수정 함수 : 업적이 즉시 달성된것이 아닌 수량 증가시에만 호출되게 수정
    /// </summary>
    /// <param name="achievementType"></param>
    /// <param name="count"></param>
    public void AddCountAndSaveData(EnumClass.AchievementType achievementType, int count)
    {
        // Same as AddCount with isSave true, so every call writes to PlayerPrefs and may stamp
        // clearTime_.
        AddCount(achievementType,count, true);
    }

    /// <summary>
    /// 획득 횟수 증가
    /// </summary>
    /// <param name="achievementType">대상업적 종류</param>
    /// <param name="count">추가 횟수</param>
    /// <param name="isSave">물품획득시 마다 저장할건지 여부</param>
    public void AddCount(EnumClass.AchievementType achievementType, int count, bool isSave)
    {
        // Finds the definition by type; the record is then read from the dictionary under the same
        // type's string key.
        AchievementData data = achievementData_.achievementDataList_.Find(delegate (AchievementData param)
        {
            return param.achievementType_ == achievementType;
        }
        );

        AchievementSaveData myRecord = this.AchievementSaveDataContainer[data.achievementType_.ToString()];
        // Counting stops once all rewards of the record are taken, or when the definition has
        // isCountReset_ set; in both cases only the save step below runs.
        bool isCounting = !myRecord.IsTakeAllReward && !data.isCountReset_;

        if (isCounting)
        {
            //적용할 획득목표 단계
            int step = myRecord.Step;
            //기준 수량
            int targetCount = data.achievementInfomation_[step].completeCount_;

            //기준 수량 이하라면 증가처리
            if (myRecord.totalCount_ < targetCount)
            {
                // Counts move only while below the current step's target, and the step completes
                // when the addition reaches it. Example: total 8, target 10 and count 5 give
                // newCount 13, which triggers the completion once.
                int newCount = myRecord.totalCount_ + count;
                if (targetCount <= newCount)
                {
                    string achievementName = achievementType.ToString();
                    if (data.achievementGroup_ == EnumClass.AchievementGroup.challenge)
                    {
                        // Challenge steps are reported with a 1-based suffix, so step 0 becomes
                        // the type name plus "_1"; other groups use the bare name. TakeRewarded
                        // builds the same names.
                        achievementName = string.Format("{0}_{1}", achievementName, step + 1);

                        GameManager.Manager.SetNewAchievement(GameManager.EnumAchievementNewIconType.challenge, GameManager.EnumNewIcon.newIconOn);
                    }
                    else
                    {
                        GameManager.Manager.SetNewAchievement(GameManager.EnumAchievementNewIconType.progress, GameManager.EnumNewIcon.newIconOn);
                    }

                    // The server is told of the completion whether or not the player is signed in;
                    // only the Play Games report below needs a sign-in.
                    ServerManager.Manager.CompleteAchieve(achievementName);

                    if (IsLogin())
                    {
                        SendAchievementService((int)achievementType, data.achievementGroup_, step);
                    }
                }

                // Clamps to the target, so in the example above 10 is stored and the extra 3 are
                // dropped.
                myRecord.totalCount_ = Mathf.Min(newCount, targetCount);
            }
        }

        if (isSave)
        {
            int step;
            bool isChallenge;

            // clearTime_ is stamped on every saving call while the current step is claimable, not
            // only on the call that completed it; the out values are unused here.
            if(IsRewardable(achievementType, out step, out isChallenge))
            {
                myRecord.clearTime_ = DateTime.Now.Ticks;
            }

            SaveData();
        }
    }

    /// <summary>
    /// 다중 업적에 대한 추가 처리
    /// </summary>
    /// <param name="dataContainer"></param>
    public void AddMultiTypeCount(Dictionary<EnumClass.AchievementType, int> dataContainer)
    {
        // Applies every entry with isSave false and then writes once, so clearTime_ is never
        // stamped on this path.
        Dictionary<EnumClass.AchievementType, int>.Enumerator enumrator = dataContainer.GetEnumerator();
        while (enumrator.MoveNext())
        {
            AddCount(enumrator.Current.Key, enumrator.Current.Value, false);
        }

        SaveData();
    }

    #endregion

    #region 보상
    /// <summary>
    /// 보상 받기 Public Method
    /// </summary>
    /// <param name="achievementType"></param>
    public void TakeRewarded(EnumClass.AchievementType achievementType)
    {
        // Claims under the bare type name; unlike the overload below, no step suffix is added.
        ServerManager.Manager.ClaimAchieve(achievementType.ToString());
    }

    /// <summary>
    /// Claims under the same name AddCount reported on completion. It does not set the local
    /// rewarded flag; CompleteRewarded does.
    /// </summary>
    public void TakeRewarded(EnumClass.AchievementType achievementType, int step)
    {
        AchievementData data = achievementData_.achievementDataList_.Find(delegate (AchievementData param)
        {
            return param.achievementType_ == achievementType;
        }
        );

        string achievementName = achievementType.ToString();
        if (data.achievementGroup_ == EnumClass.AchievementGroup.challenge)
        {
            achievementName = string.Format("{0}_{1}", achievementName, step + 1);
        }
        ServerManager.Manager.ClaimAchieve(achievementName);
    }

    public void CompleteRewarded(EnumClass.AchievementType achievementType, int step)
    {
        AchievementSaveData stepData = this.AchievementSaveDataContainer[achievementType.ToString()];
        // step must lie within rewarded_, which is 0 to 2 for challenges and 0 otherwise, or the
        // array index throws.
        stepData.rewarded_[step] = true;

        SaveData();

        if (currentPopup_ != null)
        {
            currentPopup_.ChangeContentItem(achievementType);
        }
    }

    /// <summary>
    /// 목표업적을 달성했나?
    /// </summary>
    /// <param name="achievementType"></param>
    /// <param name="step"></param>
    /// <returns></returns>
    public bool IsStepComplete(EnumClass.AchievementType achievementType, int step)
    {
        AchievementSaveData myRecord = this.AchievementSaveDataContainer[achievementType.ToString()];
        // Returns the rewarded_ flag, so true means the step's reward is marked as taken; the
        // count is not consulted.
        return myRecord.rewarded_[step];
    }

    /// <summary>
    /// 보상 받을 수 있나?
    /// </summary>
    /// <param name="achievementType"></param>
    /// <param name="step"></param>
    /// <returns></returns>
    public bool IsRewardable(EnumClass.AchievementType achievementType, out int step, out bool isChallenge)
    {
        AchievementSaveData myRecord = this.AchievementSaveDataContainer[achievementType.ToString()];
        if (myRecord == null)
        {
            step = 0;
            isChallenge = false;
            return false;
        }

        // step and isChallenge are assigned before the remaining checks, so callers receive them
        // even when the result is false.
        step = myRecord.Step;
        isChallenge = myRecord.achievementGroup_ == EnumClass.AchievementGroup.challenge;
        if (myRecord.rewarded_[step])
        {
            return false;
        }

        AchievementData data = achievementData_.achievementDataList_.Find(delegate (AchievementData param)
        {
            return param.achievementType_ == achievementType;
        }
        );

        int targetCount = data.achievementInfomation_[step].completeCount_;

        // Claimable means not yet rewarded and a count at or above the target. With a target of
        // 10, a count of 10 returns true and 9 returns false.
        if (myRecord.totalCount_ < targetCount)
        {
            return false;
        }

        return true;
    }
    #endregion

    public void SyncComplete(EnumClass.AchievementType achievementType, int step, int status)
    {
        // Only the complete and claimed statuses change anything; any other status returns before
        // the lookups.
        if (status != (int)EnumClass.AchievementStatus.complete && status != (int)EnumClass.AchievementStatus.claimed)
        {
            return;
        }

        bool isDataSaved = false;

        AchievementData data = achievementData_.achievementDataList_.Find(delegate (AchievementData param)
        {
            return param.achievementType_ == achievementType;
        }
        );

        AchievementSaveData myRecord = this.AchievementSaveDataContainer[achievementType.ToString()];
        int targetCount = data.achievementInfomation_[step].completeCount_;

        // The count is only raised to the synced step's target, never lowered; a higher local
        // count is kept.
        if (myRecord.totalCount_ < targetCount)
        {
            myRecord.totalCount_ = targetCount;
            isDataSaved = true;
        }

        // Claimed also marks that step's reward as taken; complete alone leaves the step
        // claimable.
        if (status == (int)EnumClass.AchievementStatus.claimed)
        {
            myRecord.rewarded_[step] = true;
            isDataSaved = true;
        }

        // The popup is refreshed for any complete or claimed status, even when nothing changed.
        if (currentPopup_ != null)
        {
            currentPopup_.ChangeContentItem(achievementType);
        }

        // Any change from the server is saved and also marks the matching tutorial as played, so
        // it is not shown again on this device.
        if (isDataSaved)
        {
            SaveData();

            if (achievementType == EnumClass.AchievementType.tutorialSummon)
            {
                if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Summon))
                {
                    TutorialManager.SetTutorialPlayed(TutorialManager.TutorialKind.Summon);
                }
            }
            else if (achievementType == EnumClass.AchievementType.tutorialPosion)
            {
                if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Posion))
                {
                    TutorialManager.SetTutorialPlayed(TutorialManager.TutorialKind.Posion);
                }
            }
            else if (achievementType == EnumClass.AchievementType.tutorialEquip)
            {
                if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Equip))
                {
                    TutorialManager.SetTutorialPlayed(TutorialManager.TutorialKind.Equip);
                }
            }
            else if (achievementType == EnumClass.AchievementType.tutorialSkill)
            {
                if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Skill))
                {
                    TutorialManager.SetTutorialPlayed(TutorialManager.TutorialKind.Skill);
                }
            }
            else if (achievementType == EnumClass.AchievementType.tutorialMissItem)
            {
                if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.MissItem))
                {
                    TutorialManager.SetTutorialPlayed(TutorialManager.TutorialKind.MissItem);
                }
            }
            else if (achievementType == EnumClass.AchievementType.tutorialStageFail)
            {
                if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.StageFail))
                {
                    TutorialManager.SetTutorialPlayed(TutorialManager.TutorialKind.StageFail);
                }
            }
            else if (achievementType == EnumClass.AchievementType.tutorialBoss)
            {
                if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.Boss))
                {
                    TutorialManager.SetTutorialPlayed(TutorialManager.TutorialKind.Boss);
                }
            }
            else if (achievementType == EnumClass.AchievementType.tutorialTimeOut)
            {
                if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.TimeOut))
                {
                    TutorialManager.SetTutorialPlayed(TutorialManager.TutorialKind.TimeOut);
                }
            }
            else if (achievementType == EnumClass.AchievementType.tutorialRecoverHP)
            {
                if (!TutorialManager.IsTutorialPlayed(TutorialManager.TutorialKind.RecoverHP))
                {
                    TutorialManager.SetTutorialPlayed(TutorialManager.TutorialKind.RecoverHP);
                }
            }
        }
    }




    #region Popup에서 사용할 메서드
    /// <summary>
    /// Gathers display values for the record's current step. The key is the type name as a string,
    /// compared with each definition's type.ToString().
    /// </summary>
    public void GetPopupItemInfo(string achievementType,
        out string title,
        out string message,
        out int currentCount,
        out int completeCount,
        out int step,
        out int rewardCount,
        out bool isComplete)
    {
        AchievementSaveData recordData = this.AchievementSaveDataContainer[achievementType];
        step = recordData.Step;
        currentCount = recordData.totalCount_;
        // isComplete reflects whether all rewards are taken, not whether the current step's count
        // has been reached.
        isComplete = recordData.IsTakeAllReward;

        AchievementData contentData = achievementData_.achievementDataList_.Find(delegate (AchievementData param)
        {
            return param.achievementType_.ToString().Equals(achievementType);
        }
        );

        completeCount = contentData.achievementInfomation_[step].completeCount_;

        // The text entries are localization keys resolved through DataManager.
        title = DataManager.Manager.GetVaule(contentData.achievementInfomation_[step].challengeTitle_);

        string subTitle = contentData.achievementInfomation_[step].challengeTitleSub_;
        if (!string.IsNullOrEmpty(subTitle))
        {
            // A sub-title that is itself a known key is localized first; otherwise it is used
            // literally. It then fills the title's {0} placeholder through string.Format.
            if (DataManager.Manager.HasKey(subTitle))
            {
                subTitle = DataManager.Manager.GetVaule(subTitle);
            }
            title = string.Format(title, subTitle);
        }

        message = DataManager.Manager.GetVaule(contentData.achievementInfomation_[step].challengeMessage_);

        string messageSub = contentData.achievementInfomation_[step].challengeMessageSub_;
        if (!string.IsNullOrEmpty(messageSub))
        {
            if (DataManager.Manager.HasKey(messageSub))
            {
                messageSub = DataManager.Manager.GetVaule(messageSub);
            }
            // The message follows the same rule as the title.
            message = string.Format(message, messageSub);
        }

        // Reward amount of the current step only.
        rewardCount = contentData.achievementInfomation_[step].rewardCount_;
    }

    /// <summary>
    /// 업적 달성 가능한 항목
    /// </summary>
    /// <param name="achievementGroup"></param>
    public bool IsCompletePossibleItem(EnumClass.AchievementGroup achievementGroup)
    {
        // Scans definitions in list order and returns true at the first one in the group whose
        // current step is reached but not all rewarded; returns false when there is none.
        for (int index = 0; index < achievementData_.achievementDataList_.Count; index++)
        {
            if (achievementData_.achievementDataList_[index].achievementGroup_ == achievementGroup)
            {
                EnumClass.AchievementType achievementType = achievementData_.achievementDataList_[index].achievementType_;

                AchievementSaveData recordData = this.AchievementSaveDataContainer[achievementType.ToString()];
                if (recordData.IsTakeAllReward)
                {
                    continue;
                }

                var step = recordData.Step;
                var recordValue = recordData.totalCount_;
                var completeCount = achievementData_.achievementDataList_[index].achievementInfomation_[step].completeCount_;

                // A count synced from the server for a later step can pass the current step's target.
                if (completeCount <= recordValue)
                {
                    return true;
                }
            }
        }

        return false;
    }

    #endregion

    #region 업적 서비스
    /// <summary>
    /// Google Play sign-in state; it gates only the Play Games reports, not the server calls.
    /// </summary>
    private bool IsLogin()
    {
        return GooglePlayGameServiceManager.Manager.IsLogin;
    }

    /// <summary>
    /// index is the AchievementType's integer value and picks the Play ID from
    /// AchievementList.achievementList, so that list has to follow the enum's order.
    /// </summary>
    private void SendAchievementService(int index, EnumClass.AchievementGroup achievementGroup, int step)
    {
        // A challenge advances its Play achievement by one increment per completed step; other
        // groups report 100 percent progress. Both callbacks ignore the result.
        if (achievementGroup == EnumClass.AchievementGroup.challenge)
        {
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).IncrementAchievement(
                AchievementList.achievementList[index], 1, (bool success) =>
            {
            });
        }
        else
        {
            Social.ReportProgress(AchievementList.achievementList[index], 100.0f, (bool success) =>
            {
            });
        }
    }
    #endregion
}
