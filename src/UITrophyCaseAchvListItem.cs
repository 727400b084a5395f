/*
 * Shows one achievement row in the trophy popup list. Init stores the achievement ID and callback,
 * builds or reuses a single reward icon under the icon anchor, then fills the description,
 * progress text, slider and state marks from the achievement table and the manager. OnRewardClick
 * checks again with the manager that the reward can be claimed, and that gear inventory has room
 * for a gear reward, before passing the ID to the stored callback. The actual claim happens in the
 * caller.
 */
using System;
using UnityEngine;

using StringTable = Marlboro.StringTable.StringTable;
using StringContainer = Marlboro.StringTable.StringContainer;
using AchievementData = Marlboro.Achievement.AchievementData;
using AchievementType = Marlboro.Achievement.AchievementType;
using MissionType = Marlboro.Achievement.MissionType;
using GearItemData = Marlboro.GameItem.GearItemData;

public class UITrophyCaseAchvListItem : MonoBehaviour
{
	[SerializeField]
	private UILabel _desc;
	[SerializeField]
	private UILabel _progress;
	[SerializeField]
	private UISlider _slider;

	/// <summary>
	/// Set by Init; when it is null, OnRewardClick passes all checks and then does nothing.
	/// </summary>
	private Action< int > _onReward;

	public int ID { get; protected set; }

	[SerializeField]
	private GameObject _rewardBtn;
	[SerializeField]
	private GameObject _complate;
	[SerializeField]
	private GameObject _inProgress;
	[SerializeField]
	private GameObject _notInProgress;

	[SerializeField]
	private Transform _commonRewardIconPos;

	/// <summary>
	/// Handler for the reward button. Each check returns silently on failure, so the callback runs
	/// only when every check passes.
	/// </summary>
	public void OnRewardClick()
	{
		bool canReward = AchievementManager.instance.CanComplete( ID );
		if( !canReward )
			return;

		Achievement achiev = AchievementManager.instance.GetAchievement( ID );
		if( achiev.data.Rewards == null || achiev.data.Rewards.Count <= 0 )
			return;

		// Only the first reward is checked: if the lookup finds it as gear, the inventory check
		// for one slot must pass, and if no gear is found the check is skipped.
		GearItemData gear = Marlboro.GameItem.GameItemTable.Instance.GetGear( achiev.data.Rewards[0].ID );
		if( gear != null && !UIPopupShortcut.CheckGearInventory( 1, false ) )
			return;

		if( _onReward != null )
			_onReward( ID );
	}

	public void Init( int achivID, Action<int> OnReward )
	{
		ID = achivID;

		AchievementData achievData = null;
		if( Marlboro.Achievement.AchievementTable.Items.ContainsKey( achivID ) )
			achievData = Marlboro.Achievement.AchievementTable.Items[achivID];

		if( achievData != null )
		{
			// The icon prefab is instantiated only when the anchor is empty; later Init calls
			// reuse the anchor's first child and just reinitialize it with the new rewards.
			if( _commonRewardIconPos.transform.childCount == 0 )
			{
				string prefabPath = string.Format( "Prefabs/UI/UIItems/CommonRewardIcon" );
				GameObject prefabObj_Reward = (GameObject)GameObject.Instantiate( Resources.Load( prefabPath ) );

				UICommonRewardIcon common = prefabObj_Reward.GetComponent<UICommonRewardIcon>();
				if( common != null )
				{
					common.Init( achievData.Rewards );
				}

				// The local transform is reset after parenting so the icon sits exactly on the
				// anchor with no rotation and unit scale, whatever the prefab's own values.
				prefabObj_Reward.transform.SetParent( _commonRewardIconPos.transform );
				prefabObj_Reward.transform.localEulerAngles = Vector3.zero;
				prefabObj_Reward.transform.localPosition = Vector3.zero;
				prefabObj_Reward.transform.localScale = Vector3.one;
			}
			else
			{
				UICommonRewardIcon common = _commonRewardIconPos.GetChild(0).GetComponent< UICommonRewardIcon >();
				if( common != null )
				{
					common.Init( achievData.Rewards );
				}
			}
		}

		// When the ID is not in the table, the reward icon is left as it was, but the callback and
		// row info are still updated.
		_onReward = OnReward;

		InitAchievementInfos();
	}

	#region Achievement Info
	protected void InitAchievementInfos()
	{
		Achievement achv = AchievementManager.instance.GetAchievement( ID );

		AchievementData data = null;
		if( Marlboro.Achievement.AchievementTable.Items.ContainsKey( ID ) )
			data = Marlboro.Achievement.AchievementTable.Items[ID];

		_desc.text = AchievementManager.GetDescText( ID );

		// pCount is the number shown as progress; it stays 0 when the manager has no such
		// achievement.
		int pCount = 0;
		if( achv != null )
		{
			// Capped display: with currentCount 12 and completeCount 10 the label reads 10/10 when
			// IsCurrentMin holds, otherwise 12/10.
			if( IsCurrentMin( achv ) )
			{
				pCount = Mathf.Min( achv.currentCount, achv.completeCount );
			}
			else
			{
				pCount = achv.currentCount;
			}
		}

		var canReward = AchievementManager.instance.CanComplete( ID );
		var isRewarded = AchievementManager.instance.IsRewarded( ID );
		var isWorking = AchievementManager.instance.IsWorking( ID );

		// Both progress marks are cleared first, so at most one is shown, and neither is shown
		// when the achievement is not being worked on.
		_inProgress.SetActive( false );
		_notInProgress.SetActive( false );

		if( isWorking )
		{
			if( achv.currentCount == 0 )
				_notInProgress.SetActive( true );
			else
				_inProgress.SetActive( true );

			_progress.text = StringTable.Instance.Format( "Popup_MissionGuide_MissionList_Progress_Color", pCount, achv.completeCount );
			// The slider uses the raw uncapped count; for example, 3 of 10 gives 0.3.
			_slider.value = (float)achv.currentCount / (float)achv.completeCount;
		}
		else
		{
			// When the achievement is not being worked on, it is shown as finished, with the
			// table's target value on both sides and a full slider.
			if( data != null )
				_progress.text = StringTable.Instance.Format( "Popup_MissionGuide_MissionList_Progress_Color", data.AchievementValue, data.AchievementValue );
			else
				_progress.text = string.Empty;
			_slider.value = 1;
		}

		_rewardBtn.SetActive( canReward );
		_complate.SetActive( isRewarded );
	}

	/// <summary>
	/// Returns true for regular achievements, and for any other type whose mission type is not med;
	/// returns false for a null achievement.
	/// </summary>
	private bool IsCurrentMin( Achievement achv )
	{
		if( achv == null )
			return false;

		return ( achv.type == AchievementType.regular || achv.data.missionType != MissionType.med );
	}
	#endregion
}
