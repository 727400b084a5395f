/*
 * Shows the daily stamp card from the MaldivesStamp singleton, or closes at once when there is no
 * stamp data. OnCreate builds one list item per reward row and grows the background to fit the
 * extra rows. When the _isConfirm flag from the intent is false, OnCreateCompleted marks the
 * newest stamp and reveals the button, and the button click then opens the earned reward popup.
 * With _isConfirm set, the card is only shown for viewing and the button just closes it.
 */
using System.Collections.Generic;
using UnityEngine;
using Marlboro.Xml;
using Marlboro.StringTable;
using MaldivesUnity;

public class UIStampPopup : UIPopupActivity
{
	[SerializeField]
	UITable 	_table			= null;
	[SerializeField]
	UILabel 	_title			= null;
	[SerializeField]
	UISprite	_background		= null;
	[SerializeField]
	GameObject	_button 		= null;
	[SerializeField]
	int			_revisionY		= 0;

	List<UIStampListItem>		_stampList		= new List<UIStampListItem>();
	bool						_isConfirm		= false;

	public override void OnCreate (Intent it)
	{
		if (CheckClosePopup ())
		{
			MonoSingleton<UIPopupManager>.instance.ClosePopup ();
			return;
		}

		// Missing key leaves the popup in result mode (false).
		if (it.Contains ("CONFIRM"))
			_isConfirm = (bool)it["CONFIRM"];

		InitUIData ();
		InitListItem ();
		InitResize ();
	}

	public override void OnCreateCompleted ()
	{
		base.OnCreateCompleted ();

		if (_isConfirm == false)
			OnStampResult ();
	}

	public override void OnClose ()
	{
	}

	void InitUIData()
	{
		if (_title != null)
			_title.text = MaldivesStamp.Instance.stampInfo.StampTitle;

		if (_isConfirm == true)
		{
			if (_button != null)
				_button.SetActive (true);
		}
	}

	void InitListItem()
	{
		List<Marlboro.Stamp.StampRewardItemInfo> rewardInfo = MaldivesStamp.Instance.stampInfo.RewardInfo;
		if (rewardInfo.Count <= 0 || _table == null)
			return;

		for (int i = 0; i < rewardInfo.Count; ++i)
		{
			// The prefab is chosen per column, so the whole card is built in order with index i
			// matching reward i.
			UIStampListItem item = GameObjectUtils.AttatchObject<UIStampListItem>(_table.transform, GetStampPathName(i));

			item.Init (rewardInfo [i], _isConfirm);
			
			_stampList.Add (item);
		}

		_table.Reposition ();
	}

	void InitResize()
	{
		// Needs at least one built item, because the row height is read from the first one.
		if (_background == null || _stampList.Count <= 0 || _stampList[0] == null)
			return;

		UIWidget background = _background.GetComponent<UIWidget> ();
		if (background == null)
			return;

		int itemHeight = _stampList [0].GetComponentInChildren<UIWidget> ().height + _revisionY;

		// The base background is taken to already fit one row, so only the rows past the first are
		// added.
		background.height += GetLineCount () * itemHeight;
	}

	void OnStampResult()
	{
		UIStampListItem curItem = CurStampItem ();
		if (curItem == null)
			return;

		curItem.OnResult ();

		if (_button != null)
			_button.SetActive (true);
	}

	string GetStampPathName(int index)
	{
		// Column is zero-based while stampSpecialLine is compared as one-based; with a limit of 7
		// and a special line of 7, indices 6, 13, 20 get the special prefab.
		int column = index % MaldivesStamp.columnLimit;
		string prefabName = ((column == MonoSingleton<Constants>.instance.stampSpecialLine - 1) ? "UIStampSpecialListItem" : "UIStampNormalListItem");

		return MonoSingleton<Constants>.instance.GetPrefabPath (eUISourceType.LISTITEM, prefabName);
	}

	int GetLineCount()
	{
		// A single row or less needs no extra height.
		if (_stampList.Count <= MaldivesStamp.columnLimit)
			return 0;

		// Rounds up: 12 stamps at 5 per row give 2 full rows plus a remainder, so 3 rows, minus 1
		// returns 2.
		int lineCount = _stampList.Count / MaldivesStamp.columnLimit;
		if (_stampList.Count % MaldivesStamp.columnLimit > 0)
			++lineCount;

		lineCount -= 1;

		return lineCount;
	}

	UIStampListItem CurStampItem()
	{
		// The stamp count is one-based, so a count of 3 picks item index 2; a count of 0 or past
		// the list returns null.
		int curIndex = (int)MaldivesStamp.Instance.userStampCount - 1;
		if (_stampList == null || curIndex < 0 || curIndex >= _stampList.Count)
			return null;
		
		return _stampList [curIndex];
	}

	// callback methods

	public void OnButtonClick()
	{
		MonoSingleton<UIPopupManager>.instance.ClosePopup();

		if (_isConfirm == true)
			return;
		
		UIStampListItem curItem = CurStampItem ();
		// The reward popup needs the newest item's reward; without it the click only closes.
		if (curItem == null || curItem.commonReward == null)
			return;

		UIPopupUtil.ShowRewardPopup(curItem.commonReward
		                            , BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_AttendCheckResult_Title")
		                            , BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_AttendCheckResult_Desc")
		                            , null
		                            , true);
	}

	bool CheckClosePopup()
	{
		if (MaldivesStamp.Available == false
		    || MaldivesStamp.Instance.stampInfo == null
		    || MaldivesStamp.Instance.stampItems == null
		    || MaldivesStamp.Instance.stampItems.Count <= 0)
			return true;

		return false;
	}
}
