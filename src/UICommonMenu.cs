/*
 * Runs the slide-out common menu. Opening starts a one-second timer for the shield countdown,
 * rebuilds the rolling shop offer images, refreshes the profile, shield and bonus gold displays,
 * and plays the DOTween tween with id ON on the tween target; closing plays OFF. The animating
 * flag blocks menu toggling until OnEnterComplete or OnLeaveComplete clears it, and without
 * animation the tween is completed at once. Shield state lives in protectType, which SetProtect
 * writes and GetRemainTime and SetProtectTime read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Marlboro.ExtraIncome;
using UnityEngine.UI;
using NorveVanHelper = NorveVan.NorveVanHelper;
using static MaldivesUnity.Consts;

using Shop = Marlboro.Shop;
using CRMProductTable = Marlboro.Shop.CRMProductTable;
using CRMProductData = Marlboro.Shop.CRMProductData;
using CRMProductContainer = Marlboro.Shop.CRMProductContainer;

using UINotificationIcon = Champion.UI.UINotificationIcon;

public class UICommonMenu : MonoBehaviour
{
	[HeaderAttribute( "[user Info]" )]
	[SerializeField]
	private UITexture socialTexture;
	[SerializeField]
	private UILabelHelper userName;
	[SerializeField]
	private UILabelHelper userLv;
	[SerializeField]
	private UISlider expSlider;
	[SerializeField]
	private UILabel expLabel;
	[SerializeField]
	private UILabel goldBonus;
	[SerializeField]
	private UISprite _flag;

	[HeaderAttribute( "[protect UI]" )]
	[SerializeField]
	private UISprite goldSprite;
	[SerializeField]
	private UISprite superSprite;
	[SerializeField]
	private UISprite noneSprite;
	[SerializeField]
	private UILabel protectTitle;
	[SerializeField]
	private UILabelHelper protectTime;
	[SerializeField]
	private UISprite protectSprite;
	[SerializeField]
	private Transform sceneButtonRoot;
	[SerializeField]
	private GameObject[] activeTargets;
	[SerializeField]
	private UIButton openButton;
	[SerializeField]
	private UIButton homeButton;
	[SerializeField]
	private GameObject GoldBonusTime;

	[HeaderAttribute( "[Tweening]" )]
	[SerializeField]
	private GameObject tweenTarget;

	[HeaderAttribute( "[Tutorial]" )]
	[SerializeField]
	private AddTutorialCustomUI01 _tutorial01;
	[SerializeField]
	private AddTutorialCustomUI02 _tutorial02;
	[SerializeField]
	private AddTutorialCustomUIBack _tutorial03;

	[SerializeField]
	Champion.UI.UIRollingImage rolling;
	[SerializeField]
	Champion.UI.UICustomButton _alramButton;
	[SerializeField]
	GameObject _alramNewMark;

	#region properties
	/// <summary>
	/// OpenCommoneMenu compares against this and returns early when asked for the state the menu
	/// already has.
	/// </summary>
	public bool isOpened { get; private set; }
	/// <summary>
	/// Mirrors the open button's enabled flag; it reads false when no button is assigned, and
	/// writes are ignored in that case.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			return openButton != null ? openButton.isEnabled : false;
		}
		set
		{
			if( openButton != null ) openButton.isEnabled = value;
		}
	}

	public bool isHomeButtonEnabled
	{
		get
		{
			return homeButton != null ? homeButton.isEnabled : false;
		}
		set
		{
			if( homeButton != null ) homeButton.isEnabled = value;
		}
	}
	#endregion

	#region fields
	/// <summary>
	/// True while an open or close tween runs; OnClickMenu ignores clicks in the meantime.
	/// </summary>
	private bool animating;
	private ProtectType protectType;

	private enum ProtectType
	{
		none,
		gold,
		super,
	}

	// CRM 기본 이미지 ( CRM 정보가 없거나 만료된 보물상자가 없을 때 표시됨 )
	private readonly string SHOP_DEFAULT_IMAGE = "Atlases/shop/Crm/SC_main_shop";
	#endregion

	void Awake()
	{
		// The thumbnail load starts here; RefreshProfileImage tries again on each open if the
		// texture is still the default one.
		MarlboroExtension.SetThumbnailImage( this, socialTexture, PCDataManager.instance.ThumbnailUrl );
		SetActiveTargets( false );

		_tutorial01.Init();
		_tutorial02.Init();
		_tutorial03.Init();
	}

	/// <summary>
	/// Runs every second through InvokeRepeating while the menu is open. A negative remaining time
	/// means the shield ran out, so the shield state is read again; if no shield is left, that also
	/// stops the timer.
	/// </summary>
	void UpdateTime()
	{
		var remTime = GetRemainTime();
		if( remTime.TotalSeconds < 0 )
			RefreshProtect();
		else
			SetProtectTime( remTime );
	}

	/// <summary>
	/// Returns zero when no shield is active, so the caller never sees a negative value in that
	/// case.
	/// </summary>
	System.TimeSpan GetRemainTime()
	{
		TimeSpan remainTime;
		if( protectType == ProtectType.gold )
		{
			remainTime = PCDataManager.instance.GoldProtectRemainTime;
		}
		else if( protectType == ProtectType.super )
		{
			remainTime = PCDataManager.instance.SuperProtectRemainTime;
		}
		else
		{
			remainTime = System.TimeSpan.Zero;
		}

		return remainTime;
	}

	#region UI Event
	public void OnClickMyProfileMode()
	{
		UIPanelManager.ShowMyProfilePanel();
	}

	public void OnClickBonusGold()
	{
		// The countdown is refreshed first, so the label is current even when the claim is
		// refused.
		RefreshGoldBonus();

		if( !PCDataManager.instance.CanExtraIncome )
		{
			AudioController.Play( "UI_Button_Refuse" );
            return;
		}

		// On success, the reward popup opens, achievement checks run, and the menu closes without
		// animation; a failed result does nothing here.
		PCDataManager.instance.GetExraIncomeReward((result, reward_data) => 
		{
			if( result.isSuccess )
		    {
				Intent intent = new Intent();
				intent["SELECTED_ITEM_DATA"] = (ExtraIncomePriceData)reward_data;
				intent["EXTRA_INCOME_TYPE"] = eIncomePopupType.Gold;
				UIPopupUtil.ShowPopup("ExtraIncomeRewardPopup", intent, true);

				AchievementManager.OnEtcUpdate();
				AchievementManager.OnAlways();

				OpenCommoneMenu( false, false );
			}
		} );
	}

	public void OnClickMenu()
	{
		OutGameTutorialManager tutorialManager = MonoSingleton<OutGameTutorialManager>.instance;
		if( tutorialManager != null && tutorialManager.use )
		{
			// The tutorial step is set even when the click is then ignored because a tween is
			// running.
			tutorialManager.curtom01Index = 1;
		}

		if( animating )
			return;

		// Notification icons are reset and refreshed only before opening, so the marks inside the
		// menu are current when it appears.
		if( !isOpened )
		{
			UINotificationIcon.ResetAll();
			UINotificationIcon.RefreshAll();
		}

		OpenCommoneMenu( !isOpened, true );
	}
	#endregion

	#region Infomation

	void RefreshUserInfo()
	{
		userName.DoRefresh( PCDataManager.instance.userName );
		userLv.DoRefresh( PCDataManager.instance.level );

		Int16 lv = (Int16)PCDataManager.instance.level;
		long exp = PCDataManager.instance.experience;

		UIProfilePanel.SetBoxerLevelInfo( lv, exp, expSlider, expLabel );

		MarlboroExtension.SetFlagImage( _flag, PCDataManager.instance.Country );
	}

	void RefreshProtect()
	{
		bool isGoldPro = PCDataManager.instance.IsGoldProtect;
		bool isSuperPro = PCDataManager.instance.IsSuperProtect;

		// The super shield takes priority whenever it is active; the gold shield is shown only
		// when super is off.
		if( isSuperPro || ( isGoldPro && isSuperPro ) )
		{
			SetProtect( "PermanentMenu_SuperShield_Used", superSprite, ProtectType.super );
		}
		else if( isGoldPro )
		{
			SetProtect( "PermanentMenu_GoldShield_Used", goldSprite, ProtectType.gold );
		}
		else
		{
			// With no shield left, the per-second timer stops; it starts again the next time the
			// menu opens.
			CancelInvoke( "UpdateTime" );
			SetProtect( "PermanentMenu_Shield_None", noneSprite, ProtectType.none );
		}
	}

	private void RefreshProfileImage()
	{
		if( socialTexture.mainTexture == MonoSingleton<Constants>.instance.defaultThumbnail
		   && !string.IsNullOrEmpty( PCDataManager.instance.ThumbnailUrl ) )
		{
			MarlboroExtension.SetThumbnailImage( this, socialTexture, PCDataManager.instance.ThumbnailUrl );
		}
	}

	/// <summary>
	/// The shared protect sprite copies the atlas and sprite name from the chosen template sprite.
	/// The type must be stored before SetProtectTime runs, because that method reads it.
	/// </summary>
	void SetProtect( string title, UISprite sprite, ProtectType type )
	{
		protectTitle.text = Marlboro.StringTable.StringTable.Instance.GetItem( title );

		if( sprite != null )
		{
			protectSprite.atlas = sprite.atlas;
			protectSprite.spriteName = sprite.spriteName;
		}

		protectType = type;
		SetProtectTime( GetRemainTime() );
	}

	void SetProtectTime( TimeSpan remainTime )
	{
		if( protectType == ProtectType.none )
		{
			protectTime.DoRefresh( string.Empty );
		}
		else
		{
			protectTime.DoRefresh( remainTime.ToString( 2 ) );
		}
	}

	void RefreshGoldBonus()
	{
		if( goldBonus == null ) return;

		TimeSpan remainTime = PCDataManager.instance.ExtraIncomeRemainTime;
		// A next income time equal to DateTime.MaxValue shows the [ERROR] text and leaves the
		// countdown object as it was.
		if( PCDataManager.instance.NextExtraIncomeTime == DateTime.MaxValue )
		{
			goldBonus.text = Marlboro.StringTable.StringTable.Instance.GetItem( "[ERROR]" );
			return;
		}
		else if( remainTime.TotalSeconds <= 0 )
		{
			// A remaining time of zero or less hides the countdown object without changing its
			// text.
			GoldBonusTime.SetActive( false );
		}
		else
		{
			string txt = MarlboroExtension.GetShieldRemainTimeString( remainTime, "Scene_Main_ExtraIncome_RemainTime" );
			goldBonus.text = txt;
			GoldBonusTime.SetActive( true );
		}
	}
	#endregion

	/// <summary>
	/// isOpened and animating are set before any refresh runs, and the open and home buttons are
	/// hidden for as long as the menu is open.
	/// </summary>
	void OpenCommoneMenu( bool open, bool animate )
	{
		if( open == isOpened )
			return;

		isOpened = open;
		animating = animate;

		if( open )
		{
			InvokeRepeating( "UpdateTime", 0f, 1f );
			CreateCRMRollingImage();
			RefreshProtect();
			RefreshGoldBonus();
			RefreshUserInfo();
			RefreshProfileImage();
			SetActiveTargets( true );

			// The lobby alarm state is read on each open, and the new mark flag is cleared right
			// after it is shown, so the mark appears only once.
			_alramButton.isEnabled = NorveVanHelper.IsLobbyList;
			_alramNewMark.SetActive( NorveVanHelper.IsNewLobbyList );

			NorveVanHelper.IsNewLobbyList = false;

			MonoSingleton<OutGameTutorialManager>.instance.PlayIndicator();
		}
		else
		{
			CancelInvoke( "UpdateTime" );
		}

		openButton.gameObject.SetActive( !open );
		homeButton.gameObject.SetActive( !open );

		string type = open ? "ON" : "OFF";
		// Restarts the tweens on the target whose id is ON or OFF; Complete then jumps them to
		// their end state when no animation is wanted.
		DG.Tweening.DOTween.Restart( tweenTarget, type, true );

		if( !animate )
		{
			DG.Tweening.DOTween.Complete( tweenTarget, true );
		}
	}

	public void Close()
	{
		OpenCommoneMenu( false, false );
	}

	void CreateCRMRollingImage()
	{
		// Counts offers skipped for being bought, expired or missing from the product table; the
		// rest add their rolling image name in list order.
		int removeCnt = 0; // 만료 / 구매한 CRM-Info 제외
		var rollinglist = new List<string>();

		var crmList = PCDataManager.instance.crmList;
		if( crmList != null )
		{
			foreach( var crmInfo in crmList )
			{
				// The remaining time is measured against the shared UTC now; any negative value
				// counts as expired.
				var remainTime = crmInfo.expired_date - MaldivesUnity.Util.CommonUtil.UTCNow;
				if( crmInfo.buy || remainTime < System.TimeSpan.Zero )
				{
					removeCnt++;
					continue;
				}

				var crmData = CRMProductTable.Instance.GetCRMData( crmInfo.crm_id );
				if( crmData == null )
				{
					removeCnt++;
					continue;
				}

				rollinglist.Add( crmData.Rollupimage );
			}
		}

		// CRM 정보 없거나 모두 만료된 경우 기본 이미지 표시
		if( crmList == null || crmList.Count == 0 || crmList.Count == removeCnt )
		{
			// For example, with three offers where one is bought and two are expired, removeCnt
			// reaches 3, equal to the count, so the list holds only the default image.
			rollinglist.Add( SHOP_DEFAULT_IMAGE );
		}

		if( rolling != null )
		{
			// The image list is built even when no rolling component is assigned; in that case it
			// is just discarded.
			rolling.Create( rollinglist, true );
		}
	}

	void SetActiveTargets( bool show )
	{
		// An unset or empty array does nothing, and null entries inside it are skipped.
		if( activeTargets == null || activeTargets.Length == 0 )
			return;

		for( int i = 0; i < activeTargets.Length; i++ )
		{
			GameObject go = activeTargets[i];
			if( go == null )
				continue;

			go.SetActive( show );
		}
	}

	public void OnEnterComplete()
	{
		animating = false;
	}

	public void OnLeaveComplete()
	{
		// Targets are hidden only after the closing tween ends, so they stay visible while the
		// menu slides out.
		SetActiveTargets( false );
		animating = false;
	}

	public void OnDefenseRecord()
	{
		Intent intent = new Intent();
		MonoSingleton<UIPopupManager>.instance.ShowPopup( new PopupInfo( "DefenseRecordPopup", intent, true ) );
	}

	public void OnNotice()
	{
		var platformType = PCDataManager.instance.platform;
		var uid = PCDataManager.instance.UID;
		var memberIdx = PCDataManager.instance.MEMBER_IDX;

		string uri = string.Empty;
		// The notice page is picked by the configured server environment; any other environment
		// throws, so no page opens.
		switch( Champion.Util.Settings<Champion.Util.Configuration>.Instance.PelvedexEnvironment )
		{
		case PelvedexEnvironment.Live:
		{
			uri = NorveVanHelper.GetWebNoticeUrl( "http://notice-ext.example:10025/list", platformType, uid , memberIdx );
		}
		break;
		case PelvedexEnvironment.Test:
		{
			uri = NorveVanHelper.GetWebNoticeUrl( "http://ts-notice-ext.example:10025/list", platformType, uid , memberIdx );
		}
		break;
		default:
		throw new System.Exception( "대상서버 설정 에러" );
		}

		UIPopupUtil.ShowWebviewPopup( uri );
	}

	public void OnClickSupport()
	{
		var uid = PCDataManager.instance.UID;
		// The support page is built from the player UID and name and opened in the web view popup.
		var uri = NorveVan.NorveVanClient.GetCsUrl( uid, PCDataManager.instance.userName );

		UIPopupUtil.ShowWebviewPopup( uri );
	}
}
