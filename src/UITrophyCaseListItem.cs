/*
 * Shows one trophy tab button. Refresh loads the tab's trophy data and name and counts how many of
 * the tab's achievements are already rewarded. It then shows the trophy image when all are
 * rewarded, or a percentage label with a gauge otherwise. OnClick and OnPopup open the same trophy
 * popup with the trophy data and parent panel; OnClick passes -1 as the achievement ID, while
 * OnPopup passes the given one.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITrophyCaseListItem : MonoBehaviour
{
	[SerializeField]
	private UILabel			_name;
	[SerializeField]
	private UILabel			_achvRate;
	[SerializeField]
	private UITexture		_trophy;
	[SerializeField]
	private UISprite		_gage;

	private Marlboro.Achievement.TrophyData		_tData = null;

	[SerializeField]
	private UITrophyCasePanel	_parent;
	[SerializeField]
	private GameObject			_gageObj;

	[SerializeField]
	private Champion.UI.UINotificationIcon _icon;

	/// <summary>
	/// The tab number, set in the inspector, is the key for the trophy data, the achievement list
	/// and the notification icon.
	/// </summary>
	[SerializeField]
	private int _tabs = 1;

	#region properties
	public int tabs { get { return _tabs; } }
	#endregion

	public void Refresh()
	{
		// _tData is kept for the click handlers, so Refresh has to run before a click for the
		// popup to receive trophy data.
		_tData = Marlboro.Achievement.AchievementTable.Instance.GetTrophyData( _tabs );
		if( _tData != null )
		{
			string resname = string.Format( "Textures/Glo_Trophy_Icon/{0}", _tData.ResourceName );
			_trophy.mainTexture = ResourceManager.LoadTexture( resname );

			_name.text = Marlboro.StringTable.StringTable.Instance.GetItem( _tData.Name );
		}

		// With no achievement list, Refresh stops here, leaving the rate, gauge and notification
		// icon untouched.
		List< Marlboro.Achievement.AchievementData > achvList = Marlboro.Achievement.AchievementTable.Instance.GetTrophyTabAchivList( _tabs );
		if( achvList == null )
			return;

		int count = achvList.Count;

		int rewardedCount = 0;
		for( int i=0; i<achvList.Count; ++i )
		{
			if( AchievementManager.instance.IsRewarded( achvList[i].AchievementID ) )
				++rewardedCount;
		}

		_trophy.gameObject.SetActive( count == rewardedCount ? true : false );
		_achvRate.gameObject.SetActive( count == rewardedCount ? false : true );

		// The rate is a percentage: 3 of 8 rewarded gives 37.5, and the gauge fill becomes 0.375.
		float rate = ((float)rewardedCount / (float)count) * 100f;
		_achvRate.text = string.Format( Marlboro.StringTable.StringTable.Instance.GetItem( "Scene_Trophy_AchvRate" ), rate );

		_gage.fillAmount = rate * 0.01f;

		_gageObj.SetActive( count == rewardedCount ? false : true );

		// The notification icon is bound to this tab before it is refreshed.
		_icon.Format( _tabs );
		_icon.Refresh();
	}

	public void OnClick()
	{
		Intent intent = new Intent();

		intent[ "TROPHY_DATA" ] = _tData;
		intent[ "TROPHY_PANEL" ] = _parent;
		intent[ "ACHV_ID" ] = -1;

		MonoSingleton<UIPopupManager>.instance.ShowPopup( new PopupInfo( "TrophyCasePopup", intent, true ) );
	}

	public void OnPopup( int achvID )
	{
		Intent intent = new Intent();

		intent["TROPHY_DATA"] = _tData;
		intent["TROPHY_PANEL"] = _parent;
		intent["ACHV_ID"] = achvID;

		MonoSingleton<UIPopupManager>.instance.ShowPopup( new PopupInfo( "TrophyCasePopup", intent, true ) );
	}
}
