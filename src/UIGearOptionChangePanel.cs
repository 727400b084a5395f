/*
 * Shows the option-change screen for one gear item, taken from the context's TARGET_GEAR on entry
 * or set through SetGearItem, and opens tab 0 on entry. Both tab methods pass this panel and the
 * gear to the tab panel, for tab 0 or tab 1.
 */
using UnityEngine;
using Marlboro.GameItem;

/**
 *  @class  UIGearOptionChangePanel
 *  @brief  장비 옵션 변경창 패널.
 */
public class UIGearOptionChangePanel : UIPanelActivity
{
	[SerializeField]
	private UITabPanelActivity	_optionChangeTabPanel;
	
	private GearItem _gearItem;

	class BackupData : Champion.IBackup
	{
		public int tab;
	}
	
	public void SetGearItem( GearItem gItem )
	{
		_gearItem = gItem;
	}
	
	public override void OnEnter()
	{
		base.OnEnter();

		Intent context = MonoSingleton<GameManager>.instance.GetContext();
		
		if( context != null && context.Contains( "TARGET_GEAR" ) == true )
		{
			_gearItem = context.GetValue<GearItem>( "TARGET_GEAR" );
		}
		OnOptionTab();
	}
	
	public void OnOptionTab()
	{
		if( _optionChangeTabPanel == null )
		{
            return;
		}
		
		Intent intent = new Intent();
		intent[ "PARENT" ] = this;
		intent[ "GEAR_ITEM" ] = _gearItem;
		
		_optionChangeTabPanel.SetTabEnterRefresh( 0, intent );
	}
	
	public void OnOptionValueTab()
	{
        if( _optionChangeTabPanel == null )
        {
            return;
        }

        Intent intent = new Intent();
        intent[ "PARENT" ] = this;
        intent[ "GEAR_ITEM" ] = _gearItem;
        
		_optionChangeTabPanel.SetTabEnterRefresh( 1, intent );
	}
	
	public override Champion.IBackup Backup()
	{
		// Saves only the current tab index.
		return new BackupData { tab = _optionChangeTabPanel.GetCurTabIdx() };
	}

	public override void Restore( Champion.IBackup backup )
	{
		BackupData data = backup as BackupData;
		if( data == null )
			return;

		// Any saved tab other than 0 restores the second tab.
		if( data.tab == 0 )
			OnOptionTab();
		else
			OnOptionValueTab();
	}
}
