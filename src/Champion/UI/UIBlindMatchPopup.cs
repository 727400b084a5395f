/*
 * Asks for confirmation before a blind match and can offer an ad instead. The OK and ad callbacks
 * arrive through the intent built by Create. The ad toggle is on only when the "LeagueSearch" ad
 * unit exists and the ad manager reports it ready.
 */
using Champion.Advertisement;
using Marlboro;
using Marlboro.Advertisement;
using Marlboro.Xml;
using UnityEngine;

namespace Champion.UI
{
	public class UIBlindMatchPopup : UIPopupActivity
	{
		[SerializeField]
		private UIToggle toggleAd;
		[SerializeField]
		private UIGrid gridButtons;

		private OnClickAction onAd;

		public static Intent Create(OnClickAction onOK, OnClickAction onAd)
		{
			Intent it = new Intent();
			// Only non-null callbacks are stored, so a missing callback means its key is absent
			// from the intent.
			if (onOK != null)
			{
				it.AddIntentData("ON_OK", onOK);
			}

			if (onAd != null)
			{
				it.AddIntentData("ON_AD", onAd);
			}

			return it;
		}

		public override void OnCreate(Intent it)
		{
			SetOnOK(it);
			onAd = it.GetValue<OnClickAction>("ON_AD");

			if (toggleAd != null)
			{
				bool isExist = false;
				AdUnitData adUnit = AdTable.Instance.Get("LeagueSearch");
				if (adUnit != null)
				{
					isExist = MonoSingleton<AdManager>.instance.IsReady(adUnit.ID);
				}

				// When the ad is ready, the display is logged and the ad manager is told which ad
				// name is current.
				if (isExist)
				{
					LogManager.instance.UserAction(LogBase.ActionName.ADMOB_FUNCTION_SHOW, "LeagueSearch");
					MonoSingleton<AdManager>.instance.curAdName = "LeagueSearch";
				}

				toggleAd.value = isExist;
			}
		}

		public void OnToogleAdChange()
		{
			// The grid is laid out again after the toggle changes, so the buttons are rearranged.
			if (gridButtons != null)
			{
				gridButtons.repositionNow = true;
			}
		}

		public override void OnClose()
		{

		}

		public void OnClickAd()
		{
			// The popup closes before the ad callback runs.
			MonoSingleton<UIPopupManager>.instance.ClosePopup();

			if (onAd != null)
			{
				onAd();
			}
		}
	}
}
