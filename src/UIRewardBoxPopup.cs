/*
 * Shows a reward box popup with its title, image and reward columns and, when a time box slot is
 * given, the time left, the open-now price and a time-cut button. OnCreate reads everything from
 * the intent, including callbacks for opening, opening now and the ad reward, and picks which open
 * buttons are visible. While the popup opens a running box, UpdateRemainTimeText repeats every
 * second to recompute the price and countdown, and it switches the buttons once time runs out. A
 * time cut goes through TimeBoxService, whose reply replays a cut animation and refreshes the same
 * UI.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Marlboro.StringTable;
using Champion.UI;

public class UIRewardBoxPopup : UIPopupActivity
{
	// --- TimeBox ---
	[SerializeField]
	GameObject							btnOpen;
	[SerializeField]
	GameObject							btnOpenNowBlue;
	[SerializeField]
	GameObject							btnOpenNowGold;
	[SerializeField]
	GameObject							btnOpenNowSet;
	[SerializeField]
	GameObject							objNoticeBox;
	[SerializeField]
	UITexture							rewardBoxImg;
	[SerializeField]
	UILabelHelper						labelTier;
	[SerializeField]
	UILabel								labelOpenNowValueSet;
	[SerializeField]
	UIToggle							toggleAd;
	[SerializeField]
	Champion.UI.Advertisement.UIAdButton		buttonAd;
	Marlboro.Box.BoxData				boxData;
	bool								openNow;
	int									_openNowGold;

	UIPopupActivity.OnClickAction		OnClickOpen;
	UIPopupActivity.OnClickAction		OnClickOpenNow;
	UIPopupActivity.OnClickAction		OnClickAd;
	
	[SerializeField]
	UILabelHelper						labelExpiredTime;

	[SerializeField]
	UILabelHelper						labelCutTimeCount;
	[SerializeField]
	UILabelHelper						labelVehicleCount;
	[SerializeField]
	UICustomButton						btnCutTime;

	[SerializeField]
	GameObject							_tweenTextTimeCut;
	[SerializeField]
	GameObject							_infoExpiredTime;

	[SerializeField]
	UIStaffEffect						_staffEffectUI;

	[SerializeField]
	List<UITimeBoxRewardColumn>			listReward = new List<UITimeBoxRewardColumn>();
	/// <summary>
	/// Stays -1 when the intent carries no slot; every slot lookup and the time cut are gated on
	/// it.
	/// </summary>
	int									_slotID = -1;

	public override void OnCreate(Intent it)
	{
		btnOpen.SetActive(false);
		btnOpenNowBlue.SetActive(false);
		btnOpenNowGold.SetActive(false);
		btnOpenNowSet.SetActive(false);

		// OPEN_NOW and OPEN_NOW_VALUE are unboxed as value types, so the intent must carry them;
		// only SLOT_ID is checked for null first.
		openNow = (bool)it["OPEN_NOW"];
        _openNowGold = (int)it["OPEN_NOW_VALUE"];
		boxData = (Marlboro.Box.BoxData)it["BOX_DATA"];
		if (it["SLOT_ID"] != null)
		{
			_slotID = (int)it["SLOT_ID"];
		}
		OnClickOpen = (UIPopupActivity.OnClickAction)it["CLICK_OPEN_BUTTON"];
		OnClickOpenNow = (UIPopupActivity.OnClickAction)it["CLICK_OPEN_NOW_BUTTON"];
		OnClickAd = (UIPopupActivity.OnClickAction)it["CLICK_OPEN_AD_BUTTON"];

		int boxID = (int)Marlboro.Xml.BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Items[Marlboro.Constants.ConstantsType.FREE_BOX_ID_FOR_TUTO];
		// The tutorial's free box shows the gold button with the tutorial cost text; any other box
		// shows the set button with the open-now price.
		if (openNow)
		{
			btnOpenNowGold.SetActive(boxID == boxData.BoxID);
			btnOpenNowSet.SetActive(!(boxID == boxData.BoxID));
			labelOpenNowValueSet.text = boxData.BoxID == boxID ? Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string,string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Tutorial_TutorialBoxCost") : _openNowGold.ToString();
		}
		btnOpen.SetActive(!openNow);

		SetPopupUI(it);

		_infoExpiredTime.SetActive(_slotID > -1 ? true : false);
		if (_slotID > -1)
		{
			Marlboro.UserData.PlayerTimeBox.TimeBoxData timeBoxData = TimeBoxService.GetTimeBox(_slotID);
			var box = Marlboro.Xml.BaseTable<int, Marlboro.Box.BoxData, Marlboro.Box.BoxContainer, Marlboro.Box.BoxTable>.Instance.GetBoxData(timeBoxData.box_id);
			var limit = new TimeSpan(0, 0, (int)box.OpenTime);
			// Before the countdown starts, the label shows the box's full opening time from the
			// box table.
			labelExpiredTime.DoRefresh(new object[] { limit.ToString(2) });
			
			RefreshTimeCutUI();

			if (openNow && timeBoxData.box_state != (int)Marlboro.Box.eBoxSlotState.Expired)
			{
				// Repeats every second until UpdateRemainTimeText sees the time run out and
				// cancels itself; an already expired box never starts it.
				InvokeRepeating("UpdateRemainTimeText", 0.0f, 1.0f);
			}

			InitAd();
		}

		MonoSingleton<OutGameTutorialManager>.instance.PlayIndicator();
	}

	void InitAd()
	{
		if (toggleAd != null)
		{
			// The toggle is on only for an ad box while an ad is ready.
			toggleAd.value = TimeBoxService.IsAdBox(_slotID) && TimeBoxService.IsAdReady();
		}

		if (buttonAd != null)
		{
			// The ad button gets CheckInventory as its validator, which tests gear inventory
			// against this box's check value.
			buttonAd.validator = CheckInventory;
		}
	}

	bool CheckInventory()
	{
		return UIPopupShortcut.CheckGearInventory(boxData.InventoyCheckValue, true);
	}

    void RefreshTimeCutUI()
    {
		if (!openNow)
		{
			return;
		}

		Marlboro.UserData.PlayerTimeBox playerTimeBox = TimeBoxService.TimeBoxData;
		var list = Marlboro.Xml.BaseTable<int, Marlboro.SuperRich.SuperRichData, Marlboro.SuperRich.SuperRichContainer, Marlboro.SuperRich.SuperRichTable>.Instance.GetSuperRichData(Marlboro.SuperRich.eSuperRichType.Vehicle);
		var retainCount = MonoSingleton<PCDataManager>.instance.GetRetainCount(Marlboro.SuperRich.eSuperRichType.Vehicle);
		// Remaining vehicle uses are the owned count minus those spent on time boxes; owning 3
		// with 1 used shows 2 of 3.
		var useCount = retainCount - (int)playerTimeBox.vehicle_use_cnt;
		labelVehicleCount.DoRefresh(new object[] {
                 useCount,
                 retainCount
            });

        int cutTime = (int)Marlboro.Xml.BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Instance[Marlboro.Constants.ConstantsType.NORMAL_TIME_CUT];
        var staffActive = MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeActive(Marlboro.Shop.StaffOptionType.TIMEBOXSPEEDDOWN);
        // The staff bonus is cast to int before the integer division by 60, so only whole
        // multiples of 60 count: a bonus of 90 adds 1 to the cut.
        if (staffActive)
            cutTime += (int)MonoSingleton<Constants>.instance.StaffIncreaseTireEffect / 60;
        labelCutTimeCount.DoRefresh(new object[] { cutTime });

        if (_staffEffectUI != null)
        {
            // Passing this method as the callback lets the staff effect widget rerun the whole
            // refresh.
            _staffEffectUI.Init(RefreshTimeCutUI);
        }

        int boxID = (int)Marlboro.Xml.BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Items[Marlboro.Constants.ConstantsType.FREE_BOX_ID_FOR_TUTO];
		if (openNow)
		{
			btnOpenNowGold.SetActive(boxID == (int)boxData.BoxID);
			btnOpenNowSet.SetActive(!(boxID == (int)boxData.BoxID));
		}
		else
		{
			btnOpenNowGold.SetActive(retainCount == 0);
			btnOpenNowSet.SetActive(retainCount > 0);
		}
		// The notice marker shows only while at least one vehicle use remains.
		objNoticeBox.SetActive(useCount > 0);

		Marlboro.UserData.PlayerTimeBox.TimeBoxData playerTimeBoxData = TimeBoxService.GetTimeBox(_slotID);
		
		// An expired box can no longer be cut; otherwise cutting needs a remaining use, and the
		// countdown and price are redrawn at once instead of waiting for the next repeat.
		if(playerTimeBoxData.box_state == (int)Marlboro.Box.eBoxSlotState.Expired)
		{
			btnCutTime.isEnabled = false;
		}
		else
		{
			btnCutTime.isEnabled = useCount > 0 ? true : false;

			UpdateRemainTimeText();
		}
	}

	public void OnClickOpenButton()
	{
		// Uses the base cancel, so the tutorial step in this class's OnCancel override does not
		// run; the callback fires after the cancel.
		base.OnCancel();

		if (OnClickOpen != null)
		{
			OnClickOpen();
		}
	}

	public void OnClickOpenNowButton()
	{
		base.OnCancel();

		int boxID = (int)Marlboro.Xml.BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Items[Marlboro.Constants.ConstantsType.FREE_BOX_ID_FOR_TUTO];
		// The tutorial's free box opens without a currency check; any other box passes its latest
		// open-now price, refreshed each second, to the hard currency check along with the
		// callback.
		if (boxData.BoxID == boxID)
		{
			OnClickOpenNow();
		}
		else
		{
			ResourceShortage.CheckHardCurrency(_openNowGold, () => {
				OnClickOpenNow();
			});
		}
	}

	void UpdateRemainTimeText()
	{
		if (labelExpiredTime != null)
		{
			Marlboro.UserData.PlayerTimeBox.TimeBoxData playerTimeBoxData = TimeBoxService.GetTimeBox (_slotID);
			// Remaining time is the slot's box time minus the current UTC time; the price is
			// recomputed from the slot on every tick.
			TimeSpan prearedTime = playerTimeBoxData.box_time - MaldivesUnity.Util.CommonUtil.UTCNow;

			_openNowGold = TimeBoxService.GetOpenPrice (playerTimeBoxData);

			labelOpenNowValueSet.text = _openNowGold.ToString ();

			if (prearedTime > TimeSpan.Zero)
			{
				labelExpiredTime.DoRefresh(new object[] { prearedTime.ToString(2) });
			}
			else
			{
				// At zero or below, the set button gives way to the blue one, the price drops to
				// 0, the label shows the expired text, cutting is disabled and the repeat is
				// cancelled.
				btnOpenNowSet.SetActive (false);
				btnOpenNowBlue.SetActive (true);
				_openNowGold = 0;
				labelExpiredTime.DoRefresh(new object[] {
                    Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string,string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Scene_MainMatch_TimeBoxSlot_TimeExpired")
                });
				btnCutTime.isEnabled = false;

				CancelInvoke("UpdateRemainTimeText");
			}
		}
	}

	public void OnClickCutTime()
	{
		if(_slotID != -1)
		{
			TimeBoxService.RequestTimeCut (_slotID, OnResultTimeBoxInfo);
		}
	}

	void OnResultTimeBoxInfo (MaldivesUnity.MaldivesResult result, Marlboro.UserData.PlayerTimeBox timeBox, Intent it = null)
	{
        // The result is not inspected; the cut amount is computed as in RefreshTimeCutUI and shown
        // as minutes, so a cut of 30 reads as a 30-minute span.
        int cutTime = (int)Marlboro.Xml.BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Instance[Marlboro.Constants.ConstantsType.NORMAL_TIME_CUT];
        var staffActive = MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeActive(Marlboro.Shop.StaffOptionType.TIMEBOXSPEEDDOWN);
        if (staffActive)
            cutTime += (int)MonoSingleton<Constants>.instance.StaffIncreaseTireEffect / 60;

        _tweenTextTimeCut.SetActive(true);

		// Each tween under the effect object is restarted, so a repeated cut replays from the
		// start.
		foreach (var item in _tweenTextTimeCut.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>())
		{
			item.DORestart();
		}

		UILabelHelper labelTimeCutValue = _tweenTextTimeCut.GetComponent<UILabelHelper>();
		if (labelTimeCutValue != null)
		{
            var limit = new TimeSpan(0, cutTime, 0);
            labelTimeCutValue.DoRefresh(new object[] { limit.ToString(2) });
		}

		RefreshTimeCutUI();

		Champion.UI.UIManager.instance.Notify ("UpdateTimeBoxInfo");
	}

	public void OnEndEffect()
	{
		_tweenTextTimeCut.SetActive(false);
	}

	void SetPopupUI(Intent it)
	{
		SetContentUI(it);
	}

	void SetContentUI(Intent it)
	{
		string title = (string)it["TITLE"];
		labelTier.DoRefresh(new object[] { title });

		string boxImg = (string)it["BOX_IMG"];
		rewardBoxImg.SetTexture(boxImg);

        if (boxData != null)
        {
            // Column i is filled from the box's rate group i; SetRewardColumn ignores a null
            // group.
            for (int i = 0; i < listReward.Count; i++)
            {
                listReward[i].SetRewardColumn(boxData.GetRateGroup(i));
            }
        }
    }

    public override void OnCancel()
    {
		base.OnCancel ();

		// Closing through this override also triggers the tutorial for the box-open-popup timing;
		// the button handlers call the base cancel and skip it.
		MonoSingleton<OutGameTutorialManager>.instance.PlayTutotial(Marlboro.Tutorial.CheckTimingType.BOX_OPEN_POPUP);
	}

	public override void OnClose()
	{
		
	}

	public void OnAdReward()
	{
		// Dismisses with the base cancel, then runs the ad callback if one was given.
		base.OnCancel();

		if (OnClickAd != null)
		{
			OnClickAd();
		}
	}
}
