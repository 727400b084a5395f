/*
 * Shows a mail popup with two tabs: gift mail, and the join requests the player's clan has
 * received. Creating the popup opens the mail tab, shows a loading message and starts a coroutine
 * that waits one fixed update and then asks MaldivesMailPost to load. Its callback filters and
 * sorts the downloaded mail into cachedMailList and sizes the recycling scroll view, which calls
 * back to fill each visible row. Read-all sends a subset of the cached list and reloads
 * afterwards. Cancelling first sends any pending clan join history deletions, and closes only once
 * that request answers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Marlboro;
using Marlboro.Xml;
using Marlboro.Box;
using Marlboro.Rewards;
using Marlboro.Mail;
using Marlboro.GameItem;
using Marlboro.StringTable;
using MaldivesUnity;
using Assets.Scripts.Maldives_PH2;

public class UIMailPopup : UIPopupActivity
{
	[SerializeField]
	private UISprite _loadingProgress;

	[SerializeField]
	private UILabel _nothingMessage;

	[SerializeField]
	private TCImageButton _btnReadAll;

	[SerializeField]
	private GameObject _mailParentObj;

	[SerializeField]
	private GameObject _clanMailParentObj;

	[SerializeField]
	private UIRecyclingScrollView _mailScrollView;

	[SerializeField]
	private UIRecyclingScrollView _clanMailScrollView;

	[SerializeField]
	private UITabButton _clanPostTabBtn;

	[SerializeField]
	private UITabButton _presentPostTabBtn;

	[SerializeField]
	private GameObject _clanMailNothingMsg;

	/// <summary>
	/// Filtered and sorted copy of the downloaded mail; the scroll view's row indices point into
	/// it. It stays null until the first download result arrives.
	/// </summary>
	private List<MailData> cachedMailList;

	/// <summary>
	/// Member indices whose join history is deleted on cancel; cleared on each OnCreate.
	/// </summary>
	private List<long> deleteClanJoinRecvMemberIdxList = new List<long>();

	private static MailOrderComparer _MailOrderComp = new MailOrderComparer();

	private class MailOrderComparer : IComparer<MailData>
	{
		/// <summary>
		/// Arguments are swapped so the sort runs in descending order: MailIdx 12 comes before 7.
		/// </summary>
		public int Compare(MailData a, MailData b)
		{
			return b.MailIdx.CompareTo(a.MailIdx);
		}
	}

	public override void OnCreate(Intent it)
	{
		deleteClanJoinRecvMemberIdxList.Clear();

		// On a fresh popup cachedMailList is null, so this leaves read-all disabled until the
		// download result enables it.
		OnMailTab();

		ShowLoadingProgress();
		StartCoroutine(RefreshMailList());

		if (MonoSingleton<GameItemManager>.available == true)
		{
			MonoSingleton<GameItemManager>.instance.needRefreshReward = false;
		}
	}

	public override void OnClose()
	{

	}

	public override void OnCancel()
	{
		if (deleteClanJoinRecvMemberIdxList.Count > 0)
		{
			// base.OnCancel runs inside the callback, so the popup stays open until the server
			// answers. The result is not checked, so it closes on failure too.
			ClanService.DeleteClanJoinRecvHistory(deleteClanJoinRecvMemberIdxList, delegate (MaldivesResult result)
			{
				ClearMail();
				base.OnCancel();
			});
		}
		else
		{
			ClearMail();
			base.OnCancel();
		}
	}

	void ShowLoadingProgress()
	{
		_nothingMessage.cachedGameObject.SetActive(true);
		_loadingProgress.cachedGameObject.SetActive(true);

		_nothingMessage.text = StringTable.Instance.GetItem("Popup_NewsPaper_PaperListLoadingGuide");
	}

	void ShowNothingMessage()
	{
		_nothingMessage.cachedGameObject.SetActive(true);
		_loadingProgress.cachedGameObject.SetActive(false);

		_nothingMessage.text = StringTable.Instance.GetItem("Popup_NewsPaper_PaperListNoneGuide");
	}

	IEnumerator RefreshMailList()
	{
		// LoadMail is called one fixed update after the coroutine starts, not during OnCreate
		// itself.
		yield return new WaitForFixedUpdate();

		MaldivesMailPost.Instance.LoadMail(OnMailDownloadResult);
	}

	void Refresh()
	{
		// Passed to every row as its refresh action: it reloads mail and scrolls back to the
		// start.
		StartCoroutine(RefreshMailList());

		_mailScrollView.ResetPosition();
	}

	void OnMailDownloadResult(MaldivesResult result)
	{
		try
		{
			// On failure the error popup is shown and the loading indicator stays up. If the popup
			// has been deactivated, the UI is left alone.
			if (result.isSuccess == false)
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
				return;
			}
			else if (false == gameObject.activeInHierarchy)
			{
				return;
			}

			_loadingProgress.gameObject.SetActive(false);
			_nothingMessage.cachedGameObject.SetActive(false);

			if(null == cachedMailList)
			{
				cachedMailList = new List<MailData>();
			}

			cachedMailList.Clear();

			List<MailData> mailList = MaldivesMailPost.Instance.MailList;

			if (null != mailList)
			{
				foreach (MailData mail in mailList)
				{
					// Friend AP gifts never appear here, and ad rewards are hidden while ads are
					// inactive.
					if (mail.MailSubType == MailSubType.GIFT_AP_FROM_FRIEND)
					{
						continue;
					}

					// 无广告账号不显示广告com奖励
					if (mail.MailSubType == MailSubType.PASSIVE_REWARD_FOR_AD && false == Champion.Advertisement.AdManager.instance.Active)
					{
						continue;
					}

					cachedMailList.Add(mail);
				}
			}

			cachedMailList.Sort(_MailOrderComp);

			if (null != cachedMailList && cachedMailList.Count > 0)
			{
				_mailScrollView.Initialization(cachedMailList.Count, OnChangeIndexCallback);
				// Dragging is enabled only when the rows overflow the view.
				_mailScrollView.enabled = _mailScrollView.IsNecessaryScrolling;

				_btnReadAll.isEnabled = true;
			}
			else
			{
				// An empty list shows the nothing message, removes old rows and disables read-all.
				ShowNothingMessage();
				
				ClearMail();

				_btnReadAll.isEnabled = false;
			}


		}
		catch (System.Exception e)
		{
			// Any exception is logged and replaced by the nothing message. The rows and the
			// read-all button keep their earlier state.
			Debug.LogException(e);
			ShowNothingMessage();
		}
	}

	void OnChangeIndexCallback(UIRecyclingListItem item, int index)
	{
		// Rows beyond the cached list are skipped: with 5 mails, index 5 is ignored.
		if (null != item && null != item.target && null != cachedMailList && cachedMailList.Count > 0 && cachedMailList.Count > index)
		{
			RefreshMailListItem(item.target, cachedMailList[index]);
		}
	}

	void RefreshMailListItem(GameObject target, MailData mailData)
	{
		if (null == mailData)
		{
			return;
		}

		UIMailListItem mailListItem = target.GetComponent<UIMailListItem>();

		if (null != mailListItem)
		{
			// The row gets the scroll view and Refresh so that claiming a single mail can reload
			// the list.
			mailListItem.CreateMailItem(mailData, _mailScrollView, Refresh);
		}
	}

	void ClearMail()
	{
		_mailScrollView.RemoveAll();
	}

	/// <summary>
	/// Returns null instead of an empty list. Types "P" and "W" stay out: mails of types I, P and W
	/// give a list of one.
	/// </summary>
	List<MailData> GetReadMailList()
	{
		if (null == cachedMailList || cachedMailList.Count == 0)
		{
			return null;
		}

		List<MailData> result = cachedMailList.FindAll(o => ((RewardItem)o.MailReward).TYPE != "P" && ((RewardItem)o.MailReward).TYPE != "W");

		if (null == result || result.Count == 0)
		{
			return null;
		}

		return result;
	}

	/// <summary>
	/// Counts mails of item type "I" whose GameItemTable entry has the given category; mails with
	/// no table entry are not counted.
	/// </summary>
	int GetCategoryItemCount(List<MailData> itemList, GameItemCategory category)
	{
		if (null == itemList || itemList.Count <= 0)
		{
			return 0;
		}

		int count = 0;

		GameItemData gameItemData = null;

		for (int i = 0; i < itemList.Count; i++)
		{
			if (itemList[i].RewardItemType != "I")
			{
				continue;
			}

			gameItemData = GameItemTable.Instance.GetItemData(itemList[i].RewardItemID);

			if (null != gameItemData && gameItemData.category == category)
			{
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// Read all: claims every mail of the list at once (not the ticket and glove-select ones).
	/// </summary>
	public void OnClickReadAll()
	{
		List<MailData> readList = GetReadMailList();
		if (readList == null)
		{
			return;
		}
		MaldivesMailPost.Instance.ReadAllMail(readList, OnReadAll);
	}

	void OnReadAll(MaldivesResult result, List<MailData> readList, List<GameItemReward> rewardList, Marlboro.UserData.ProfileData profile)
	{
		if (result.isSuccess == false)
		{
			UIPopupShortcut.CreateServerRequestFailed(result);
			return;
		}

		// cachedMailList still holds the list from before the read, because the reload only starts
		// below. Ticket ("P") mails are never sent by read-all, so finding one picks the message
		// variant for mail left unclaimed.
		bool ticketmail = false;

        for (int i = 0; i < cachedMailList.Count; i++)
        {
            if (cachedMailList[i] == null)
            {
				continue;
            }

			if (cachedMailList[i].RewardItemType == "P")
			{
				ticketmail = true;
				break;
			}
		}

		string title = ticketmail ? StringTable.Instance.GetItem("Popup_EveryMailReceived_Title") : StringTable.Instance.GetItem("Popup_EveryMailReceivedAll_Title");
		string msg = ticketmail ? StringTable.Instance.GetItem("Popup_EveryMailReceived_Desc") : StringTable.Instance.GetItem("Popup_EveryMailReceivedAll_Desc");

        UIPopupUtil.ShowCommonPopup(title, msg);

        MonoSingleton<GameItemManager>.instance.RefreshTimeLimitedStack();

        StartCoroutine(RefreshMailList());
	}

	/// <summary>
	/// The clan tab: the requests to join that the player's clan received, one note each (the nothing message when none).
	/// </summary>
	public void RefreshClanJoinRecvList()
	{
		ClanManager.instance.GetClanJoinRecvList(delegate (MaldivesResult result, List<Marlboro.Clan.ClanJoinHistoryInfo> joinList)
		{
			// The result is not checked. An empty list shows the nothing message, and each row is
			// filled from joinList at its index.
			_clanMailNothingMsg.SetActive(joinList.Count == 0);
			_clanMailScrollView.Initialization(joinList.Count, delegate (UIRecyclingListItem item, int index)
			{
				item.GetComponent<UIClanManagementWaitItem>().Init(joinList[index], null);
			});
		});
	}

	public void OnClanMailTab()
	{
		// Read-all belongs only to the mail tab, so here it is hidden and disabled.
		_btnReadAll.gameObject.SetActive(false);
		_btnReadAll.isEnabled = false;

		_clanPostTabBtn.isChecked = true;
		_presentPostTabBtn.isChecked = false;

		_mailParentObj.SetActive(false);
		_clanMailParentObj.SetActive(true);

		RefreshClanJoinRecvList();
	}

	public void OnMailTab()
	{
		_btnReadAll.gameObject.SetActive(true);
		// Re-enabled only when the cache already holds mail.
		_btnReadAll.isEnabled = null != cachedMailList && cachedMailList.Count > 0;

		_clanPostTabBtn.isChecked = false;
		_presentPostTabBtn.isChecked = true;

		_mailParentObj.SetActive(true);
		_clanMailParentObj.SetActive(false);

		_clanMailNothingMsg.SetActive(false);
	}
}
