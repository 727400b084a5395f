/*
 * Packs popup parameters into Intent key/value bags and hands them to UIPopupManager for immediate
 * display, or wraps them in PopupTask entries on SerialTaskManager so they appear one after
 * another. Most public methods fill fixed keys such as TITLE, CONTENTS, ON_OK and ON_CANCEL and
 * then funnel through ShowPopup, either directly or via the reward, send and common-popup helpers
 * that supply the popup name. The class holds no state of its own; the shared state lives in the
 * two manager singletons. Callbacks passed in are only stored in the intent, so whether and when
 * they run is up to the popup that reads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Marlboro.Box;
using Marlboro.Friend;
using Marlboro.Gacha;
using Marlboro.GameAuth;
using Marlboro.Rewards;
using Evdebex.Skill;
using Marlboro.StringTable;
using Marlboro.UserData;
using Marlboro.Xml;
using MaldivesUnity;
using UnityEngine;

public static class UIPopupUtil
{
	/// <summary>
	/// With isQueue false the popup goes straight to UIPopupManager. With true, the same PopupInfo
	/// is wrapped in a PopupTask with an ImmediateTrigger and default priority.
	/// </summary>
	public static void ShowPopup(string popupName, Intent it = null, bool showBackground = true, bool isQueue = false)
	{
		if (isQueue)
		{
			// Queued: shown in turn, once the popups queued before it have closed.
			MonoSingleton<SerialTaskManager>.instance.AddSerialTask(new PopupTask(new ImmediateTrigger(), SerialTaskPriority.Default, new PopupInfo(popupName, it, showBackground)));
			return;
		}
		// The immediate path does not wait for queued popups.
		MonoSingleton<UIPopupManager>.instance.ShowPopup(new PopupInfo(popupName, it, showBackground));
	}

	/// <summary>
	/// The address travels under the "URL" key. The popup is always shown at once, with its
	/// background.
	/// </summary>
	public static void ShowWebviewPopup(string url)
	{
		Intent it = new Intent();
		it.AddIntentData<string>("URL", url);
		ShowPopup("WebviewPopup", it, true);
	}

	/// <summary>
	/// A null or empty lllustPath falls back to the default coach illustration. Any other value is
	/// treated as a file name under the illustration folder, so "Coach012" becomes
	/// "Textures/Coach_illust/Coach012". Because the delegate call passes a CommonPopupType as its
	/// fourth argument, it resolves to the eight-parameter overload with OK_CANCEL and the stock
	/// yes/no colour IDs.
	/// </summary>
	public static void ShowlllustPopup(string title, string message, string lllustPath = "", UIPopupActivity.OnClickAction OnOK = null, UIPopupActivity.OnClickAction OnCancel = null)
	{
		if (string.IsNullOrEmpty(lllustPath))
		{
			lllustPath = "Textures/Coach_illust/CoachMesh_illust_Coach099";
		}
		else
		{
			lllustPath = string.Format("Textures/Coach_illust/{0}", lllustPath);
		}
		ShowlllustPopup(title, message, lllustPath, CommonPopupType.OK_CANCEL, OnOK, OnCancel, "Common_Popup_Button_Yes_Color", "Common_Popup_Button_No_Color");
	}

	/// <summary>
	/// Uses the same path rule as above but builds an OK-only popup. It stores an explicit null
	/// ON_CANCEL, sets a caller-supplied OK label and turns the close button on.
	/// </summary>
	public static void ShowIllustOKPopup(string title, string message, string OkName, string lllustPath, UIPopupActivity.OnClickAction OnOK = null)
	{
		if (string.IsNullOrEmpty(lllustPath))
		{
			lllustPath = "Textures/Coach_illust/CoachMesh_illust_Coach099";
		}
		else
		{
			lllustPath = string.Format("Textures/Coach_illust/{0}", lllustPath);
		}
		Intent it = new Intent();
		it.AddIntentData<string>("TITLE", title);
		it.AddIntentData<string>("CONTENTS", message);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", OnOK);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", null);
		it.AddIntentData<CommonPopupType>("POPUP_TYPE", CommonPopupType.OK);
		it.AddIntentData<string>("ON_OK_NAME", OkName);
		it.AddIntentData<string>("COACH_MESH_ILLUST", lllustPath);
		it.AddIntentData<bool>("SHOW_CLOSE_BUTTON", true);
		ShowPopup("CommonlllustPopup", it, true);
	}

	/// <summary>
	/// lllustPath is stored exactly as given, with no folder prefix or default added here. Direct
	/// callers must therefore pass the full resource path.
	/// </summary>
	public static void ShowlllustPopup(string title, string message, string lllustPath, CommonPopupType type = CommonPopupType.OK, UIPopupActivity.OnClickAction OnOK = null, UIPopupActivity.OnClickAction OnCancel = null, string yesColorID = "Common_Popup_Button_Yes_Color", string noColorID = "Common_Popup_Button_No_Color")
	{
		Intent it = new Intent();
		it.AddIntentData<string>("TITLE", title);
		it.AddIntentData<string>("CONTENTS", message);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", OnOK);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", OnCancel);
		it.AddIntentData<CommonPopupType>("POPUP_TYPE", type);
		it.AddIntentData<string>("YES_COLORID", yesColorID);
		it.AddIntentData<string>("NO_COLORID", noColorID);
		it.AddIntentData<string>("COACH_MESH_ILLUST", lllustPath);
		ShowPopup("CommonlllustPopup", it, true);
	}

	public static void ShowHelpPopup(HelpPopupType popupType, bool showBackground = true)
	{
		Intent it = new Intent();
		it.AddIntentData<HelpPopupType>("TYPE", popupType);
		ShowPopup("CommonHelpPopup", it, showBackground);
	}

	/// <summary>
	/// A missing intent or title is filled in. The keys are then assigned onto whatever intent was
	/// supplied, so any other keys the caller put there travel to CommonRewardPopup along with
	/// them.
	/// </summary>
	public static void ShowRewardPopup(GameItemReward rewardData, bool toMail, string title = null, Intent it = null, bool showBackground = true)
	{
		if (it == null)
		{
			it = new Intent();
		}
		if (title == null)
		{
			title = StringTable.Instance.GetItem("Popup_RewardConfrim_Title");
		}
		CommonReward reward = new CommonReward(rewardData);
		it["REWARD"] = reward;
		it["NAME"] = MarlboroExtension.GetRewardText(reward, "Popup_RewardConfrim_Label_Color", false);
		it["DESC"] = reward.GetRewardDesc();
		it["TITLE"] = title;
		it["SENDMAIL"] = toMail;
		ShowRewardPopup(it, showBackground);
	}

	/// <summary>
	/// This popup is always queued rather than shown at once. onAction is stored under both ON_OK
	/// and ON_CANCEL, so the same callback is handed over whichever button the popup reports.
	/// EFFECTON is set to true.
	/// </summary>
	public static void InsertRewardPopup(RewardItem reward, string title, string desc, UIPopupActivity.OnClickAction onAction = null, bool showBackground = true)
	{
		CommonReward commonReward = new CommonReward(reward);
		Intent it = new Intent();
		it.AddIntentData<CommonReward>("REWARD", commonReward);
		it.AddIntentData<string>("TITLE", title);
		it.AddIntentData<string>("DESC", desc);
		it.AddIntentData<string>("NAME", StringTable.Instance.Format("Popup_RewardConfrim_Label_Color", new object[] { MarlboroExtension.GetRewardText(reward, true) }));
		it.AddIntentData<bool>("EFFECTON", true);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", onAction);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", onAction);
		PopupTask task = new PopupTask(new ImmediateTrigger(), SerialTaskPriority.Default, new PopupInfo("CommonRewardPopup", it, true));
		MonoSingleton<SerialTaskManager>.instance.AddSerialTask(task);
	}

	/// <summary>
	/// A null invite, a null reward list or an empty reward list shows nothing. Every reward is
	/// converted, but only rewards[0] is displayed. Its text fills both NAME and the formatted
	/// DESC, and PREVREWARD is set to true.
	/// </summary>
	public static void ShowRewardPopup(FriendInviteData inviteData, bool showBackground = true)
	{
		if (inviteData == null || inviteData.Rewards == null || inviteData.Rewards.Count == 0)
		{
			return;
		}
		List<CommonReward> rewards = new List<CommonReward>();
		for (int i = 0; i < inviteData.Rewards.Count; i++)
		{
			rewards.Add(new CommonReward(inviteData.Rewards[i]));
		}
		if (rewards.Count == 0)
		{
			return;
		}
		string rewardText = MarlboroExtension.GetRewardText(rewards[0], "Popup_RewardConfrim_Label_Color", false);
		Intent it = new Intent();
		it.AddIntentData<CommonReward>("REWARD", rewards[0]);
		it.AddIntentData<string>("TITLE", StringTable.Instance.GetItem("Popup_FriendInviteRewardGet_Title"));
		it.AddIntentData<string>("DESC", StringTable.Instance.Format("Popup_FriendInviteRewardGet_Desc", new object[] { rewardText }));
		it.AddIntentData<string>("NAME", rewardText);
		it.AddIntentData<bool>("PREVREWARD", true);
		ShowRewardPopup(it, showBackground);
	}

	/// <summary>
	/// The product ID is written through the indexer. The buy callback goes under CLICK_BUY_BUTTON,
	/// not ON_OK.
	/// </summary>
	public static void ShowCRMSlotPopup(int id, UIShopProductCRM.OnClickAction onAction = null)
	{
		Intent it = new Intent();
		it["PRODUCT_ID"] = id;
		it.AddIntentData<UIShopProductCRM.OnClickAction>("CLICK_BUY_BUTTON", onAction);
		ShowPopup("UICRMPackPopup", it, true);
	}

	/// <summary>
	/// Queues one reward popup per item and does nothing for a null or empty list. All of them
	/// share the same title.
	/// </summary>
	public static void InsertRewardPopup(List<RewardItem> rewards, UIPopupActivity.OnClickAction onAction = null, bool showBackground = true)
	{
		if (rewards == null || rewards.Count == 0)
		{
			return;
		}
		string title = StringTable.Instance.GetItem("Popup_RewardConfrim_Title");
		// The loop walks backwards, so with rewards [A, B, C] the tasks are queued C, B, A. Under
		// the in-turn order of the queue, A is shown last.
		for (int i = rewards.Count - 1; i >= 0; i--)
		{
			Intent it = new Intent();
			CommonReward reward = new CommonReward(rewards[i]);
			it["REWARD"] = reward;
			it["TITLE"] = title;
			it["DESC"] = reward.GetRewardDesc();
			it["NAME"] = MarlboroExtension.GetRewardText(reward, "Popup_RewardConfrim_Label_Color", false);
			// Only the element at index 0 gets onAction, and it is queued last. The callback is
			// therefore attached to the final popup of the batch, and only to its OK.
			if (i == 0)
			{
				it["ON_OK"] = onAction;
			}
			PopupTask task = new PopupTask(new ImmediateTrigger(), SerialTaskPriority.Default, new PopupInfo("CommonRewardPopup", it, showBackground));
			MonoSingleton<SerialTaskManager>.instance.AddSerialTask(task);
		}
	}

	/// <summary>
	/// Takes an already built CommonReward. title and rewardDesc are used as given, with no
	/// string-table lookup; only NAME is derived from the reward.
	/// </summary>
	public static void ShowRewardPopup(CommonReward reward, string title, string rewardDesc, Intent it = null, bool showBackground = true)
	{
		if (it == null)
		{
			it = new Intent();
		}
		it["TITLE"] = title;
		it["DESC"] = rewardDesc;
		it["NAME"] = MarlboroExtension.GetRewardText(reward, "Popup_RewardConfrim_Label_Color", false);
		it["REWARD"] = reward;
		ShowRewardPopup(it, showBackground);
	}

	/// <summary>
	/// message is a string-table key resolved through GetItem, not literal text. The friend is cast
	/// to ProfileBase to read UserName, and the whole FriendProfileData is stored under FriendData.
	/// </summary>
	public static void ShowSendSocialFriendPointPopup(FriendProfileData friend, string message, UIPopupActivity.OnClickAction OnOk = null, UIPopupActivity.OnClickAction OnCancel = null, bool showbackground = true)
	{
		Intent it = new Intent();
		it.AddIntentData<string>("TITLE", StringTable.Instance.GetItem("Popup_Globalfriendmenu_Giftfriendspoint_Facebook_Title"));
		it.AddIntentData<string>("NAME", StringTable.Instance.Format("Popup_FriendPointSend_ReceiveName", new object[] { ((ProfileBase)friend).UserName }));
		it.AddIntentData<string>("SENDTYPELABEL", StringTable.Instance.GetItem("Popup_FriendPointSend_ReceiveGuide"));
		it.AddIntentData<string>("DESC", StringTable.Instance.GetItem(message));
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", OnOk);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", OnCancel);
		it.AddIntentData<FriendProfileData>("FriendData", friend);
		ShowSendMailPopup(it, showbackground);
	}

	/// <summary>
	/// Unlike the social variant, DESC here is computed from the friend by GetSendPointMailString
	/// rather than looked up from a key.
	/// </summary>
	public static void ShowSendFriendPointPopup(FriendProfileData friend, UIPopupActivity.OnClickAction OnOk = null, UIPopupActivity.OnClickAction OnCancel = null, bool showbackground = true)
	{
		string desc = StringTableExtension.GetSendPointMailString(friend);
		Intent it = new Intent();
		it.AddIntentData<string>("TITLE", StringTable.Instance.GetItem("Popup_FriendPointSend_Title"));
		it.AddIntentData<string>("NAME", StringTable.Instance.Format("Popup_FriendPointSend_ReceiveName", new object[] { ((ProfileBase)friend).UserName }));
		it.AddIntentData<string>("SENDTYPELABEL", StringTable.Instance.GetItem("Popup_FriendPointSend_ReceiveGuide"));
		it.AddIntentData<string>("DESC", desc);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", OnOk);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", OnCancel);
		it.AddIntentData<FriendProfileData>("FriendData", friend);
		ShowSendMailPopup(it, showbackground);
	}

	public static void ShowInvitePopup(string Name, UIPopupActivity.OnClickAction OnOk = null, UIPopupActivity.OnClickAction OnCancel = null, bool showbackground = true)
	{
		// Only the first InviteRewards entry is read. When that entry has no rewards, no popup is
		// shown and the callbacks are never stored.
		FriendInviteData inviteData = MaldivesFriend.InviteRewards[0];
		if (inviteData.Rewards == null || inviteData.Rewards.Count == 0)
		{
			return;
		}
		// The reward text is built from the raw ID, TYPE and VALUE of the first reward, and it is
		// inserted into the formatted DESC.
		string rewardText = MarlboroExtension.GetRewardText(inviteData.Rewards[0].ID, inviteData.Rewards[0].TYPE, inviteData.Rewards[0].VALUE, null, true);
		Intent it = new Intent();
		it.AddIntentData<string>("TITLE", StringTable.Instance.GetItem("Popup_FriendInviteRequest_Title"));
		it.AddIntentData<string>("DESC", StringTable.Instance.Format("Popup_FriendInviteRequest_Desc", new object[] { rewardText }));
		it.AddIntentData<string>("NAME", Name);
		it.AddIntentData<string>("SENDTYPELABEL", StringTable.Instance.GetItem("Popup_FriendInviteRequest_InviteGuide"));
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", OnOk);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", OnCancel);
		ShowSendMailPopup(it, showbackground);
	}

	/// <summary>
	/// ON_CANCEL is assigned even when onCloseAction is null, so the caller's intent always ends up
	/// with that key set to this value.
	/// </summary>
	public static void ShowGloveResultPopup(Intent it, UIPopupActivity.OnClickAction onCloseAction = null)
	{
		it["ON_CANCEL"] = onCloseAction;
		ShowPopup("GloveResultPopup", it, true);
	}

	public static void ShowGloveResultPopup(List<GameItemReward> items, string title, GachaPriceItem item, bool isManageBtnActive = true)
	{
		// A null or empty result list shows nothing.
		if (items == null || items.Count == 0)
		{
			return;
		}
		Intent it = new Intent();
		it["ITEMS"] = items;
		it["TITLE"] = title;
		// The sprite name is derived from the price item through GameItemManager. The price item
		// itself is also passed on under PRICE_ITEM.
		it["SPRITENAME"] = MonoSingleton<GameItemManager>.instance.GetGachaBoxImageName(item);
		it["ManageBtnActive"] = isManageBtnActive;
		it["PRICE_ITEM"] = item;
		ShowGloveResultPopup(it, null);
	}

	public static void ShowSuperrichMissionPopup(int staffMissionID, UIPopupActivity.OnClickAction onSelect)
	{
		Intent it = new Intent();
		it.AddIntentData<int>("STAFF_MISSION_ID", staffMissionID);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_SELECT", onSelect);
		ShowPopup("SuperRichMissionPopup", it, true);
	}

	public static void ShowPurchaseImagePopup(string title, string contentText, string contentImagePath, string purchaseButtonText, bool isCash, long cost, UIPopupActivity.OnClickAction onPurchase = null, bool showBackground = true)
	{
		Intent it = new Intent();
		it.AddIntentData<string>("TITLE", title);
		it.AddIntentData<string>("CONTENTS_TEXT", contentText);
		it.AddIntentData<string>("CONTENTS_IMAGE", contentImagePath);
		it.AddIntentData<string>("ON_OK_NAME", purchaseButtonText);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", onPurchase);
		// isCash maps to cost type "C", and otherwise "G". The cost is sent as its decimal string,
		// so 300 becomes "300".
		it.AddIntentData<string>("PURCHASE_COST_TYPE", isCash ? "C" : "G");
		it.AddIntentData<string>("PURCHASE_COST_AMOUNT", cost.ToString());
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", null);
		ShowPopup("CommonPurchaseImagePopup", it, showBackground);
	}

	/// <summary>
	/// POPUP_TYPE is fixed to OK_CANCEL whatever callbacks are given, and the image path and its
	/// ImageType go in as separate keys.
	/// </summary>
	public static void ShowImagePopup(string title, string content, ImageType imageType, string imagePath, UIPopupActivity.OnClickAction onOK = null, UIPopupActivity.OnClickAction onCancel = null, bool showBackground = true)
	{
		Intent it = new Intent();
		it.AddIntentData<string>("TITLE", title);
		it.AddIntentData<string>("CONTENTS", content);
		it.AddIntentData<string>("IMAGE", imagePath);
		it.AddIntentData<ImageType>("IMAGE_TYPE", imageType);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", onOK);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", onCancel);
		it.AddIntentData<CommonImagePopupType>("POPUP_TYPE", CommonImagePopupType.OK_CANCEL);
		ShowPopup("CommonImagePopup", it, showBackground);
	}

	public static void ShowInAppPopup(int appID, UIPopupActivity.OnClickAction onOK = null, UIPopupActivity.OnClickAction onCancel = null, bool showBackground = true)
	{
		Intent it = new Intent();
		it.AddIntentData<int>("APP_ID", appID);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", onOK);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", onCancel);
		ShowPopup("CommonInAppPopup", it, showBackground);
	}

	public static void ShowSkillSlotPurchasePopup(SkillSlotItemData itemData, UIPopupActivity.OnClickAction onOK = null)
	{
		Intent it = new Intent();
		it.AddIntentData<PurchasePopupType>("PURCHASE_TYPE", PurchasePopupType.SkillSlot);
		it.AddIntentData<SkillSlotItemData>("SLOT_DATA", itemData);
		it.AddIntentData<bool>("IS_CLAN_SKILL_SLOT", false);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", onOK);
		ShowPopup("SkillSlotPurchasePopup", it, true);
	}

	public static void ShowCrackerReportPopup(string title, string message, UIPopupActivity.OnClickAction onOK = null, UIPopupActivity.OnClickAction onCancel = null)
	{
		Intent it = new Intent();
		it.AddIntentData<string>("TITLE", title);
		it.AddIntentData<string>("CONTENTS", message);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", onOK);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", onCancel);
		ShowPopup("CrackUserReportPopup", it, true);
	}

	public static void ShowReviewPopup()
	{
		Intent it = new Intent();
		it.AddIntentData<string>("TITLE", StringTable.Instance.GetItem("Popup_Review_Title"));
		it.AddIntentData<string>("CONTENTS", StringTable.Instance.GetItem("Popup_Review_Desc"));
		ShowPopup("ReviewPopup", it, true);
	}

	/// <summary>
	/// Picks "SystemCommonPopup" while GameModeManager has no current game mode, and "CommonPopup"
	/// once one exists. immediate is inverted into ShowPopup's isQueue, so passing false queues the
	/// popup.
	/// </summary>
	public static void ShowCommonPopup(Intent it, bool showBackground = true, bool immediate = true)
	{
		string popupName = MonoSingleton<GameModeManager>.instance.curGameMode == null ? "SystemCommonPopup" : "CommonPopup";
		ShowPopup(popupName, it, showBackground, !immediate);
	}

	/// <summary>
	/// OK-only, with no callbacks and default button labels.
	/// </summary>
	public static void ShowCommonPopup(string title, string message)
	{
		ShowCommonPopup(title, message, CommonPopupType.OK, null, null, null, null);
	}

	// An OK popup, or an OK/Cancel one when there is a cancel action.
	public static void ShowCommonPopup(string title, string message, UIPopupActivity.OnClickAction OnOK, UIPopupActivity.OnClickAction OnCancel)
	{
		ShowCommonPopup(title, message, OnCancel != null ? CommonPopupType.OK_CANCEL : CommonPopupType.OK, OnOK, OnCancel, null, null);
	}

	/// <summary>
	/// isOK chooses between the OK and CANCEL popup types. OnAction is stored as both ON_OK and
	/// ON_CANCEL either way.
	/// </summary>
	public static void ShowCommonPopup(string title, string message, bool isOK, UIPopupActivity.OnClickAction OnAction = null)
	{
		if (isOK)
		{
			ShowCommonPopup(title, message, CommonPopupType.OK, OnAction, OnAction, null, null);
		}
		else
		{
			ShowCommonPopup(title, message, CommonPopupType.CANCEL, OnAction, OnAction, null, null);
		}
	}

	/// <summary>
	/// isYesNo chooses YES_NO, and otherwise OK_CANCEL. yesColorID and noColorID land in the
	/// textYes and textNo slots of the typed overload, so they become button names. For OK_CANCEL,
	/// noColorID is dropped.
	/// </summary>
	public static void ShowCommonPopup(string title, string message, bool isYesNo, UIPopupActivity.OnClickAction OnOK, UIPopupActivity.OnClickAction OnCancel, string yesColorID = null, string noColorID = null)
	{
		if (isYesNo)
		{
			ShowCommonPopup(title, message, CommonPopupType.YES_NO, OnOK, OnCancel, yesColorID, noColorID);
		}
		else
		{
			ShowCommonPopup(title, message, CommonPopupType.OK_CANCEL, OnOK, OnCancel, yesColorID, noColorID);
		}
	}

	/// <summary>
	/// Callbacks are added only when non-null. The popup goes directly to UIPopupManager, bypassing
	/// both ShowPopup and the queue.
	/// </summary>
	public static void ShowPausedPopup(string strRedBtn, UIPopupActivity.OnClickAction OnOK, UIPopupActivity.OnClickAction OnCancel)
	{
		Intent it = new Intent();
		if (OnOK != null)
		{
			it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", OnOK);
		}
		if (OnCancel != null)
		{
			it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", OnCancel);
		}
		it.AddIntentData<string>("RED_BTN", strRedBtn);
		string popupName = "PausePopup";
		MonoSingleton<UIPopupManager>.instance.ShowPopup(new PopupInfo(popupName, it, true));
	}

	/// <summary>
	/// Always queued, unlike ShowCommonPopup. isYesNo chooses between YES_NO and OK_CANCEL before
	/// the private overload builds the intent.
	/// </summary>
	public static void InsertShowPopup(string title, string message, bool isYesNo, UIPopupActivity.OnClickAction OnOK, UIPopupActivity.OnClickAction OnCancel, string yesColorID = "Common_Popup_Button_Yes_Color", string noColorID = "Common_Popup_Button_No_Color")
	{
		if (isYesNo)
		{
			InsertShowPopup(title, message, CommonPopupType.YES_NO, OnOK, OnCancel, yesColorID, noColorID);
		}
		else
		{
			InsertShowPopup(title, message, CommonPopupType.OK_CANCEL, OnOK, OnCancel, yesColorID, noColorID);
		}
	}

	/// <summary>
	/// Here the colour IDs are stored as YES_COLORID and NO_COLORID, not as button names.
	/// </summary>
	private static void InsertShowPopup(string title, string message, CommonPopupType type, UIPopupActivity.OnClickAction OnOK, UIPopupActivity.OnClickAction OnCancel, string yesColorID = "Common_Popup_Button_Yes_Color", string noColorID = "Common_Popup_Button_No_Color")
	{
		Intent it = new Intent();
		it.AddIntentData<string>("TITLE", title);
		it.AddIntentData<string>("CONTENTS", message);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", OnOK);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", OnCancel);
		it.AddIntentData<CommonPopupType>("POPUP_TYPE", type);
		it.AddIntentData<string>("YES_COLORID", yesColorID);
		it.AddIntentData<string>("NO_COLORID", noColorID);
		// The PopupInfo is created without a popup name.
		PopupInfo info = new PopupInfo(null, it, true);
		PopupTask task = new PopupTask(new ImmediateTrigger(), SerialTaskPriority.Default, info);
		MonoSingleton<SerialTaskManager>.instance.AddSerialTask(task);
	}

	/// <summary>
	/// Uses the PROGRESS type with no callbacks. Any textYes value would be ignored for this type
	/// anyway.
	/// </summary>
	public static void ShowProgressPopup(string title, string message)
	{
		ShowCommonPopup(title, message, CommonPopupType.PROGRESS, null, null, null, null);
	}

	/// <summary>
	/// isInfo chooses which set of string keys fills TITLE, COST_VALUE and CONTENT. The button
	/// label and the "S" cost type stay the same in both cases.
	/// </summary>
	public static void ShowCostOverPopup(bool isInfo, int resultCost)
	{
		Intent it = new Intent();
		it["TITLE"] = isInfo ? StringTable.Instance.GetItem("Popup_GlovesEquiplimitInfo_Title") : StringTable.Instance.GetItem("Popup_GlovesEquiplimit_Title");
		it["COST_BTN_NAME"] = StringTable.Instance.GetItem("Popup_CommonRankUp_Button_OK_Color");
		// Both format strings receive resultCost and the glove cost cap. With resultCost 120 and a
		// cap of 100, the arguments are 120 and 100, in that order.
		it["COST_VALUE"] = isInfo
			? StringTable.Instance.Format("Popup_GlovesEquiplimitInfo_CostQuantity", new object[] { resultCost, MonoSingleton<GameItemManager>.instance.GetGloveCostMax() })
			: StringTable.Instance.Format("Popup_GlovesEquiplimit_CostQuantity", new object[] { resultCost, MonoSingleton<GameItemManager>.instance.GetGloveCostMax() });
		it["COST_TYPE"] = "S";
		it["CONTENT"] = isInfo ? StringTable.Instance.GetItem("Common_Cost_AddConditionDesInfo_9999") : StringTable.Instance.GetItem("Common_Cost_AddConditionDes_9999");
		ShowPopup("CommonCostPopup", it, true);
	}

	/// <summary>
	/// Route for the friend-point and invite popups. They differ only in the keys they put into the
	/// intent.
	/// </summary>
	private static void ShowSendMailPopup(Intent it, bool showBackground = true)
	{
		ShowPopup("CommonSendPopup", it, showBackground);
	}

	/// <summary>
	/// Route for every immediate reward popup. The queued reward paths name CommonRewardPopup
	/// directly instead.
	/// </summary>
	private static void ShowRewardPopup(Intent it, bool showBackground = true)
	{
		ShowPopup("CommonRewardPopup", it, showBackground);
	}

	/// <summary>
	/// Shared builder for the string-based common popups. ON_OK and ON_CANCEL are present only when
	/// non-null, and the result is shown immediately through the intent overload.
	/// </summary>
	public static void ShowCommonPopup(string title, string message, CommonPopupType type, UIPopupActivity.OnClickAction OnOK, UIPopupActivity.OnClickAction OnCancel = null, string textYes = null, string textNo = null)
	{
		Intent it = new Intent();
		it.AddIntentData<string>("TITLE", title);
		it.AddIntentData<string>("CONTENTS", message);
		it.AddIntentData<CommonPopupType>("POPUP_TYPE", type);
		if (OnOK != null)
		{
			it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", OnOK);
		}
		if (OnCancel != null)
		{
			it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CANCEL", OnCancel);
		}
		// textYes names the YES button for YES_NO, or the OK button for OK and OK_CANCEL. For
		// CANCEL, PROGRESS and any other type it is ignored.
		if (!string.IsNullOrEmpty(textYes))
		{
			switch (type)
			{
			case CommonPopupType.YES_NO:
				it.AddIntentData<string>("ON_YES_NAME", textYes);
				break;
			case CommonPopupType.OK:
			case CommonPopupType.OK_CANCEL:
				it.AddIntentData<string>("ON_OK_NAME", textYes);
				break;
			}
		}
		// textNo is used only with YES_NO. Every other type silently drops it.
		if (!string.IsNullOrEmpty(textNo) && type == CommonPopupType.YES_NO)
		{
			it.AddIntentData<string>("ON_NO_NAME", textNo);
		}
		ShowCommonPopup(it, true);
	}

	/// <summary>
	/// OnOK is stored under ON_NEXT rather than ON_OK, and OnClose under ON_CLOSE. CLOSE_ON_OK
	/// carries closeOnOk, and the cost value and type are passed as preformatted strings.
	/// </summary>
	public static void ShowCommonCostPopup(string title, string message, string costValue, string costType, string confirm, UIPopupActivity.OnClickAction OnOK, bool closeOnOk = true, UIPopupActivity.OnClickAction OnClose = null)
	{
		Intent it = new Intent();
		it.AddIntentData<string>("TITLE", title);
		it.AddIntentData<string>("CONTENTS", message);
		it.AddIntentData<string>("COST_VALUE", costValue);
		it.AddIntentData<string>("COST_TYPE", costType);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_NEXT", OnOK);
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_CLOSE", OnClose);
		it.AddIntentData<bool>("CLOSE_ON_OK", closeOnOk);
		it.AddIntentData<string>("TEXT_CONFIRM", confirm);
		ShowPopup("CommonNewCostPopup", it, true);
	}

	public static void ShowBoxOpenPopup(int boxID, List<GameItemReward> rewardList, Action action = null)
	{
		// This is the default popup name. It is used when the box ID is not in BoxTable or its
		// OpenSequenceName is empty.
		string popupName = "RewardBoxOpenPopup";
		// The cast to BaseTable exposes Get for the lookup by ID.
		BoxData boxData = ((BaseTable<int, BoxData, BoxContainer, BoxTable>)BoxTable.Instance).Get(boxID);
		if (boxData != null && !string.IsNullOrEmpty(boxData.OpenSequenceName))
		{
			// A box that names its own open sequence is shown with that popup instead. The same
			// BOX_ID, REWARD_LIST and ACTION keys are passed either way.
			popupName = boxData.OpenSequenceName;
		}
		Intent it = new Intent();
		it["BOX_ID"] = boxID;
		it["REWARD_LIST"] = rewardList;
		it["ACTION"] = action;
		ShowPopup(popupName, it, true);
	}

	/// <summary>
	/// A coroutine that does nothing until it is iterated, for example by StartCoroutine. It waits
	/// one frame at a time until the manager's popup depth has fallen to popupDepth, then closes
	/// one more popup.
	/// </summary>
	public static IEnumerator DoClosePopup(int popupDepth)
	{
		while (MonoSingleton<UIPopupManager>.instance.CurPopupDepth > popupDepth)
		{
			yield return null;
		}
		// With popupDepth 0 it only waits for every popup to close and closes nothing. With a
		// current depth of 3 and a popupDepth of 1, it waits until the depth reaches 1 and then
		// calls ClosePopup once.
		if (0 < popupDepth)
		{
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
		}
	}

	/// <summary>
	/// An OK popup whose single callback is stored for both OK and cancel. The captured restart
	/// flag decides whether that callback restarts the controller.
	/// </summary>
	public static void ShowSystemError(string title, string message, bool restart)
	{
		ShowCommonPopup(title, message, true, () =>
		{
			if (restart)
			{
				MaldivesUnityController.Instance.Restart();
			}
		});
	}

	/// <summary>
	/// Reuses the Facebook-connected title and text with a Game Center button label. onClick goes
	/// under ON_OK only, so cancel has no callback.
	/// </summary>
	public static void ShowLinkGameCenterPopup(UIPopupActivity.OnClickAction onClick)
	{
		ShowCommonPopup(StringTable.Instance.GetItem("OptionPopup_Alert_FBConnected_Title"), StringTable.Instance.GetItem("OptionPopup_Alert_FBConnected_Desc"), CommonPopupType.OK_CANCEL, onClick, null, StringTable.Instance.GetItem("OptionPopup_Alert_GameCenterConnect_Button"), null);
	}

	/// <summary>
	/// Same as the Game Center variant except for the Google Play button label.
	/// </summary>
	public static void ShowLinkGooglePlayPopup(UIPopupActivity.OnClickAction onClick)
	{
		ShowCommonPopup(StringTable.Instance.GetItem("OptionPopup_Alert_FBConnected_Title"), StringTable.Instance.GetItem("OptionPopup_Alert_FBConnected_Desc"), CommonPopupType.OK_CANCEL, onClick, null, StringTable.Instance.GetItem("OptionPopup_Alert_GoogleConnect_Button"), null);
	}

	public static void ShowSuccessLinkFacebookPopup()
	{
		ShowCommonPopup(StringTable.Instance.GetItem("OptionPopup_Alert_FBConnected_Title"), StringTable.Instance.GetItem("OptionPopup_Alert_FBConnected_Common_Desc"), CommonPopupType.OK, null, null, null, null);
	}

	/// <summary>
	/// LEVEL and USER_NAME are added only when linkInfo is non-null. The OK callback captures
	/// platformType and, when invoked, calls GameService.Change with that platform.
	/// </summary>
	public static void ShowLinkErrorAlreadyExist(PlatformType platformType, GetLinkResult linkInfo)
	{
		Intent it = new Intent();
		if (linkInfo != null)
		{
			it.AddIntentData<int>("LEVEL", linkInfo.level);
			it.AddIntentData<string>("USER_NAME", linkInfo.userName);
		}
		UIPopupActivity.OnClickAction onOK = () =>
		{
			GameService.Change(platformType);
		};
		it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", onOK);
		ShowPopup("GameHistoryFoundPopup", it, true);
	}
}
