/*
 * Drives the gear inventory screen. On entry it builds the glove and armor filter popups with
 * per-type item counts, hands a setup intent to the scrolling gear list, picks the glove or armor
 * menu from the current mode or from a gear serial in the game context, and selects that gear.
 * SetMenu and Refresh share state through the current GearModifyMode's menuMode and the popups'
 * selected data, which Refresh turns into currentSortOrder and a list filter. The two detail views
 * are created lazily from spawn points. They report equip and unequip clicks back here, where slot
 * requests go to GameItemManager and the screen refreshes on reply.
 */
using Champion.UI;
using Champion.UI.Gear;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.UserData;
using MaldivesUnity;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


//=============================================================
//	<Summary>
//	重写换装面板
//	</Summary>
//=============================================================
public class UIGearModifyPanel : UIPanelActivity {

    /// <summary>
    /// Given to the camera as its drag target during setup, only when assigned.
    /// </summary>
    [SerializeField] private UIDragView _dragView;

    /// <summary>
    /// Filled by Refresh with the gear count held against the inventory maximum.
    /// </summary>
    [SerializeField] private UILabel _inventoryCount;

    [SerializeField] private UIPopupList _sortGloveOrder;
    [SerializeField] private UILabel _sortOrderGloveLabel;

    [SerializeField] private UIPopupList _sortArmorOrder;
    [SerializeField] private UILabel _sortOrderArmorLabel;

    [Header("Detail View")]
    [SerializeField] private GameObject detailViewPrefab;
    /// <summary>
    /// Index 0 is the left view's spawn point and index 1 the right's; a missing entry leaves that
    /// view null.
    /// </summary>
    [SerializeField] private Transform[] detailViewSpawns;

    [SerializeField] private UIGearManagePanel _scrollGearPanel;

    /// <summary>
    /// Tab buttons indexed by the integer value of eMenuMode; SetMenu highlights the one matching
    /// the chosen mode and names at most three of them.
    /// </summary>
    [SerializeField] private UIGearMenuButton[] _menuButton;

    /// <summary>
    /// Sort panels, one per menu mode by index; only the one matching the current mode stays
    /// active.
    /// </summary>
    [SerializeField] private GameObject[] _menuSort;

    [SerializeField] private UINotificationIcon[] newIconMenus;

    [SerializeField] private UIButton _inventoryPurchaseButton;

    [SerializeField] private GameObject _notGearNotice;

    /// <summary>
    /// Created on first access; if creation fails for lack of a spawn point it stays null and is
    /// retried on every later access, so callers must check for null.
    /// </summary>
    public UIGearDetailView LeftView
    {
        get
        {
            if( leftView == null )
            {
                leftView = CreateDetailView( 0 );
            }

            return leftView;
        }
    }

    public UIGearDetailView RightView
    {
        get
        {
            if( rightView == null )
            {
                rightView = CreateDetailView( 1 );
            }

            return rightView;
        }
    }

    UIGearDetailView  leftView;
    UIGearDetailView  rightView;

    /// <summary>
    /// Returns null when the index has no spawn point, so no view object exists for that side.
    /// </summary>
    private UIGearDetailView CreateDetailView( int index )
    {
        Transform spawn = null;
        if( detailViewSpawns != null && index < detailViewSpawns.Length )
        {
            spawn = detailViewSpawns[ index ];
        }

        if( spawn == null )
        {
            return null;
        }

        UIGearDetailView detailView = GameObjectUtils.AttatchObject<UIGearDetailView>( spawn, detailViewPrefab );

        if( detailView != null )
        {
            // Removing the handlers before adding them keeps at most one subscription of each on
            // the view.
            detailView.Closed -= OnDetailViewClosed;
            detailView.ClickEquip -= EquipGear;
            detailView.ClickUnequip -= UnEquipGlove;


            detailView.Closed += OnDetailViewClosed;
            detailView.ClickEquip += EquipGear;
            detailView.ClickUnequip += UnEquipGlove;
        }

        return detailView;
    }

    /// <summary>
    /// Set by Refresh from the selected popup entry's data; it keeps its previous value when that
    /// data is null.
    /// </summary>
    public eSortOrder currentSortOrder;

    /// <summary>
    /// Passed to the gear list on entry as GEAR_SHOP_TYPE and recomputed from currentSortOrder on
    /// every Refresh.
    /// </summary>
    private eGearManagementType _currentShopType = eGearManagementType.ALL;

    private Dictionary<string, eSortOrder> _sortOrderGloveMap;
    private Dictionary<string, eSortOrder> _sortOrderArmorMap;

    /// <summary>
    /// Built on first read, so OnSettingGearManagementPanel can walk it before
    /// OnSettingGloveCategory has run.
    /// </summary>
    private Dictionary<string, eSortOrder> SortOrderGloveMap
    {
        get
        {
            if( _sortOrderGloveMap == null )
            {
                OnSettingGloveCategory();
            }

            return _sortOrderGloveMap;
        }
    }

    private Dictionary<string, eSortOrder> SortOrderArmorMap
    {
        get
        {
            if( _sortOrderArmorMap == null )
            {
                OnSettingArmorCategory();
            }

            return _sortOrderArmorMap;
        }
    }

    //-------------------------------------------------------------
    //	<summary>
    //	자세히 보기 닫기 버튼 클릭시 콜백.
    //	</summary>
    private void OnDetailViewClosed( GearItem gear )
    {
    }

    //-------------------------------------------------------------
    //	<summary>
    //	장비조합 UI 초기화	
    //	</summary>
    public override void OnEnter()
    {
        base.OnEnter();

        // Closing first also creates both views through the lazy getters, so their event handlers
        // are wired before any list click.
        CloseDetailViews();

        // Cleared because OnSettingGearManagementPanel only appends entries; without this every
        // re-entry would add the categories again.
        _sortGloveOrder.Clear();
        _sortArmorOrder.Clear();

        // Reads the sort maps through their lazy properties, so the two OnSetting calls that
        // follow find them built and do nothing unless a map was empty.
        OnSettingGearManagementPanel();
        OnSettingGloveCategory();
        OnSettingArmorCategory();

        //	管理面板の表示
        UIGearManagePanel.InitSellCost();
        UIGearManagePanel.InitDecompositionCoast();

        Intent newIntent = new Intent();
        newIntent[ "ROOT_PANEL" ] = this;
        newIntent[ "GEAR_SHOP_TYPE" ] = _currentShopType;
        newIntent[ "IS_MANAGEMENT" ] = false;

        _scrollGearPanel.OnEnterPanel( newIntent );

        //----------------------------------------------------------
        //	面板菜单初始化
        newIntent = new Intent();
        newIntent[ "ROOT_PANEL" ] = this;

        eMenuMode mode = eMenuMode.GLOVE_MODE;

        // The explicit cast needs the current mode to be a GearModifyMode or null; null leaves the
        // glove default.
        GearModifyMode gearMode = (GearModifyMode)MonoSingleton<GameModeManager>.instance.curGameMode;
        if( gearMode != null )
        {
            mode = gearMode.menuMode;
        }

        GearItem targetGear = null;
        Intent context = MonoSingleton<GameManager>.instance.GetContext();

        // A gear serial in the game context overrides the mode: a glove opens the glove tab, armor
        // the armor tab, and any other type keeps the mode from above.
        if( context != null && context.Contains( "ItemSn" ) )
        {
            long targetItemSn = context.GetValue<long>( "ItemSn" );
            targetGear = MaldivesInventory.GetItem( GameItemCategory.GEAR, targetItemSn ) as GearItem;

            if( targetGear != null )
            {
                switch( targetGear.GearType )
                {
                    case GearItemType.GLOVE:
                    mode = eMenuMode.GLOVE_MODE;
                    break;
                    case GearItemType.ARMOR:
                    mode = eMenuMode.ARMOR_MODE;
                    break;
                    default:
                    break;
                }
            }
        }

        SetMenu( mode );

        // Selected only after SetMenu, because SetMenu rebuilds the list through OnRefreshGearList
        // and Refresh.
        if( targetGear != null )
        {
            _scrollGearPanel.Select( targetGear.sn );
        }
    }

    public override void OnExit()
    {
        MonoSingleton<GameItemManager>.instance.ApplyMyEquipGlove();
    }

    //-------------------------------------------------------------
    //	<summary>
    //	조합상점 관리창의 정렬 카테고리 내용을 채움
    //	</summary>
    private void OnSettingGloveCategory()
    {
        // Rebuilt only when missing or empty. Keys are the display names from GetCategoryName, so
        // two orders with the same name would make the initializer throw ArgumentException.
        if( _sortOrderGloveMap == null || _sortOrderGloveMap.Count == 0 )
        {
            _sortOrderGloveMap = new Dictionary<string, eSortOrder>
            {
                { MarlboroExtension.GetCategoryName( eSortOrder.GLOVE_ALL ),eSortOrder.GLOVE_ALL },
                { MarlboroExtension.GetCategoryName( eSortOrder.GLOVE_MEGAPUNCH ),eSortOrder.GLOVE_MEGAPUNCH },
                { MarlboroExtension.GetCategoryName( eSortOrder.GLOVE_JAB ),eSortOrder.GLOVE_JAB },
                { MarlboroExtension.GetCategoryName( eSortOrder.GLOVE_HOOK ),eSortOrder.GLOVE_HOOK },
                { MarlboroExtension.GetCategoryName( eSortOrder.GLOVE_UPPERCUT ),eSortOrder.GLOVE_UPPERCUT},
            };
        }
    }

    //-------------------------------------------------------------
    //	<summary>
    //	조합상점 방어구 카테고리 텍스트 삽입.
    //	</summary>
    private void OnSettingArmorCategory()
    {
        // Same rule as the glove map: built once, keyed by display name, holding the three armor
        // orders.
        if( _sortOrderArmorMap == null || _sortOrderArmorMap.Count == 0 )
        {
            _sortOrderArmorMap = new Dictionary<string, eSortOrder>
            {
                { MarlboroExtension.GetCategoryName(eSortOrder.ARMOR_ALL),eSortOrder.ARMOR_ALL },
                { MarlboroExtension.GetCategoryName(eSortOrder.ARMOR_HP),eSortOrder.ARMOR_HP},
                { MarlboroExtension.GetCategoryName( eSortOrder.ARMOR_DEF ),eSortOrder.ARMOR_DEF },
            };
        }
    }

    //-------------------------------------------------------------
    //	<summary>
    //	조합상점 관리창의 정렬 버튼 이벤트 추가  
    //	장갑, 방어구, 관리창의 버튼을 On/Off
    //	</summary>
    private void OnSettingGearManagementPanel()
    {
        // Walks the glove map, labels each entry with its matching item count and appends it to
        // the glove popup.
        var iter = SortOrderGloveMap.GetEnumerator();
        int count = 0;
        while( iter.MoveNext() == true )
        {
            eGearManagementType type = MonoSingleton<GameItemManager>.instance.GetGearShopType( iter.Current.Value );

            string category = iter.Current.Key;
            int itemCount = CheckItemCount( type );
            // A count of zero adds no suffix; an entry with three matching items reads as its name
            // followed by (3).
            if( itemCount > 0 )
            {
                category += string.Format( "({0})", itemCount );
            }
            // The entry's data is its position in the walk cast to eSortOrder, not the map's
            // value, so the five glove entries carry 0 to 4. Refresh later reads this data back
            // into currentSortOrder.
            _sortGloveOrder.AddItem( category, (eSortOrder)count );
            count++;
        }

        count = 0;
        iter = SortOrderArmorMap.GetEnumerator();
        while( iter.MoveNext() == true )
        {
            eGearManagementType type = MonoSingleton<GameItemManager>.instance.GetGearShopType( iter.Current.Value );

            string category = iter.Current.Key;
            int itemCount = CheckItemCount( type );
            if( itemCount > 0 )
            {
                category += string.Format( "({0})", itemCount );
            }
            // Armor entries are offset by five, so the three of them carry 5, 6 and 7 as their
            // eSortOrder data.
            _sortArmorOrder.AddItem( category, (eSortOrder)( count + 5 ) );
            count++;
        }


        MonoSingleton<GameModeManager>.instance.ApplyCameraMode( "GloveShop" );
        if( _dragView != null )
        {
            MonoSingleton<CameraExtension>.instance.SetCameraDragTarget( _dragView );
        }

        // 갱신된 장비 Slot 정보가 있으면 알림을 받았는지 확인해서 다시 불러옴
        if( MonoSingleton<GameItemManager>.instance.needRefreshGloves == true )
        {
            // When the manager flags glove data as stale, it is requested again and the screen
            // refreshes once the reply arrives.
            MonoSingleton<GameItemManager>.instance.RequestRefreshGloves( () =>
            {
                Refresh();
            } );
        }
    }

    //===========================================================
    //
    //				EVENTS
    //
    //===========================================================

    //-------------------------------------------------------------
    //	<summary>
    //	인벤토리 증가 버튼 클릭
    //	</summary>
    public void PurchaseInventory()
    {
        // The next cost tier is looked up from the current inventory maximum; null means no
        // further tier exists.
        InventoryCostItem nextItem = InventoryCostTable.Instance.GetNextItem( MonoSingleton<PCDataManager>.instance.InventoryMaxCount );

        if( nextItem == null )
        {
            // With no further tier only the limit notice shows and nothing is bought.
            UIPopupUtil.ShowCommonPopup( StringTable.Instance.GetItem( "Popup_GlovesInvenExpend_UnlockLimited_Title" ),
                                         StringTable.Instance.GetItem( "Popup_GlovesInvenExpend_UnlockLimited_Desc" ) );
            return;
        }

        string title = StringTable.Instance.GetItem( "Popup_GlovesInvenExpend_PurchaseGuide_Title" );
        string desc = StringTable.Instance.Format( "Popup_GlovesInvenExpend_PurchaseGuide_Desc", nextItem.DeltaCount );

        // Refresh runs in the popup's completion callback so the new count and purchase button
        // state appear.
        UIPopupShortcut.ShowInventoryPurchasePopup( title, desc, nextItem.Price, () =>
        {
            Refresh();
        } );
    }

    /// <summary>
    /// Counts inventory gear whose table main option, cast to eGearManagementType, equals type and
    /// whose NotMaterial flag is false; of those, only rarity above 1 or a glove main option
    /// counts. For example, a rarity-1 armor piece is left out while a rarity-1 glove is counted.
    /// Null entries are skipped.
    /// </summary>
    private int CheckItemCount( eGearManagementType type )
    {
        List<GearItem> gears = new List<GearItem>();
        List<GameItem> items = MaldivesInventory.GetItems( GameItemCategory.GEAR );
        for( int i = 0; i < items.Count; i++ )
        {
            if( items[ i ] == null ) continue;
            var data = GameItemTable.Instance.GetGear( items[ i ].id );
            if( (eGearManagementType)data.mainOptionType == type && ( (GearItem)items[ i ] ).NotMaterial == false )
            {
                if( data.rarity > 1 || data.mainOptionType == MainOptionType.GLOVE )
                {
                    gears.Add( (GearItem)items[ i ] );
                }
            }
        }
        return gears.Count;
    }

    /**
     *  @brief  타입별 신규 아이콘 갱신
     **/
    public void RefreshNewIcon()
    {
    }

    //-------------------------------------------------------------
    //	<summary>
    //	매각 버튼 클릭
    //	</summary>
    public void OnSell()
    {
        Intent intent = new Intent();
        // The sell mode is entered with IS_SELL set to false.
        intent[ "IS_SELL" ] = false;

        MonoSingleton<GameManager>.instance.ChangeGameMode( GameType.GearSellMode, intent );
    }

    public void OnGearMaterial()
    {
        Intent intent = new Intent();
        UIPopupUtil.ShowPopup( "GradeUpMaterialPopup", intent, true );
    }

    //-------------------------------------------------------------
    //	<summary>
    //	장비 클릭
    //	</summary>
    public void EquipGear( GearItem gear )
    {
        if( gear == null )
        {
            return;
        }

        // Gear with no item data for its serial is ignored.
        GearItemData gearItemData = MonoSingleton<GameItemManager>.instance.GetGearItemDataFromSn( gear.sn );
        if( gearItemData == null )
        {
            return;
        }

        GearModifyMode gearMode = (GearModifyMode)MonoSingleton<GameModeManager>.instance.curGameMode;
        // The menu mode decides which slots CheckSameTypeGear searches.
        bool gloveMenu = gearMode.menuMode == eMenuMode.GLOVE_MODE;

        GearSlotItem sameItem = CheckSameTypeGear( gear, gloveMenu );
        OnEquipGear( gear, gloveMenu, sameItem );
    }

    //-------------------------------------------------------------
    //	<summary>
    //	장착 중인 주 장갑
    //	</summary>
    public GearSlotItem CheckSameTypeGear( GearItem target, bool glove )
    {
        // Searches sub-glove slots 1 to 3 for gloves, or the helmet and light robe slots
        // otherwise, and returns the first slot whose gear shares the target's main option type;
        // null when none does.
        GearItemData targetData = GameItemTable.Instance.GetGear( target.id );

        GearSlotType[] equipmentSlotTypes = null;
        if( glove == true )
        {
            equipmentSlotTypes = new[] { GearSlotType.SubGlove1, GearSlotType.SubGlove2, GearSlotType.SubGlove3 };
        }
        else
        {
            equipmentSlotTypes = new[] { GearSlotType.Helmet, GearSlotType.RobeLight };
        }

        foreach( GearSlotType slotType in equipmentSlotTypes )
        {
            GearSlotItem slotItem = MonoSingleton<GameItemManager>.instance.GetGearSlot( (byte)slotType );

            if( slotItem == null )
            {
                continue;
            }

            // Armor slots are read through the same GloveSn field; an empty slot or an unknown
            // serial is skipped.
            GearItem gear = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn( slotItem.GloveSn );
            if( gear == null )
            {
                continue;
            }

            // The target's own slot is skipped so gear never matches itself.
            if( gear.sn == target.sn )
            {
                continue;
            }

            GearItemData gearData = (GearItemData)GameItemTable.Instance.GetItemData( gear.id );
            if( targetData.mainOptionType == gearData.mainOptionType )
            {
                return slotItem;
            }
        }

        return null;
    }

    // A slot that holds the same kind of gear asks first whether the gear takes its place (GloveSlotChangePopup);
    // else the gear goes into the first free slot of the tab's slots (sub-gloves or armour), else into the first.
    private void OnEquipGear( GearItem glove, bool gloveMenu, GearSlotItem sameItem )
    {
        if( sameItem != null )
        {
            ShowSameTypeInfoPopup( glove, sameItem );
            return;
        }

        GearSlotItem slot = sameItem;
        if( slot == null )
        {
            GearSlotType[] equipmentSlotTypes = gloveMenu
                ? new[] { GearSlotType.SubGlove1, GearSlotType.SubGlove2, GearSlotType.SubGlove3 }
                : new[] { GearSlotType.Helmet, GearSlotType.RobeLight };
            GearSlotType free = equipmentSlotTypes[ 0 ];
            foreach( GearSlotType slotType in equipmentSlotTypes )
            {
                if( MonoSingleton<GameItemManager>.instance.GetGearItemFromSlotIdx( (byte)slotType ) == null )
                {
                    free = slotType;
                    break;
                }
            }
            slot = new GearSlotItem();
            slot.SlotIdx = (byte)free;
        }

        OnEquipGloveImmediately( glove, slot );
    }

    private void ShowSameTypeInfoPopup( GearItem curGlove, GearSlotItem slot )
    {
        Intent intent = new Intent();
        // OK equips the new gear straight into the matching slot; the popup also gets the gear
        // currently there and the slot index.
        UIPopupActivity.OnClickAction onClickOk = () => OnEquipGloveImmediately( curGlove, slot );
        intent[ "ON_OK" ] = onClickOk;
        intent[ "PREV_GLOVE" ] = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn( slot.GloveSn );
        intent[ "CUR_GLOVE" ] = curGlove;
        intent[ "SLOT_IDX" ] = (int)slot.SlotIdx;
        UIPopupUtil.ShowPopup( "GloveSlotChangePopup", intent, true );
    }

    bool CheckEquipSubGlove( GearItem item  )
    {
        // The default sub glove id from the constant table shows a notice and returns false; every
        // other item returns true.
        if( item.id == (int)Marlboro.Constants.ConstantTable.Instance[ Marlboro.Constants.ConstantsType.DEFAULT_SUB_GLOVE_ID ] )
        {
            UIPopupUtil.ShowCommonPopup( StringTable.Instance.GetItem( "Popup_DefaultGlovesUnEquip_Title" ), StringTable.Instance.GetItem( "Popup_DefaultGlovesUnEquip_Des" ), true, (UIPopupActivity.OnClickAction)null );
            return false;
        }
        return true;
    }

    private void OnEquipGloveImmediately( GearItem glove, GearSlotItem slot )
    {
        // Error 45004 is handed to CheckGloveCost with the same gear and slot, and any other
        // failure shows the generic request-failed popup; only success refreshes.
        MonoSingleton<GameItemManager>.instance.RequestEquipGearSlot( slot.SlotIdx, glove.sn, ( result, change_slot ) =>
        {
            if( result.isSuccess == false )
            {
                if( result.errorCode == 45004 )
                {
                    MonoSingleton<GameItemManager>.instance.CheckGloveCost( glove.sn, slot.SlotIdx );
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed( result );
                }

                return;
            }

            Refresh();
        } );
    }

    public void UnEquipGlove( GearItem glove )
    {
        if( glove == null )
        {
            return;
        }

        //	配装当前主glove
        if( MonoSingleton<GameItemManager>.instance.IsMainGlove( glove ) == true )
        {
            return;
        }

        // Gear that sits in no slot has nothing to release.
        GearSlotItem slotItem = MonoSingleton<GameItemManager>.instance.GetGearSlotItemFromSn( glove.sn );
        if( slotItem == null )
        {
            return;
        }

        // The callback does not read result; it closes the left view and refreshes only when the
        // left view exists, creating it through the getter if needed.
        MonoSingleton<GameItemManager>.instance.RequestReleaseGloveSlot( slotItem.SlotIdx, ( result, changed_slot ) =>
        {
            if( LeftView != null )
            {
                LeftView.Close();
                Refresh();
            }
        } );
    }


    public override void Refresh()
    {
        //	是否需要显示UI.
        GearModifyMode gearMode = (GearModifyMode)MonoSingleton<GameModeManager>.instance.FindModeByType( GameType.GearModifyMode );

        // The mode is found by type rather than taken from curGameMode; without a GearModifyMode
        // the labels and sort order stay as they were, and only the list and button refresh.
        if( gearMode != null )
        {
            if( gearMode.menuMode == eMenuMode.GLOVE_MODE )
            {
                // The label mirrors the popup's selected text, count suffix included.
                _sortOrderGloveLabel.text = _sortGloveOrder.value;

                _inventoryCount.text = StringTable.Instance.Format( "Scene_EquipManage_Equip_Rate", MaldivesInventory.GetItemCount( GameItemCategory.GEAR ), MonoSingleton<PCDataManager>.instance.InventoryMaxCount );

                if( _sortGloveOrder.data != null )
                {
                    currentSortOrder = (eSortOrder)_sortGloveOrder.data;
                }
            }
            else if( gearMode.menuMode == eMenuMode.ARMOR_MODE )
            {
                _sortOrderArmorLabel.text = _sortArmorOrder.value;
                _inventoryCount.text = StringTable.Instance.Format( "Scene_EquipManage_Equip_Rate", MaldivesInventory.GetItemCount( GameItemCategory.GEAR ), MonoSingleton<PCDataManager>.instance.InventoryMaxCount );

                if( _sortArmorOrder.data != null )
                {
                    currentSortOrder = (eSortOrder)_sortArmorOrder.data;
                }
            }
        }

        // The shop type mapped from the sort order is what OnEnter passes to the gear list next
        // time.
        _currentShopType = MonoSingleton<GameItemManager>.instance.GetGearShopType( (eSortOrder)currentSortOrder );

        RefreshNewIcon();
        RefreshRightPanel( currentSortOrder );

        if( _inventoryPurchaseButton != null )
        {
            InventoryCostItem nextItem = InventoryCostTable.Instance.GetNextItem( MonoSingleton<PCDataManager>.instance.InventoryMaxCount );
            // Disabled when the current maximum has no next tier, the same case that shows the
            // limit popup in PurchaseInventory.
            _inventoryPurchaseButton.isEnabled = nextItem != null;
        }
    }

    private void RefreshRightPanel( eSortOrder sort )
    {
        // ALL orders and any unlisted value show the unfiltered list; the others filter by the
        // matching management type.
        switch( sort )
        {
            case eSortOrder.GLOVE_ALL:
            _scrollGearPanel.RefreshGearItems();
            break;
            case eSortOrder.GLOVE_MEGAPUNCH:
            _scrollGearPanel.RefreshGearItems( eGearManagementType.MEGA_PUNCH );
            break;
            case eSortOrder.GLOVE_UPPERCUT:
            _scrollGearPanel.RefreshGearItems( eGearManagementType.POWER_UPPERCUT );
            break;
            case eSortOrder.GLOVE_JAB:
            _scrollGearPanel.RefreshGearItems( eGearManagementType.POWER_JAB );
            break;
            case eSortOrder.GLOVE_HOOK:
            _scrollGearPanel.RefreshGearItems( eGearManagementType.POWER_HOOK );
            break;
            case eSortOrder.ARMOR_ALL:
            _scrollGearPanel.RefreshGearItems();
            break;
            case eSortOrder.ARMOR_HP:
            _scrollGearPanel.RefreshGearItems( eGearManagementType.HP );
            break;
            case eSortOrder.ARMOR_DEF:
            _scrollGearPanel.RefreshGearItems( eGearManagementType.DEF );
            break;
            default:
            _scrollGearPanel.RefreshGearItems();
            break;
        }
    }

    public void OnClickLeftGloves()
    {
        SetMenu( eMenuMode.GLOVE_MODE );
    }

    public void OnClickLeftGears()
    {
        SetMenu( eMenuMode.ARMOR_MODE );
    }

    public void CloseDetailViews()
    {
        if( LeftView != null )
        {
            LeftView.Close();
        }

        if( RightView != null )
        {
            RightView.Close();
        }
    }

    //	菜单设置
    public void SetMenu( eMenuMode menu )
    {
        CloseDetailViews();

        // Names are indexed by the integer value of the menu mode, so _menuButton must not be
        // longer than this list.
        List<string> buttonNames = new List<string>();
        buttonNames.Add( "Common_EquipType_Glove" );
        buttonNames.Add( "Common_EquipType_Armor" );

        buttonNames.Add( "Common_EquipType_VIP" );

        for( int i = 0; i < _menuButton.Length; i++ )
        {
            // The button whose index equals the mode's integer value gets its background and the
            // On label format; the rest get the Off format.
            bool isMenu = (int)menu == i ? true : false;
            _menuButton[ i ]._background.SetActive( isMenu );
            if( isMenu == true )
                _menuButton[ i ]._label.text = StringTable.Instance.Format( "Scene_EquipManage_On_TabButton", StringTable.Instance.GetItem( buttonNames[ i ] ) );
            else
                _menuButton[ i ]._label.text = StringTable.Instance.Format( "Scene_EquipManage_Off_TabButton", StringTable.Instance.GetItem( buttonNames[ i ] ) );
        }

        // 순서 변경
        for( int i = 0; i < _menuSort.Length; i++ )
        {
            _menuSort[ i ].SetActive( i == (int)menu ? true : false );
        }

        // The mode is stored before Refresh, which reads menuMode to pick the glove or armor
        // popup.
        GearModifyMode gearMode = (GearModifyMode)MonoSingleton<GameModeManager>.instance.curGameMode;
        if( gearMode != null )
        {
            gearMode.SetMenuMode( menu );
        }

        _scrollGearPanel.OnRefreshGearList();
        Refresh();
    }

    public void OnChangeSortOrder()
    {
        Refresh();
    }

    public void SetGearListCount( int count )
    {
        // The empty notice shows only when the list has no gear.
        _notGearNotice.SetActive( count == 0 );
    }
}
