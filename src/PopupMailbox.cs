/*
 * Builds a mailbox popup with three tabs of rows: hearts, rewards and notices. Init fills the
 * labels, shows the Facebook-link panel when the player is not logged in, calls SyncMailbox and
 * hides the new icons and the empty-mail text. onMailGet, onRewardGet and onNoticeGet instantiate
 * row prefabs under each tab's content parent and record them in per-tab lists. The claim
 * callbacks remove rows and report the remaining counts to GameManager. The tab handlers switch
 * the visible panel, store the current count to clear that tab's new icon, and show the empty text
 * when the tab has no rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using TMPro;
using Server;
using Server.Response;

public class PopupMailbox : PopupNormal
{
	[SerializeField]
	protected TabButtonController	tabButtonController_;
	
	[SerializeField]
	protected TextMeshProUGUI		tabButtonText01_;
	
	[SerializeField]
	protected TextMeshProUGUI		tabButtonText02_;
	
	[SerializeField]
	protected TextMeshProUGUI		tabButtonText03_;
	
	[SerializeField]
	protected TextMeshProUGUI		adviceText_;
	
	[SerializeField]
	protected TextMeshProUGUI		faceBookText_;

	[SerializeField]
	protected TextMeshProUGUI		noMailText_;
	
	/// <summary>
	/// Toggles only the component's enabled flag, so the text keeps its layout. Every tab switch
	/// first sets it false, then sets it true again only for an empty tab.
	/// </summary>
	protected bool IsShhowNoMailText
	{
		get { return noMailText_.enabled; }
		set { noMailText_.enabled = value; }
	}

	// Facebook
	[SerializeField]
	protected GameObject			facebookInterlocked_;
	
	[SerializeField]
	protected GameObject			heartsGameObject_;

	[SerializeField]
	protected GameObject			rewardGameObject_;

	[SerializeField]
	protected GameObject			noticeGameObject_;

	[SerializeField]
    protected Transform             contentHeartParent_;

	[SerializeField]
    protected GameObject            contentHeartItem_;

	[SerializeField]
    protected Transform             contentRewardParent_;

	[SerializeField]
    protected GameObject            contentRewardItem_;

	[SerializeField]
    protected Transform             contentNoticeParent_;	

	[SerializeField]
    protected GameObject            contentNoticeItem_;

	[SerializeField]
	protected Image					heartNewIcon_;

	[SerializeField]
	protected Image					rewardNewIcon_;

	[SerializeField]
	protected Image					noticeNewIcon_;	

	/// <summary>
	/// Row components in the order they were added, one list per tab. OnDestroy sets all three to
	/// null, and the three get callbacks return early when their list is null.
	/// </summary>
	private List<MailHeartItem> 	mailHeartList_ = new List<MailHeartItem>();
	private List<MailRewardItem> 	mailRewardList_ = new List<MailRewardItem>();
    private List<MailNoticeItem> 	mailNoticeList_ = new List<MailNoticeItem>();

	/// <summary>
	/// Last server lists. Unlike the row lists, these hold data items, and the claim callbacks
	/// remove from them to work out the remaining counts passed to GameManager.
	/// </summary>
	private List<Mail> mailList;
	private List<Reward> rewardList;

	private List<Notice> noticeList;

	public override bool Init( Metadata metadata )
	{
		// If the base popup refuses the metadata, nothing below runs and the caller gets false.
		if (!base.Init(metadata)) {
			return false;
		}

		// A tab label is overwritten only when the metadata has the key and the text component is
		// assigned; otherwise the prefab's text stays.
		if( metadata["tabButtonText01"] != null && tabButtonText01_ )		tabButtonText01_.text = metadata["tabButtonText01"].ToString();
		if( metadata["tabButtonText02"] != null && tabButtonText02_ )		tabButtonText02_.text = metadata["tabButtonText02"].ToString();
		if( metadata["tabButtonText03"] != null && tabButtonText03_ )		tabButtonText03_.text = metadata["tabButtonText03"].ToString();

		SetText();

		//	페이스북 로그인 여부에 따른 팝업 유/무
		if (!ServerManager.instance.IsFacebookLoggedIn())
		{
			/// 미연동 상태 popup = true
			facebookInterlocked_.SetActive(true);
		}
		else
		{	
			/// 연동된 계정
			facebookInterlocked_.SetActive(false);
		}
		
		// Init adds no rows itself, so every tab stays empty until the matching get callback runs.
		ServerManager.instance.SyncMailbox();

		heartNewIcon_.enabled = false;
		rewardNewIcon_.enabled = false;
		noticeNewIcon_.enabled = false;
		IsShhowNoMailText = false;

		return true;
	}

	void SetText()
	{
		if (adviceText_ != null)
		{
			adviceText_.text = DataManager.instance.GetVaule("heart_label2");
		}

		if (faceBookText_ != null)
		{
			faceBookText_.text = DataManager.instance.GetVaule("facebook_interlocked");
		}

		if (noMailText_ != null)
		{
			noMailText_.text = DataManager.instance.GetVaule("mail_nonemsg");
		}
	}

	void OnDestroy()
	{
		// The lists are emptied before being set to null, so a late get callback finds null and
		// adds no rows to a destroyed popup.
		mailHeartList_.RemoveRange(0, mailHeartList_.Count);
		mailHeartList_ = null;
		mailRewardList_.RemoveRange(0, mailRewardList_.Count);
		mailRewardList_ = null;
		mailNoticeList_.RemoveRange(0, mailNoticeList_.Count);
		mailNoticeList_ = null;
	}

	#region 리스트 추가 (하트/보상/고지)

	/// <summary>
	/// One row shows up to five mails, one thumbnail slot per index, as onMailGet slices them. The
	/// type argument is not read here.
	/// </summary>
	public void AddItemHeart(List<Mail> mails, MailType type)
	{
		GameObject go = Instantiate(contentHeartItem_);
		Transform trans = go.transform;
		trans.SetParent(contentHeartParent_);
		// SetParent keeps the world transform by default, so scale and local position are reset to
		// fit the new row into the content layout.
		trans.localScale = Vector3.one;
		trans.localPosition = Vector3.zero;

		MailHeartItem item = trans.GetComponent<MailHeartItem>();
		for (int i = 0; i < mails.Count; ++i)
		{
			Mail m = mails[i];
			item.SetThumbnail(i, m.sender.picture);
            item.MailList.Add(m);
		}
		item.ResetMessage();
		// The badge shows how many mails this row holds; for a group of three it reads "3".
		item.HeartCount = mails.Count.ToString();

		mailHeartList_.Add(item);
	}

	/// <summary>
	/// Picks the row message from reward.type. A type that matches no branch leaves the prefab's
	/// message unchanged.
	/// </summary>
	public void AddItemReward(Reward reward)
	{
		GameObject go = Instantiate(contentRewardItem_);
		Transform trans = go.transform;
		trans.SetParent(contentRewardParent_);
		trans.localScale = Vector3.one;
		trans.localPosition = Vector3.zero;

		MailRewardItem item = trans.GetComponent<MailRewardItem>();

		if (reward.type == "daily")
			item.Message = DataManager.instance.GetVaule("mail_msg_002");
		else if (reward.type == "return")
			item.Message = DataManager.instance.GetVaule("mail_msg_003");
		else if (reward.type == "bug")
			item.Message = DataManager.instance.GetVaule("mail_msg_004");
		else if (reward.type == "server")
			item.Message = DataManager.instance.GetVaule("mail_msg_005");
		else if (reward.type == "pay")
			item.Message = DataManager.instance.GetVaule("mail_msg_006");
		else if (reward.type == "event")
			item.Message = DataManager.instance.GetVaule("mail_msg_001");
        else if (reward.type.Equals("heart"))
        {
            // For "heart" rewards, ObjectId must spell an E_NOTI member name; Enum.Parse throws
            // ArgumentException otherwise. The three listed members each map to their own push
            // message key.
            NotificationManager.E_NOTI noti = (NotificationManager.E_NOTI)Enum.Parse( typeof(NotificationManager.E_NOTI), reward.ObjectId );

            string messageKey = string.Empty;

            switch (noti)
            {
                case NotificationManager.E_NOTI._HEART_0840:
                    messageKey = "push_msg_008";
                    break;

                case NotificationManager.E_NOTI._HEART_1320:
                    messageKey = "push_msg_009";
                    break;

                case NotificationManager.E_NOTI._HEART_1930:
                    messageKey = "push_msg_010";
                    break;
            }   

            item.Message = DataManager.instance.GetVaule( messageKey );
        }

		item.GemCount = reward.money.ToString();
		// The row keeps the reward so that onRewardClaim and DeleteRewardMailHeart can match it by
		// ObjectId.
		item.Reward = reward;
	
		mailRewardList_.Add(item);
	}

	public void AddItemNotice(Notice notice)
	{
		GameObject go = Instantiate(contentNoticeItem_);
		Transform trans = go.transform;
		trans.SetParent(contentNoticeParent_);
		trans.localScale = Vector3.one;
		trans.localPosition = Vector3.zero;

        // The game language enum is cast to the language-code enum and its name is used as the key
        // into the notice's localized title and contents.
        string languageCode = ((EnumClass.EnumLanguageCode)GameManager.instance.Language).ToString(); // 비교코드

        string title = notice.getTitle(languageCode);
        string message = notice.getContents(languageCode) + "\n";

        // When the notice has no title in the current language, both title and contents switch to
        // the "eng" versions, so the two always come from the same language.
        if (string.IsNullOrEmpty(title))
        {
            title = notice.getTitle("eng");
            message = notice.getContents("eng") + "\n";
        }

		MailNoticeItem item = trans.GetComponent<MailNoticeItem>();
        
		// Arabic text is passed through DataManager.ArabicString before it is shown.
		if( GameManager.instance.Language == EnumClass.EnumLanguage.arabic ) {
			title = DataManager.instance.ArabicString(title);
			message = DataManager.instance.ArabicString(message); //사우디 공지사항 추가.
		}

		item.Title = title;
		item.Message = message;

		mailNoticeList_.Add(item);
	}

	#endregion

	#region 탭 버튼 터치

	/// <summary>
	/// The three tab handlers follow the same steps with index 0, 1 and 2. This one is for hearts.
	/// </summary>
	public void TouchTabButton01()
	{
		IsShhowNoMailText = false;

		// The controller is looked up on this GameObject only when the serialized reference is
		// missing, and then cached.
		if (tabButtonController_ == null) {
			tabButtonController_ = GetComponent<TabButtonController>();
		}

		tabButtonController_.SelectTabButton(0);

		// 밑줄 문제 해결 
		LocalizeText[] tTexts = heartsGameObject_.GetComponentsInChildren<LocalizeText>();

		foreach (LocalizeText child in tTexts) {
			child.ReserOutlineMaterial();
		}

		SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

		heartsGameObject_.SetActive(true);
		rewardGameObject_.SetActive(false);
		noticeGameObject_.SetActive(false);

		// Viewing the tab marks its mail as seen: the current heart count is saved before the icon
		// is hidden.
		if (heartNewIcon_.enabled)
		{
			GameManager.instance.SetHeartMailCount(GameManager.instance.CurrentHeartMailCount);
			heartNewIcon_.enabled = false;
		}

		// While the Facebook panel is active, the empty-mail text stays hidden even when there are
		// no heart rows.
		if (!facebookInterlocked_.activeInHierarchy && mailHeartList_.Count == 0)
		{
			IsShhowNoMailText = true;
		}
	}

	public void TouchTabButton02()
	{
		IsShhowNoMailText = false;
		
		if (tabButtonController_ == null) {
			tabButtonController_ = GetComponent<TabButtonController>();
		}

		tabButtonController_.SelectTabButton(1);

		// 밑줄 문제 해결 
		LocalizeText[] tTexts = rewardGameObject_.GetComponentsInChildren<LocalizeText>();

		foreach (LocalizeText child in tTexts) {
			child.ReserOutlineMaterial();
		}

		SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

		heartsGameObject_.SetActive(false);
		rewardGameObject_.SetActive(true);
		noticeGameObject_.SetActive(false);

		if (rewardNewIcon_.enabled)
		{
			// Saves rewardList.Count, the server rewards only. Rewards from NotificationManager
			// are not counted.
			GameManager.instance.SetRewardMailCount(rewardList.Count);
			rewardNewIcon_.enabled = false;
		}

		if (mailRewardList_.Count == 0)
		{
			IsShhowNoMailText = true;
		}
	}

	public void TouchTabButton03()
	{
		IsShhowNoMailText = false;

		if (tabButtonController_ == null) {
			tabButtonController_ = GetComponent<TabButtonController>();
		}

		tabButtonController_.SelectTabButton(2);

		// 밑줄 문제 해결 
		LocalizeText[] tTexts = noticeGameObject_.GetComponentsInChildren<LocalizeText>();

		foreach (LocalizeText child in tTexts) {
			child.ReserOutlineMaterial();
		}

		SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

		heartsGameObject_.SetActive(false);
		rewardGameObject_.SetActive(false);
		noticeGameObject_.SetActive(true);

		if (noticeNewIcon_.enabled)
		{
			// Notices are marked as seen by the stored creation time rather than by a count.
			GameManager.instance.SetNoticeMailCreationTime(GameManager.instance.CurrentNoticeCreationTime);
			noticeNewIcon_.enabled = false;
		}

		if (mailNoticeList_.Count == 0)
		{
			IsShhowNoMailText = true;
		}
	}

	#endregion
	#region new icon
	/// <summary>
	/// Recomputes all three icons from GameManager. It runs 0.5 seconds after a get callback has
	/// stored the current value for the open tab.
	/// </summary>
	void UpdateNewIcon()
	{
		Debug.Log("PopupMailbox => UpdateNewIcon");
		heartNewIcon_.enabled = GameManager.instance.IsNewHeartMail(GameManager.instance.CurrentHeartMailCount);		
		// While NotificationManager holds any rewards, the reward icon stays on whatever count is
		// stored.
		if(NotificationManager.Instance.rewardList.Count > 0)
		{
			Debug.Log(NotificationManager.Instance.rewardList.Count);
			rewardNewIcon_.enabled = true;
		}
		else
		{
			rewardNewIcon_.enabled = GameManager.instance.IsNewRewardMail(GameManager.instance.CurrentRewardMailCount);
		}
		noticeNewIcon_.enabled = GameManager.instance.IsNewNoticeMail(GameManager.instance.CurrentNoticeCreationTime);
	}
	#endregion

	#region Facebook Login

	public void TouchFacebookButton()
	{
		// If the server is not initialized or there is no network, only an offline message opens,
		// and it closes through CloseLastPopup.
		if( ServerManager.instance.Initialized() == false || Application.internetReachability == NetworkReachability.NotReachable  )
		{
			PopupManager.instance.OpenMessage(DataManager.instance.GetVaule("alert_offline"), PopupManager.instance.CloseLastPopup);
			
			return;
		}

		if (!ServerManager.instance.IsFacebookLoggedIn())
		{
			SoundManager.instance.PlaySound(EnumClass.EffectSound.ui_button, 1f, EnumClass.SoundChannel.System);

			ServerManager.instance.FacebookLogin();
			// The link panel is hidden as soon as login starts; errorLinkFacebook shows it again.
			facebookInterlocked_.SetActive(false);
		}
	}

	public void errorLinkFacebook(object data)
	{
		facebookInterlocked_.SetActive(true);
	}

	#endregion

	#region Callback (하트/보상/고지)

	/// <summary>
	/// Splits the heart mails by type and builds rows in groups of five. Mails of any other type
	/// are dropped.
	/// </summary>
	public void onMailGet(MailGet respMail)
	{
		mailList = respMail.mails;

		// The row list is null once OnDestroy has run.
		if (mailList == null || mailHeartList_ == null)
		{
			return;
		}

		/// 하트 타입별로 나누기
		List<Mail> mailHeart_Request = new List<Mail>();
		List<Mail> mailHeart_Send = new List<Mail>();
		
		for (int i = 0; i < mailList.Count; i++)
		{
			Mail mail = mailList[i];
			if (mail.type == MailType.HeartRequest)
			{
				mailHeart_Request.Add (mail);
			}
			else if (mail.type == MailType.HeartSend)
			{
				mailHeart_Send.Add (mail);
			}
		}	///	for(i)

		{
			// Chunking example: 12 request mails give j=5, 5, 2 at start=0, 5, 10, so three rows.
			// Zero mails add no row.
			int count = mailHeart_Request.Count;
			int start = 0;
			while(0 < count)
			{
				int j = 0;
				if (count < 5)
				{
					j = count;
					count = 0;
				}
				else
				{
					j = 5;
					count -= 5;
				}

				AddItemHeart(mailHeart_Request.GetRange(start, j), MailType.HeartRequest);

				start += j;
			}
		}	///	end scope

		{
			int count = mailHeart_Send.Count;
			int start = 0;
			while(0 < count)
			{
				int j = 0;
				if (count < 5)
				{
					j = count;
					count = 0;
				}
				else
				{
					j = 5;
					count -= 5;
				}

				AddItemHeart(mailHeart_Send.GetRange(start, j), MailType.HeartRequest);

				start += j;
			}
		}	///	end scope

		// When new heart mail arrives and the hearts tab is open, the count is stored at once and
		// the icons are recomputed later.
		heartNewIcon_.enabled = GameManager.instance.IsNewHeartMail(GameManager.instance.CurrentHeartMailCount);
		if (heartNewIcon_.enabled && heartsGameObject_.activeInHierarchy)
		{
			GameManager.instance.SetHeartMailCount(GameManager.instance.CurrentHeartMailCount);
			Invoke("UpdateNewIcon", 0.5f);
		}

		// The rows just added are counted, so the empty text shows only when the response held no
		// heart mails.
		if (!facebookInterlocked_.activeInHierarchy && heartsGameObject_.activeInHierarchy && mailHeartList_.Count == 0)
		{
			IsShhowNoMailText = true;
		}
	}

	/// <summary>
	/// data is the claimed mail id as a string. That mail is removed from its row, and the row is
	/// destroyed once it has no mails left.
	/// </summary>
	public void onMailClaim(object data)
	{
		string id = data.ToString();
		MailHeartItem find = FindHeartItem(id);
		if (find != null)
		{
			find.RemoveMailWithId(id);
			if (find.MailList.Count == 0)
			{
				mailHeartList_.Remove(find);
				Destroy(find.gameObject);
			}
		}
		// The server list is updated separately from the rows; the new list size becomes both the
		// received-mail count and the stored heart count.
		Mail m = mailList.Find(obj => obj.ObjectId == id);
		if (m != null)
		{
			mailList.Remove(m);
			GameManager.instance.ReceivedMail(EnumClass.EnumMailType.heart, mailList.Count);
			GameManager.instance.SetHeartMailCount(mailList.Count);
		}

		if (!facebookInterlocked_.activeInHierarchy && heartsGameObject_.activeInHierarchy && mailHeartList_.Count == 0)
		{
			IsShhowNoMailText = true;
		}

		UIManager.instance.UpdateDisplay();
	}

	public void errorMailClaim( object data )
	{
	}

	/// <summary>
	/// Adds the server rewards first and then NotificationManager's rewards, so both kinds of row
	/// share one tab.
	/// </summary>
	public void onRewardGet(RewardGet respReward)
	{
		rewardList = respReward.rewards;

		if (rewardList == null || mailRewardList_ == null)
		{
			return;
		}

		for (int i = 0; i < rewardList.Count; i++)
		{
			AddItemReward(rewardList[i]);
		}

		/// [ 신규 보상 리스트 준비 ]
		bool isReward = false;
		if(NotificationManager.Instance != null)
		{
			Debug.Log("notification reward : " + NotificationManager.Instance.rewardList.Count);
			List<Reward> notificationRewards = NotificationManager.Instance.rewardList;
			for(int i = 0; i < notificationRewards.Count; ++i)
			{
				AddItemReward(notificationRewards[i]);
			}
			isReward = notificationRewards.Count > 0;
		}

		// Pending notification rewards turn the icon on whatever reward count is stored.
		rewardNewIcon_.enabled = isReward
								|| GameManager.instance.IsNewRewardMail(GameManager.instance.CurrentRewardMailCount);

		if (rewardNewIcon_.enabled && rewardGameObject_.activeInHierarchy)
		{
			// Only the server reward count is stored, so the notification rewards still appear in
			// the row list.
			GameManager.instance.SetRewardMailCount(rewardList.Count);
			Invoke("UpdateNewIcon", 0.5f);
		}
	}

	public void errorRewardGet(object data)
	{
	}

	/// <summary>
	/// data is the reward ObjectId; the row and the server list entry are matched and removed
	/// independently.
	/// </summary>
	public void onRewardClaim(object data)
	{
		string id = data.ToString();

		MailRewardItem reward = mailRewardList_.Find(obj => obj.Reward.ObjectId == id);
		if (reward != null)
		{
			mailRewardList_.Remove(reward);
			Destroy(reward.gameObject);
		}

		Reward r = rewardList.Find(obj => obj.ObjectId == id);
		if (r != null)
		{
			rewardList.Remove(r);
			GameManager.instance.ReceivedMail(EnumClass.EnumMailType.reward, rewardList.Count);
			GameManager.instance.SetRewardMailCount(rewardList.Count);
		}

		// The empty text is shown only when the rewards tab is the visible one.
		if (mailRewardList_.Count == 0 && rewardGameObject_.activeInHierarchy)
		{
			IsShhowNoMailText = true;
		}
	}

	public void errorRewardClaim(object data)
	{
	}

	// 공지사항 여러개가 있을 수 있으므로 리스트를 관리해야겠지요.
	//공지사항에 대한 응답.
	public void onNoticeGet(NoticeGet respNotice)
	{
		noticeList = respNotice.notices;

		// A response with no list, or one arriving after OnDestroy has set the row list to null,
		// adds no rows.
		if (noticeList == null || mailNoticeList_ == null)
		{
			return;
		}
		for (int i = 0; i < noticeList.Count; i++)
		{
			AddItemNotice(noticeList[i]);
		}

		// Same flow as the other two tabs, but keyed on the current notice creation time.
		noticeNewIcon_.enabled = GameManager.instance.IsNewNoticeMail(GameManager.instance.CurrentNoticeCreationTime);
		if (noticeNewIcon_.enabled && noticeGameObject_.activeInHierarchy)
		{
			GameManager.instance.SetNoticeMailCreationTime(GameManager.instance.CurrentNoticeCreationTime);
			Invoke("UpdateNewIcon", 0.5f);
		}
	}

	public void errorNoticeGet(object data)
	{
	}

	#endregion

	/// <summary>
	/// Returns the first heart row that holds a mail with this id, or null when no row holds it.
	/// </summary>
	MailHeartItem FindHeartItem(string id)
	{
		MailHeartItem ret = null;
		for (int i = 0; i < mailHeartList_.Count; ++i)
		{
			if (mailHeartList_[i].ContainsMailWithId(id))
			{
				ret = mailHeartList_[i];
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// A row that is not in the list is only logged. Either way, the server reward count is stored
	/// again and the empty text is updated.
	/// </summary>
	public void DeleteRewardMailHeart(MailRewardItem item){
		//need to delete notification data
		if(mailRewardList_.Contains(item))
		{
			// The reward is first removed from NotificationManager, then the row is dropped from
			// the list and destroyed.
			NotificationManager.Instance.DeleteRepeatReward(item.Reward);
			mailRewardList_.Remove(item);
			Destroy(item.gameObject);
		}
		else
		{
			Debug.Log("Failed to delete mail");
		}
		GameManager.instance.SetRewardMailCount(rewardList.Count);
		 if (mailRewardList_.Count == 0 && rewardGameObject_.activeInHierarchy)
		{
			IsShhowNoMailText = true;
		}
	}
	
}
