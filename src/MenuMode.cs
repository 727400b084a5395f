/*
 * Main menu mode. On entry it sets up random player gestures, preloads panels, reapplies volumes,
 * and subscribes to scene-change and CRM events. When a scene change ends, it builds a queue of
 * popups for that scene and shows them one at a time. RunPopupTask is hooked to the popup
 * manager's close event while the queue is non-empty, and runs the next task only when no popup is
 * open. Leaving the mode unsubscribes everything and drops any queued popups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Champion.SceneManagement;
using Champion.UI;
using MaldivesUnity;
using MaldivesUnity.UI;
using Marlboro.Xml;
using Marlboro.StringTable;
using Marlboro.Shop;

public class MenuMode : GameMode
{
	private delegate void PopupTask();
	
	/// <summary>
	/// Pending popups in display order; while the queue holds items, RunPopupTask is subscribed to
	/// UIPopupManager.onClose.
	/// </summary>
	private Queue<PopupTask> popupTasks = new Queue<PopupTask>();
	private SuperRichItemlNodeController superRichController;

	/// <summary>
	/// Tracks whether OnGestureFinished is subscribed to the player's AnimationHelper, so
	/// SetRandomGesture never adds or removes the handlers twice.
	/// </summary>
	protected bool activeRandomGesture;
	
	public MenuMode() : base(GameType.Menu) {}

	public override bool pausable
	{
		get
		{
			return true;
		}
	}

	public override void Initialization()
	{
		base.Initialization();

		{
			// Writes the current quality back through the Options.quality setter with an unchanged
			// value.
			var orignal = Options.quality;
			Options.quality = orignal;
		}

		// Random gestures run only while no super-rich controller is set.
		bool enable = (superRichController == null);
		SetRandomGesture(enable);
	}

	/// <summary>
	/// When active, every finished or looped player animation triggers a new gesture through
	/// OnGestureFinished. Does nothing if the state already matches, or if the player has no
	/// AnimationHelper, in which case the flag stays unchanged.
	/// </summary>
	protected void SetRandomGesture(bool active)
	{
		if (activeRandomGesture == active)
			return;

		AnimationHelper helper = GameManager.player.GetComponent<AnimationHelper>();

		if (helper == null)
			return;

		if (active)
		{
			helper.onFinished += OnGestureFinished;
			helper.onLoop += OnGestureFinished;
		}
		else
		{
			helper.onFinished -= OnGestureFinished;
			helper.onLoop -= OnGestureFinished;
		}

		activeRandomGesture = active;
	}

	public override void OnEnterMode()
	{
		base.OnEnterMode();
		
		Initialization();
        MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();

        // Clears any previously searched opponent data.
        if (MonoSingleton<GameManager>.available)
            MonoSingleton<GameManager>.instance.searchedData = null;

        if (MonoSingleton<UIPanelManager>.available)
        {
            MonoSingleton<UIPanelManager>.instance.PreloadAsync("OpponentSearchPanel", true);
            MonoSingleton<UIPanelManager>.instance.PreloadAsync("ArcadeWorldMap", true);
        }

		Options.SetVolume(Options.soundVolume, false);
		Options.SetVolume(Options.bgmVolume, true);

		// These subscriptions last as long as the mode stays current and are removed in
		// OnLeaveMode.
		MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnSceneChangeEnd;
		MonoSingleton<PCDataManager>.instance.CrmChanged += OnCrmChanged;
	}

	public override void OnLeaveMode()
	{
		SetRandomGesture(false);

		if (MonoSingleton<GameManager>.available)
			MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChangeEnd;
		if (MonoSingleton<PCDataManager>.available)
			MonoSingleton<PCDataManager>.instance.CrmChanged -= OnCrmChanged;

		// Unsubscribes only when the queue had items, because RunPopupTask is subscribed exactly
		// while the queue is non-empty.
		if (popupTasks.Count > 0)
		{
			popupTasks.Clear();
			MonoSingleton<UIPopupManager>.instance.onClose -= RunPopupTask;
		}

		base.OnLeaveMode();
	}

	/// <summary>
	/// Queue order is display order. In the Menu scene it queues pending purchase restore, previous
	/// league award, new CRM sale, shop countdown alarm and review prompt. It then adds a tier
	/// change in Menu or SubMatch, and a new revenge match in Menu. The login request is issued at
	/// once and is not queued.
	/// </summary>
	void InitPopupTask()
	{
		string sceneName = MonoSingleton<GameManager>.instance.sceneManager.SceneName;
		bool isMenu = sceneName.Equals("Menu");
		bool isSubMatch = sceneName.Equals("SubMatch");

		if (isMenu)
		{
			if (MaldivesBase<MaldivesPurchase>.Instance.NeedRestorePendingPurchasedItem())
				EnqueueTask(ShowRestorePurchasePopup);

			if (MonoSingleton<DivisionLeagueManager>.instance.IsPossiblePrevAward)
				EnqueueTask(ShowLeaguePopup);

			if (HasNewSale())
                EnqueueTask(ShowCrmPopup);

			if ( ShopService.CanShowCountDownAlarmPopup() )
				EnqueueTask(ShopService.ShowCountDownAlarmPopup);

			if (ReviewController.CheckShow())
				EnqueueTask(ShowReviewPopup);

			UnexpectedPopupService.RequestLogin();
		}

		if (isMenu || isSubMatch)
		{
			if (MonoSingleton<DivisionLeagueManager>.instance.NotifyTierChange)
				EnqueueTask(MonoSingleton<DivisionLeagueManager>.instance.ShowTierChangePopup);
		}

		if (isMenu)
		{
			if (MonoSingleton<RevengeMatchManager>.instance.NotifyNewMatch)
				EnqueueTask(ShowNotification);
		}
	}
	
	/// <summary>
	/// Subscribes RunPopupTask only for the first item, so the close handler is attached once
	/// however many tasks are queued.
	/// </summary>
	private void EnqueueTask(PopupTask newTask)
	{
		if (popupTasks.Count == 0)
			MonoSingleton<UIPopupManager>.instance.onClose += RunPopupTask;
		popupTasks.Enqueue(newTask);
	}
	
	/// <summary>
	/// Unsubscribes when the last task leaves the queue; returns null on an empty queue.
	/// </summary>
	private PopupTask DequeueTask()
	{
		if (popupTasks.Count == 0) return null;
		
		PopupTask result = popupTasks.Dequeue();
		if (popupTasks.Count == 0)
			MonoSingleton<UIPopupManager>.instance.onClose -= RunPopupTask;
		
		return result;
	}

	/// <summary>
	/// Runs when a scene change ends and after each popup closes; if any popup is still open, it
	/// waits for the next close. A task whose popup is no longer needed calls this again to move
	/// on.
	/// </summary>
	private void RunPopupTask()
	{
		if (MonoSingleton<UIPopupManager>.instance.Count > 0) return;
		
		PopupTask task = DequeueTask();
		if (task != null) task();
	}

    void OnGestureFinished(string animName)
    {
        GameManager.player.Gesture();
    }

	/// <summary>
	/// Resumes gestures or restores the helper's previous animation, then builds and starts the
	/// popup queue for the new scene. It stays subscribed, so this runs after every scene change
	/// while the mode is current.
	/// </summary>
	void OnSceneChangeEnd(GameSceneData scene)
	{
		if (activeRandomGesture)
		{
			GameManager.player.Gesture();
		}
		else
        {
            AnimationHelper helper = GameManager.player.GetComponent<AnimationHelper>();
            if (helper != null)
                helper.Restore();
        }

		InitPopupTask();
		RunPopupTask();

		GearObjectController.SendEvent("Idle");
	}

	void ShowRestorePurchasePopup()
	{
		string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_PurchaseRetore_Start_Title");
		string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_PurchaseRetore_Start_Desc");
		// Both the confirm and the close callbacks start the restore.
		UIPopupUtil.ShowCommonPopup(title, desc, CommonPopupType.OK, RestorePendingPurchasedItem, RestorePendingPurchasedItem);
	}

	void ShowLeaguePopup()
	{
		UIPopupUtil.ShowPopup("LeagueClosedPopup", MonoSingleton<DivisionLeagueManager>.instance.GetLeagueClosedPopupIntent());
	}

    void ShowNotification()
    {
        if (MonoSingleton<RevengeMatchManager>.instance.NotifyNewMatch)
            MonoSingleton<RevengeMatchManager>.instance.ShowNotification();
    }

    /// <summary>
    /// Ignored while the scene manager is not done or when no alarm item is pending. If a popup is
    /// open, the CRM popup is queued behind it; otherwise it shows at once.
    /// </summary>
    void OnCrmChanged()
    {
        if (!MonoSingleton<GameManager>.instance.sceneManager.isDone) { return; }
        if (!HasNewSale()) { return; }

        {
            if (MonoSingleton<UIPopupManager>.instance.Count > 0)
            {
                EnqueueTask(ShowCrmPopup);
            }
            else
            {
                ShowCrmPopup();
            }
        }
    }

    bool HasNewSale()
    {
        List<CRMConditionInfo> alarmItems = ShopService.GetAlarmItems(PCDataManager.instance.crmList, true);
        return alarmItems != null && alarmItems.Count > 0;
    }

    /// <summary>
    /// Rechecks when dequeued, since the sale may be gone by then; in that case it advances the
    /// queue instead of showing anything.
    /// </summary>
    void ShowCrmPopup()
    {
        if (!HasNewSale()) { RunPopupTask(); return; }

		ShopService.ShowAlarmPopup( true );
    }

	void ShowReviewPopup()
	{
		if(!ReviewController.CheckShow())
		{
			RunPopupTask(); return;
		}
		UIPopupUtil.ShowReviewPopup(); 
	}

    void RestorePendingPurchasedItem()
    {
        // The first callback adds the purchase object to the wait indicator, and the success and
        // fail handlers remove it and report the outcome.
        MaldivesBase<MaldivesPurchase>.Instance.RestorePenidngPurchasedItem(() => { if (UIWaitResponse.available) UIWaitResponse.instance.Add(MaldivesBase<MaldivesPurchase>.Instance, false); },OnRestoreTransactionSuccess , OnRestoreTransactionFail);
    }

    void OnRestoreTransactionSuccess()
    {
        if (UIWaitResponse.available)
            UIWaitResponse.instance.Remove(MaldivesBase<MaldivesPurchase>.Instance);

        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_PurchaseRetore_Successful_Title");
        string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_PurchaseRetore_Successful_Desc");

        UIPopupUtil.ShowCommonPopup(title, desc);
    }

    void OnRestoreTransactionFail(string error)
    {
        if (UIWaitResponse.available)
            UIWaitResponse.instance.Remove(MaldivesBase<MaldivesPurchase>.Instance);

        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_PurchaseRetore_Cancelled_Title");
        // The error text is formatted into the cancellation message.
        string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_PurchaseRetore_Cancelled_Desc", error);

        UIPopupUtil.ShowCommonPopup(title, desc);
    }

    /// <summary>
    /// A non-null controller turns gestures off; setting null does not turn them back on until
    /// Initialization runs again.
    /// </summary>
    public void SetSuperRichController(SuperRichItemlNodeController controller)
    {
        superRichController = controller;
        if (controller != null)
        {
            SetRandomGesture(false);
        }
    }

    /// <summary>
    /// For the scene named Menu, the equipped house scene replaces the background when one is set;
    /// other scenes use the base name.
    /// </summary>
    public override string GetBackgroundName(GameSceneData scene)
    {
        bool isMenu = scene.name == "Menu";

        if (isMenu)
        {
            string equip_Background = PCDataManager.instance.GetCurEquipHouseScene();
            if (!string.IsNullOrEmpty(equip_Background))
                return equip_Background;
        }

        return base.GetBackgroundName(scene);
    }

    #region IBackable

    /// <summary>
    /// Returns false when the scene manager can go back, leaving the back action to it. Otherwise
    /// the first press shows ExitPopup and returns true, and a press while that popup is showing
    /// returns false.
    /// </summary>
    public override bool Back()
    {
        if (MonoSingleton<GameManager>.instance.sceneManager.canBack)
            return false;

        const string ExitPopupName = "ExitPopup";

        if (MonoSingleton<UIPopupManager>.instance.IsShowPopup(ExitPopupName) == false)
        {
            UIPopupUtil.ShowPopup(ExitPopupName);
            return true;
        }

        return false;
    }
    #endregion IBackable
    
}
