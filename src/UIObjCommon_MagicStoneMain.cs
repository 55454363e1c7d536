/*
 * Drives a Unity NGUI screen for one character's magic stones, made up of equipped slot cells,
 * set-bonus cells, a category overview, a per-category stock list, two info panels and a sell
 * mode. A caller first passes in the collaborators through setData. It then feeds the item API
 * result to updateMagicStoneLIst, which builds the per-slot equipped array, and calls
 * updateDisplay to rebuild the cells. The list area shows the category grid when the category code
 * is 0 and one category's stones otherwise. Sell mode is read from the active state of the
 * sell-mode root and allows up to SELECT_NUM_MAX picks. tapSellButton stores the sorted sale list
 * in SAStackManager, and the getAPIParam methods build request parameters from the targeted slot
 * and the picked stone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WeldaNex;

[RequireComponent( typeof( UIScrollOverHider ) )]
public class UIObjCommon_MagicStoneMain : AppCustomBehaviour
{

    /// <summary>
    /// Set as the GameObject name of every stock-list thumbnail that setMagicStoneList creates.
    /// </summary>
    public const	string								STR_LIST_ITEM_NAME						= "MagicStoneItem";
    public const    UIObjCharaFormation_MagicStoneInfo.DISP_TYPE INFO_DISP_TYPE_EQ = UIObjCharaFormation_MagicStoneInfo.DISP_TYPE.EQUIP;
    public const    UIObjCharaFormation_MagicStoneInfo.DISP_TYPE INFO_DISP_TYPE_SL = UIObjCharaFormation_MagicStoneInfo.DISP_TYPE.SELECT;
    public const	string								BT_NAME_GOTOCATEGORY					= "bt_Category";
    /// <summary>
    /// Set as the GameObject name of each category cell that setMagicStoneCategoryList creates.
    /// </summary>
    public const    string BT_NAME_LIST_ITEM_CATEGORY       = "Category";
    /// <summary>
    /// Set as the GameObject name of each equipped slot cell that setMagicStoneEquipList creates.
    /// </summary>
    public const	string								BT_NAME_MAGICSTONE_EQ					= "MagicStone";



    public const	string								BT_NAME_REMOVE_MS          = "bt_Remove";
    public const	string								BT_NAME_EQUIPMENT_MS					= "bt_Equip";
    public const	string								BT_NAME_ENHANCE_EQ						= "bt_Enhance_equip";

    public const	string								BT_NAME_ENHANCE_SL						= "bt_Enhance_select";

    public const	string								BT_NAME_SELL							= "bt_Sell";
	public const	string								BT_NAME_START_SELLMODE					= "bt_SellMode";
    public const    string BT_NAME_CANCEL_SELLMODE = "bt_CanselSellMode";


    /// <summary>
    /// Maximum number of stones selectable for sale at once. It is also the right-hand number of
    /// the selection counter label and a multiplier in the level step of getSortValue.
    /// </summary>
    public const	int									SELECT_NUM_MAX							= 10;

	/// <summary>
	/// Maps status names, as they appear in accesaryMst.DIV_NAME, to the suffix appended to the
	/// status icon sprite name. A DIV_NAME that is not a key here makes the indexer in
	/// setMagicStoneBonustEffectInfo throw KeyNotFoundException.
	/// </summary>
	Dictionary<string, string>	DIC_STATUS	= new Dictionary<string, string>();

	/// <summary>
	/// One cell per equipped slot, at index display order minus 1. The list is rebuilt from scratch
	/// by each setMagicStoneEquipList call.
	/// </summary>
	List<UIObjCharaFormation_Detail_MagicStone>	_cellObjects_MagicStone							= new List<UIObjCharaFormation_Detail_MagicStone>();
	[SerializeField] 	private GameObject[]					_objMagicStoneRoot;
	/// <summary>
	/// 1-based number of the targeted slot. It is used minus 1 as the index into both
	/// _cellObjects_MagicStone and _equipInfoList.
	/// </summary>
	int										_targetStoneId										= 1;


	[SerializeField] 	private UIGrid							_SetEffectGridRoot;
	/// <summary>
	/// Status cells for the character's set bonuses, destroyed and recreated on every refresh.
	/// </summary>
	List<UIObjCommon_StatusInfoCell>		_bonusEffectCellList		= new List<UIObjCommon_StatusInfoCell>();


	// Magic Stone Info
	[SerializeField] 	private GameObject						_objMagicStoneInfo_equip_root;
	/// <summary>
	/// Created lazily from its prefab by the first updateDisplay call and null before that, which
	/// is why the switchDisp methods null-check the other panel.
	/// </summary>
	GameObject								_objMagicStoneInfo_equip;
	[SerializeField] 	private GameObject						_objMagicStoneInfo_select_root;
	GameObject								_objMagicStoneInfo_select;
    /// <summary>
    /// Thumbnail last tapped in the stock list. After the list is rebuilt, updateDisplay looks up
    /// the same stone again by EQUIPMENT_ID among the new cells.
    /// </summary>
    UIObj_MagicStoneThumbnail _selectedEquipInfo;

    [SerializeField] 	private GameObject						_objCategoryListRoot;
	[SerializeField]	private UIGrid							_gridRoot_CategoryList;
    List<GameObject>						_CategoryListCellObjects = new List<GameObject>();
	/// <summary>
	/// 0 means the category overview is shown. Any other value is the ACCESARY_DIV whose stones
	/// fill the stock list.
	/// </summary>
	int										_currentCategoryCode								= 0;

	[SerializeField] 	private GameObject						_objStockListRoot;
	[SerializeField]	private UIGrid							_gridRoot_StoneList;
	[SerializeField]	private UIScrollView					_scrollRoot_Stonelist;

	List<UIObj_MagicStoneThumbnail>			_MagicStoneListCellObjects					= new List<UIObj_MagicStoneThumbnail>();


	[SerializeField] 	private UILabel							_labelMagicStoneStock;
	/// <summary>
	/// Owned-stone cap taken from maxTotalEquipCount and shown in the stock label.
	/// </summary>
	int										_stockMagicStoneMax;

	[SerializeField] 	private GameObject						_objSellModeRoot;
	[SerializeField] 	private UILabel							_labelSelectCount;
	[SerializeField] 	private UILabel							_labelTotalSellValue;
	/// <summary>
	/// Running sum of SELL_VM over the currently selected stones, kept in step by setSelectItemNum.
	/// </summary>
	int										_totalSellValue										= 0;

	/// <summary>
	/// Stones picked for sale, in pick order, where each thumbnail's select number is its position
	/// plus 1. Outside sell mode it holds just the last tapped stone.
	/// </summary>
	List<UIObj_MagicStoneThumbnail>			_selectMagicStoneThumbList = new List<UIObj_MagicStoneThumbnail>();


	[SerializeField] 	private GameObject						_objBtnSellMode;
	[SerializeField]	private UILabel							_labelTotalMoney;

	[SerializeField]	private GameObject						_prefDetailMagicStone;
	[SerializeField]	private GameObject						_prefMagicStoneCategory;
	[SerializeField]	private GameObject						_prefMagicStoneThumbnail;
	[SerializeField]	private GameObject						_prefStatusInfoCell;
	[SerializeField]	private GameObject						_prefMagicStoneInfo_equip;
	[SerializeField]	private GameObject						_prefMagicStoneInfo_select;


	[SerializeField] 	private GameObject						_objListMask;
	[SerializeField] 	private GameObject						_objExpansionMagicStoneButton;
    [SerializeField]
    UIScrollOverHider scrollOverHider;
    API_item_getList.charaInfo _charaInfo;
    API_item_getList.result _item_getListResult;

	API_user_getUserInfo.result _userInfo_result;


	List<API_item_getList.equipInfo> _allEquipInfoList;
	/// <summary>
	/// Equipped stones by slot, at index DISP_ORDER minus 1. Slots with no stone are null.
	/// </summary>
	API_item_getList.equipInfo[] _equipInfoList;


	SAUIContentManager											_manager;

	UIPageUnitInfo_Main											_parentPage;
	/// <summary>
	/// Sound queued for the next setMagicStoneEquipList call, which plays it and resets this back
	/// to NOTHING.
	/// </summary>
	PLAY_AUDIO_REQ												_reqState							= PLAY_AUDIO_REQ.NOTHING;


    /// <summary>
    /// Fills the status lookup at construction so that its keys exist before any bonus cell is
    /// built.
    /// </summary>
    public UIObjCommon_MagicStoneMain()
    {
        DIC_STATUS.Add("HP", "13");
        DIC_STATUS.Add("ATK", "14");
        DIC_STATUS.Add("DEF", "15");
        DIC_STATUS.Add("SPD", "16");
        DIC_STATUS.Add("的中", "18");
        DIC_STATUS.Add("耐性", "20");
        DIC_STATUS.Add("クリ率", "19");
        DIC_STATUS.Add("クリダメ", "17");
    }

    public int stockMagicStoneMax {
        get {
            return _stockMagicStoneMax;
        }
    }

    public int targetStoneId {
        get {
            return _targetStoneId;
        }
    }

    public API_item_getList.charaInfo charaInfo {
        get {
            return _charaInfo;
        }
        set {
            _charaInfo = value;
        }
    }

    public API_item_getList.result item_getListResult {
        get {
            return _item_getListResult;
        }
        set {
            _item_getListResult = value;
        }
    }

    public API_user_getUserInfo.result userInfo_result {
        get {
            return _userInfo_result;
        }
        set {
            _userInfo_result = value;
        }
    }

    public List<API_item_getList.equipInfo> allEquipInfoList {
        get {
            return _allEquipInfoList;
        }
    }

    public API_item_getList.equipInfo[] equipInfoList {
        get {
            return _equipInfoList;
        }
    }

    public UIObj_MagicStoneThumbnail selectedEquipInfo {
        get {
            return _selectedEquipInfo;
        }
    }

    public UIObjCommon_MagicStoneMain.PLAY_AUDIO_REQ reqState {
        get {
            return _reqState;
        }
        set {
            _reqState = value;
        }
    }

    // TRUE=売却モード中
    public bool IsSellModeActive
    {
        get
        {
            // Sell mode has no separate flag; it is whether the sell-mode root object is active
            // itself.
            return _objSellModeRoot.activeSelf;
        }
    }

    public void Start() {
	}

	public void setData( SAUIContentManager manager , API_item_getList.charaInfo charaInfo , UIPageUnitInfo_Main parentPage )
	{
		// Must run before updateDisplay and the list switching, which read _charaInfo and
		// _parentPage.
		_manager = manager;
		_charaInfo = charaInfo;
		_parentPage = parentPage;
	}

	public void updateDisplay( bool doUpdateAll )
	{
		// Requires updateMagicStoneLIst to have run first, so that _equipInfoList,
		// _allEquipInfoList and the master data are set. doUpdateAll also rebuilds the category
		// and stock lists, not just the slots.
		AppDebug.Log( "UIObjCommon_MagicStoneMain : DisplayPage()" );


		if( _objMagicStoneInfo_equip == null )
		{
			// On the first call the equip panel is created hidden and empty. The last SetData
			// argument enables the panel's buttons only outside sell mode.
			_objMagicStoneInfo_equip = CreateWork( _prefMagicStoneInfo_equip , _objMagicStoneInfo_equip_root.transform );
			switchDispMagicStoneInfo_eq( false );
			_objMagicStoneInfo_equip.GetComponent<UIObjCharaFormation_MagicStoneInfo>().SetData( null , string.Empty , UIObjCharaFormation_MagicStoneInfo.DISP_TYPE.EQUIP	, !IsSellModeActive);
		}
		else if( _objMagicStoneInfo_equip.activeSelf )
		{
			// Reloads the targeted slot into the panel that is already visible, so it shows the
			// refreshed data.
			setTargetEquipMagicStone( _targetStoneId );
		}

		if( _objMagicStoneInfo_select == null )
		{
			_objMagicStoneInfo_select = CreateWork( _prefMagicStoneInfo_select , _objMagicStoneInfo_select_root.transform );
			switchDispMagicStoneInfo_sl( false );
			_objMagicStoneInfo_select.GetComponent<UIObjCharaFormation_MagicStoneInfo>().SetData( null , string.Empty , UIObjCharaFormation_MagicStoneInfo.DISP_TYPE.SELECT , !IsSellModeActive);
		}

		setMagicStoneEquipList( _equipInfoList );

		if( doUpdateAll )
		{
			setMagicStoneCategoryList();
			setMagicStoneList( _allEquipInfoList , _currentCategoryCode );
			switchListDisplay( _currentCategoryCode );
		}

		// In a category view, the earlier selection is looked up again by EQUIPMENT_ID among the
		// current thumbnails. A match is reselected only while its USE_FLG is 0, that is, while
		// the stone is not in use.
		if( _currentCategoryCode != 0 )
		{
			AppDebug.Log("_selectedEquipInfo = " + _selectedEquipInfo);
			if( _selectedEquipInfo != null )
			{
				int equipId = _selectedEquipInfo.GetEquipInfo().EQUIPMENT_ID ;


				UIObj_MagicStoneThumbnail info = _MagicStoneListCellObjects.Find(
                    thumb => thumb.GetEquipInfo().EQUIPMENT_ID == equipId
                    );
				if( info != null && info.GetEquipInfo().USE_FLG == 0)
				{

					_selectedEquipInfo = info;
					_selectedEquipInfo.SetSelectFrameActive( true );
					UIObjCharaFormation_MagicStoneInfo cmpMagicStoneInfo_select = _objMagicStoneInfo_select.GetComponent<UIObjCharaFormation_MagicStoneInfo>();
					cmpMagicStoneInfo_select.SetData( _selectedEquipInfo.GetEquipInfo() , getStrSetEffect( _selectedEquipInfo.GetEquipInfo().ACCESARY_DIV ) , UIObjCharaFormation_MagicStoneInfo.DISP_TYPE.SELECT  , !IsSellModeActive);

					if (!IsSellModeActive)
					{
						// Outside sell mode the selection list holds only the reselected stone.
						_selectMagicStoneThumbList = new List<UIObj_MagicStoneThumbnail>() { _selectedEquipInfo };
					}
				}
			}
		}

		// Needs userInfo_result to be set, because its VM value fills the money label.
		_labelTotalMoney.text = _userInfo_result.userInfo.VM.ToString();


		AppDebug.Log( "UIObjCommon_MagicStoneMain : DisplayPage()_" );
	}


	public void setTargetEquipMagicStone( int targetStoneId )
	{
		// Moves the highlight to the new 1-based slot. For example, going from slot 2 to slot 4
		// deselects cell index 1 and selects index 3. An id outside the slot range throws on the
		// list index.
		if( _targetStoneId != targetStoneId )
		{
			_cellObjects_MagicStone[ _targetStoneId - 1 ].setSelectState( false );
		}
		_targetStoneId = targetStoneId;

		_cellObjects_MagicStone[ _targetStoneId - 1 ].setSelectState( true );


		API_item_getList.equipInfo equipInfo = _equipInfoList[ _targetStoneId - 1 ];


		// An empty slot hides the equip panel and clears it. A filled slot shows the panel with
		// the stone's set-effect text.
		bool isActive = equipInfo != null ;

		switchDispMagicStoneInfo_eq( isActive );


		UIObjCharaFormation_MagicStoneInfo cmpMagicStoneInfo = _objMagicStoneInfo_equip.GetComponent<UIObjCharaFormation_MagicStoneInfo>();
		if( isActive )
		{
			cmpMagicStoneInfo.SetData( equipInfo , getStrSetEffect( equipInfo.ACCESARY_DIV ) , UIObjCharaFormation_MagicStoneInfo.DISP_TYPE.EQUIP , !IsSellModeActive);
		}
		else
		{
			cmpMagicStoneInfo.SetData( null , string.Empty , UIObjCharaFormation_MagicStoneInfo.DISP_TYPE.EQUIP , true);
		}
	}

    // 装着しているマジックストーンの一覧
    public void setMagicStoneEquipList( API_item_getList.equipInfo[] equipInfoList )
	{
		// Destroys and recreates one cell per entry of _objMagicStoneRoot, so equipInfoList needs
		// at least that many entries. Detaching each cell first takes it out of the hierarchy at
		// once, because Unity's Destroy only runs at frame end.
		foreach( UIObjCharaFormation_Detail_MagicStone cell in _cellObjects_MagicStone )
		{
			cell.transform.parent = null;
			Destroy( cell.gameObject );
		}
		_cellObjects_MagicStone = new List<UIObjCharaFormation_Detail_MagicStone>();

		for (int i = 0; i < _objMagicStoneRoot.Length; i ++)
		{
			int dispOrder = i + 1;
			GameObject objUnitCell = CreateWork( _prefDetailMagicStone , _objMagicStoneRoot[dispOrder - 1].transform );
			objUnitCell.name = BT_NAME_MAGICSTONE_EQ;
			UIObjCharaFormation_Detail_MagicStone cell = objUnitCell.GetComponent<UIObjCharaFormation_Detail_MagicStone>();
			AppDebug.Log("cell = " + cell);
			// A cell without the component is still added, as null, so that list indices keep
			// matching slot order.
			if ( cell ) {
				bool isActiveTarget = _targetStoneId == dispOrder;
				cell.SetData(dispOrder, equipInfoList[dispOrder - 1], isActiveTarget);
			}
            _cellObjects_MagicStone.Add(cell);
		}

		// Plays the queued sound after the new cells exist, then clears the request so later
		// refreshes stay silent.
		switch( _reqState )
		{
			case PLAY_AUDIO_REQ.MS_CHANGE:
				SAAudioManager.Play( "RES_ID_SE_0106" , false , 2f );
				break;
			case PLAY_AUDIO_REQ.MS_REMOVE:
				SAAudioManager.Play( "RES_ID_SE_0115" , false , 2f );
				break;
		}
		_reqState = PLAY_AUDIO_REQ.NOTHING;

		setMagicStoneBonustEffectInfo( _charaInfo.setBonusInfo );
	}


	void setMagicStoneBonustEffectInfo( List<API_item_getList.setBonusInfo> bonusInfoList  )
	{
		// Builds one cell per set bonus of the character. The bonus's ACCESARY_DIV finds its
		// master row, whose DIV_NAME picks the icon through DIC_STATUS and whose DIV_VAL is shown
		// with a leading plus.
		foreach( UIObjCommon_StatusInfoCell cell in _bonusEffectCellList )
		{
			cell.transform.parent = null;
			Destroy( cell.gameObject );
		}
		_bonusEffectCellList = new List<UIObjCommon_StatusInfoCell>();

		foreach( API_item_getList.setBonusInfo setBonusInfo in bonusInfoList )
		{
            var accMst = setBonusInfo;
			GameObject objStatusCell = CreateWork( _prefStatusInfoCell , _SetEffectGridRoot.transform );

			UIObjCommon_StatusInfoCell cmpCell = objStatusCell.GetComponent<UIObjCommon_StatusInfoCell>();

			API_item_getList.accesaryMst mst = _item_getListResult.accesaryMst.Find(
                info => info.ACCESARY_DIV == accMst.ACCESARY_DIV
            );

			string iconName = "Common_UI_ico_status_" + DIC_STATUS[mst.DIV_NAME];
			cmpCell.SetData( iconName , "+" + mst.DIV_VAL , string.Empty );

			_bonusEffectCellList.Add( cmpCell );
		}

		// Lays out the grid again after its children were replaced.
		_SetEffectGridRoot.Reposition();
	}


	void switchListDisplay( int category )
	{
		// Category 0 shows the category grid and hides the stock list, and any other code does the
		// reverse. The parent page then refreshes its buttons.
		bool displayCategory = category == 0;

		_objCategoryListRoot.SetActive( displayCategory );
		_objStockListRoot.SetActive( ! displayCategory );


		_parentPage.updateButtonDelegate_();

		if (displayCategory) {
			_gridRoot_CategoryList.Reposition();
		}
		else {
			_gridRoot_StoneList.Reposition();
			_scrollRoot_Stonelist.ResetPosition();

            // Initializes scrollOverHider again for the new thumbnails, after setMagicStoneList
            // finalized it for the old ones.
            scrollOverHider.initItem();
		}
	}

    public void redrawList()
    {
        // Reapplies the current list view, including the grid layout and the scroll reset.
        switchListDisplay(_currentCategoryCode);
    }

	void setMagicStoneCategoryList()
	{
		// Rebuilds one cell per master row, each holding the count of owned stones with that row's
		// ACCESARY_DIV. Stones whose div matches no row are left out of the total.
		if( _CategoryListCellObjects != null )
		{
			foreach( GameObject cell in _CategoryListCellObjects )
			{
				cell.transform.parent = null;
				Destroy( cell.gameObject );
			}
		}
		_CategoryListCellObjects = new List<GameObject>();

		int totalGotCount = 0;

		foreach( API_item_getList.accesaryMst info in _item_getListResult.accesaryMst )
		{
			GameObject objMSCategory = CreateWork( _prefMagicStoneCategory , _gridRoot_CategoryList.transform );
			objMSCategory.name = BT_NAME_LIST_ITEM_CATEGORY;

			// count
			int count = 0;
			foreach( API_item_getList.equipInfo equipInfo in _allEquipInfoList )
			{
				if (equipInfo.ACCESARY_DIV == info.ACCESARY_DIV) {
                    count++;
				}
			}

			var cmpCategoryLabel = objMSCategory.GetComponent<UIObjCommon_MagicStone_Category>();
			cmpCategoryLabel.SetData( info , count );

			_CategoryListCellObjects.Add( objMSCategory );

			totalGotCount += count;

		}

		// The width 3 right-aligns both numbers. For example, 12 owned of 200 gives "所持数  12 /
		// [ffffff]200[-]".
		_labelMagicStoneStock.text = getStrNumberInfo( "所持数 " , totalGotCount , _stockMagicStoneMax , 3 );

		bool canExpansion = true;
		_objExpansionMagicStoneButton.SetActive( canExpansion );
	}

    // 所持しているマジックストーンの一覧
    public void setMagicStoneList( List<API_item_getList.equipInfo> equipInfoList = null, int categoryCode = 0)
	{
		// A null list only records categoryCode and rebuilds nothing. Otherwise the list is sorted
		// in place, so the caller's list (usually _allEquipInfoList) changes order. Only stones
		// whose ACCESARY_DIV equals categoryCode get a thumbnail, and in-use stones get the
		// equipment mark.
		if( equipInfoList != null )
		{
		    AppDebug.Log("equipInfoList.Count = " + equipInfoList.Count);

			foreach( UIObj_MagicStoneThumbnail cell in _MagicStoneListCellObjects )
			{
				cell.transform.parent = null;
				Destroy( cell.gameObject );


			}
            scrollOverHider.finalizeItem();
			_MagicStoneListCellObjects = new List<UIObj_MagicStoneThumbnail>();

		    sortMSList(equipInfoList);

		    foreach( API_item_getList.equipInfo info in equipInfoList)
			{
			    bool isUsed = ! ( 0 == info.USE_FLG );

				if( info.ACCESARY_DIV == categoryCode )
				{
					GameObject objListUnitCell = CreateWork( _prefMagicStoneThumbnail , _gridRoot_StoneList.transform );
					objListUnitCell.name = STR_LIST_ITEM_NAME;

					var cmpMagicStoneInfo = objListUnitCell.GetComponent<UIObj_MagicStoneThumbnail>();

					cmpMagicStoneInfo.SetData( info );

					cmpMagicStoneInfo.setEquipmentMark( isUsed );


					_MagicStoneListCellObjects.Add( cmpMagicStoneInfo );
				}
			}

		    // Unloads assets that are no longer referenced and forces a garbage collection after
		    // the old thumbnails are destroyed.
		    Resources.UnloadUnusedAssets();
		    GC.Collect();
		}

		_currentCategoryCode = categoryCode;
	}

	public void startSellMode()
	{
		// Disables the buttons on both info panels while selling, shows the sell UI and starts
		// from an empty selection and a zero total.
		_objMagicStoneInfo_equip.GetComponent<UIObjCharaFormation_MagicStoneInfo>().setAllButtonActive( false , false );
		_objMagicStoneInfo_select.GetComponent<UIObjCharaFormation_MagicStoneInfo>().setAllButtonActive( false , false );

		_objSellModeRoot.SetActive( true );
		_objBtnSellMode.SetActive( false );
		_selectMagicStoneThumbList = new List<UIObj_MagicStoneThumbnail>();
		_labelSelectCount.text = getStrSelectStoneInfo( _selectMagicStoneThumbList.Count );
		_totalSellValue = 0;
		_labelTotalSellValue.text = _totalSellValue.ToString();
	}

	public void switchSellMode()
	{
		// Toggles sell mode based on whether the sell-mode root is currently active.
		if( IsSellModeActive )
		{
			quitSellMode();
		}
		else
		{
			startSellMode();
		}

	}

	public void finishSellComfirm()
	{
		// Clears the selection list and both labels but stays in sell mode. Unlike
		// resetSelectItem, it does not reset the thumbnails' select flags.
		_selectMagicStoneThumbList = new List<UIObj_MagicStoneThumbnail>();
		_labelSelectCount.text = getStrSelectStoneInfo( _selectMagicStoneThumbList.Count );
		_totalSellValue = 0;
		_labelTotalSellValue.text = _totalSellValue.ToString();
	}

	public void quitSellMode()
	{
		// Restores the panel buttons and clears every thumbnail's select flag. The total is reset
		// on the next startSellMode.
		_objSellModeRoot.SetActive( false );
		_objBtnSellMode.SetActive( true );
		_objMagicStoneInfo_equip.GetComponent<UIObjCharaFormation_MagicStoneInfo>().setAllButtonActive( true , false );
		_objMagicStoneInfo_select.GetComponent<UIObjCharaFormation_MagicStoneInfo>().setAllButtonActive( true , false  );
		resetSelectItem();
	}

	public void tapSellButton()
	{
        List<API_item_getList.equipInfo> sellItemList = null;

		// In sell mode, an empty selection shows an OK dialog and returns without storing
		// anything. Outside sell mode, the sale list is the single stone shown in the select
		// panel.
		if( IsSellModeActive )
		{
			if( _selectMagicStoneThumbList.Count <= 0 )
			{
				UIPageCommon_OkDialog.OpenDialog( _manager , "確認" , "売却するマジックストーンが選択されていません。\n" + "1個以上のマジックストーンを選択してください。", false , null , string.Empty );
				return;
			}

			sellItemList = new List<API_item_getList.equipInfo>();
			foreach (var item in _selectMagicStoneThumbList)
			{
				sellItemList.Add( item.GetEquipInfo() );
			}
		}
		else
		{
			UIObjCharaFormation_MagicStoneInfo cmpMagicStoneInfo_select = _objMagicStoneInfo_select.GetComponent<UIObjCharaFormation_MagicStoneInfo>();
			sellItemList = new List<API_item_getList.equipInfo>() {cmpMagicStoneInfo_select.GetEquipInfo() };
		}

        // Sorts the sale list with getSortValue and stores it under the stack key.
        sortMSList(sellItemList);
        SAStackManager.set("STACK_SELL_ITEM_LIST", sellItemList);

	}




	// ページの初期化終了
	void UIInitEnd() {

		// Hides both list roots, so neither the category grid nor the stock list shows until
		// switchListDisplay runs.
		AppDebug.Log( "UIPageCharaFormation : UIInitEnd()" );

		// アクティブ状態の初期化
		_objCategoryListRoot.SetActive( false );
		_objStockListRoot.SetActive( false );
	}

	String getStrSetEffect( int accDiv )
	{
		// Expects a master row for accDiv and returns that row's DIV_DETAIL text.
		API_item_getList.accesaryMst setBonusMst = _item_getListResult.accesaryMst.Find(
            info => info.ACCESARY_DIV == accDiv
        );
		return setBonusMst.DIV_DETAIL;
	}



	string getStrNumberInfo( string strTitle , int stock , int max , int baseCharaNum = 1 )
	{
		string strFont ="[ffffff]";

		// The alignment in the format string is built from baseCharaNum, and max is wrapped in the
		// NGUI colour tag [ffffff]…[-]. For example, ("", 3, 10, 2) gives " 3 / [ffffff]10[-]".
		return strTitle + string.Format( "{0," + baseCharaNum + ":0}" , stock ) + " / " + strFont + string.Format( "{0," + baseCharaNum + ":0}" , max ) + "[-]";
	}

	string getStrSelectStoneInfo( int stock )
	{
		// Formats the sell-mode counter as selected stones over SELECT_NUM_MAX, two characters
		// wide.
		return getStrNumberInfo( string.Empty , stock , SELECT_NUM_MAX , 2 );
	}

	public bool setSelectItemNum( UIObj_MagicStoneThumbnail item )
	{
		AppDebug.Log("setSelectItemNum(" + item.name + ")");

		bool bRet = false;

		// Toggles the stone in the sale selection. Adding fails and returns false once
		// SELECT_NUM_MAX stones are picked. Each add or remove changes _totalSellValue by the
		// stone's SELL_VM and refreshes both labels.
		if( ! item.GetSelectFlag() )
		{
			// 編成可能枠の空きチェック

			if (_selectMagicStoneThumbList.Count < SELECT_NUM_MAX) {
				AppDebug.Log("未選択なので選択状態へ");
				_selectMagicStoneThumbList.Add( item );
				item.SetSelectNum( _selectMagicStoneThumbList.Count );
				_totalSellValue += item.GetEquipInfo().SELL_VM;

				bRet = true;
			}
			else {
				AppDebug.Log("編成可能枠が全て埋まっている");
			}
		}
		else
		{
			AppDebug.Log("選択中なので選択を解除");
			// Removes by the thumbnail's 1-based number and then renumbers the rest. For example,
			// removing number 2 from [A,B,C] leaves [A,C] numbered 1 and 2.
			_selectMagicStoneThumbList[ item.GetNumber() - 1 ].ReSetSelectFlag();
			_selectMagicStoneThumbList.RemoveAt( item.GetNumber() - 1 );
			for( int i = 0 ; i < _selectMagicStoneThumbList.Count ; i ++ )
			{
				_selectMagicStoneThumbList[ i ].SetNumber( i + 1 )  ;
			}
			_totalSellValue -= item.GetEquipInfo().SELL_VM;
			bRet = true;
		}

		_labelSelectCount.text = getStrSelectStoneInfo( _selectMagicStoneThumbList.Count );
		_labelTotalSellValue.text = _totalSellValue.ToString();

		return bRet;
	}

	public void resetSelectItem()
	{
		// Clears each picked thumbnail's select flag before emptying the list.
		for( int i = 0 ; i < _selectMagicStoneThumbList.Count ; i ++ )
		{
			_selectMagicStoneThumbList[ i ].ReSetSelectFlag();
		}
		_selectMagicStoneThumbList.Clear();
	}

	public void gotoCategoryMode()
	{
		// Leaving for the category overview ends sell mode, rebuilds the category counts and hides
		// and empties the select panel.
		if( IsSellModeActive )
		{
			quitSellMode();
		}
		_currentCategoryCode = 0;
		setMagicStoneCategoryList();
		switchListDisplay( _currentCategoryCode );

		switchDispMagicStoneInfo_sl( false );

		UIObjCharaFormation_MagicStoneInfo cmpMagicStoneInfo_select = _objMagicStoneInfo_select.GetComponent<UIObjCharaFormation_MagicStoneInfo>();
		cmpMagicStoneInfo_select.SetData(null, string.Empty, UIObjCharaFormation_MagicStoneInfo.DISP_TYPE.SELECT, true);
	}

	public void selectCategory( int acceDiv )
	{
		// setMagicStoneList stores acceDiv in _currentCategoryCode, which switchListDisplay then
		// reads.
		setMagicStoneList( _allEquipInfoList , acceDiv );
		switchListDisplay( _currentCategoryCode );
	}

	public bool selectThumbnailOnList( UIObj_MagicStoneThumbnail scrDetailMS )
	{
		bool bRet = false;

		// Removes the highlight from the previous selection, found by EQUIPMENT_ID among the
		// current cells, and highlights and displays the tapped stone. It always returns true.
		switchDispMagicStoneInfo_sl( true );
		if( _selectedEquipInfo != null )
		{
			UIObj_MagicStoneThumbnail info = _MagicStoneListCellObjects.Find(
                thumb => thumb.GetEquipInfo().EQUIPMENT_ID == _selectedEquipInfo.GetEquipInfo().EQUIPMENT_ID
            );

			info.SetSelectFrameActive( false );
		}

		scrDetailMS.SetSelectFrameActive( true );
		_selectedEquipInfo = scrDetailMS;
		UIObjCharaFormation_MagicStoneInfo cmpMagicStoneInfo_select = _objMagicStoneInfo_select.GetComponent<UIObjCharaFormation_MagicStoneInfo>();
		cmpMagicStoneInfo_select.SetData( _selectedEquipInfo.GetEquipInfo() , getStrSetEffect( _selectedEquipInfo.GetEquipInfo().ACCESARY_DIV) , UIObjCharaFormation_MagicStoneInfo.DISP_TYPE.SELECT , !IsSellModeActive);
		bRet = true;

		// In sell mode the tap also toggles the stone in the sale selection. Otherwise the
		// selection list becomes just this stone.
		if( IsSellModeActive )
		{

			setSelectItemNum( scrDetailMS );
		}
		else
		{
			_selectMagicStoneThumbList = new List<UIObj_MagicStoneThumbnail>() { _selectedEquipInfo } ;
		}

		return bRet;

	}


	// 取得API用のパラメタを作る

	public Dictionary<string,string> getAPIParam_()
	{
		// Fixed query for the item list: category div 2, sorted by rare_desc, up to 250 items from
		// offset 0.
		Dictionary<string,string> param = new Dictionary<string,string>();

		param[ "item_category_div" ] = 2.ToString();
		param[ "filter_attr" ] = "rare_desc";
		param[ "op" ] = "equipDetail";
		param[ "offset" ] = 0.ToString();
		param[ "limit" ] = 250.ToString();

		return param;
	}


	public Dictionary<string,string> getAPIParam_RemoveMagicStone()
	{
		Dictionary<string,string> keyValuePairs = new Dictionary<string,string>();

		// Sends the stone in the targeted slot with op 2. The change request sends op 1 instead.
		API_item_getList.equipInfo cellObj = _equipInfoList[ _targetStoneId - 1 ];

		keyValuePairs  [ "chara_id" ] = _charaInfo.CHARA_ID.ToString();
		keyValuePairs  [ "position" ] = _targetStoneId.ToString();
		keyValuePairs  [ "op" ] = 2.ToString();
		keyValuePairs  [ "eid" ] = cellObj.EQUIPMENT_ID.ToString();

		return keyValuePairs;
	}

	public Dictionary<string,string> getAPIParam_ChangeMagicStone()
	{
		Dictionary<string,string> keyValuePairs = new Dictionary<string,string>();

		// eid is the stone picked in the list, and position is the targeted slot it goes into.
		API_item_getList.equipInfo cellObj = _selectedEquipInfo.GetEquipInfo();

		keyValuePairs  [ "chara_id" ] = _charaInfo.CHARA_ID.ToString();
		keyValuePairs  [ "position" ] = _targetStoneId.ToString();
		keyValuePairs  [ "op" ] = 1.ToString();
		keyValuePairs  [ "eid" ] = cellObj.EQUIPMENT_ID.ToString();

		return keyValuePairs;
	}



	public void updateMagicStoneLIst( API_item_getList.result result )
	{
		// Stores the API result, the stock cap and the full owned list, then derives the per-slot
		// array. This must run before updateDisplay.
		_item_getListResult = result;
		_stockMagicStoneMax = _item_getListResult.maxTotalEquipCount;
		_allEquipInfoList = _item_getListResult.equipList;

		updateUnitEquipmentMSList();
	}

	public void updateUnitEquipmentMSList()
	{
		// Fixed five-slot array. Each character equip entry puts the owned stone with the same
		// EQUIPMENT_ID at DISP_ORDER minus 1, so DISP_ORDER 3 goes to index 2. A slot with no
		// entry, or with no matching owned stone, stays null.
		API_item_getList.equipInfo[] equipInfoList = new API_item_getList.equipInfo[ 5 ];
        foreach (API_item_getList.charaEquipInfo info in _charaInfo.EQUIP_INFO)
        {
			API_item_getList.charaEquipInfo cell = info;

			int idx = cell.DISP_ORDER;
			equipInfoList[ idx - 1] = _allEquipInfoList.Find(
                equip => equip.EQUIPMENT_ID == cell.EQUIPMENT_ID
            );
		}

		_equipInfoList = equipInfoList;
	}

	public void switchDispMagicStoneInfo_eq( bool isActive )
	{
		_objMagicStoneInfo_equip.SetActive( isActive );
		// The list mask shows while either panel is active. The null check covers the select
		// panel, which does not exist yet during the first updateDisplay.
		bool isActiveList = _objMagicStoneInfo_equip.activeSelf || ( _objMagicStoneInfo_select != null && _objMagicStoneInfo_select.activeSelf );
		_objListMask.SetActive( isActiveList );
	}

	public void switchDispMagicStoneInfo_sl( bool isActive )
	{
		_objMagicStoneInfo_select.SetActive( isActive );
		bool isActiveList = ( _objMagicStoneInfo_equip != null && _objMagicStoneInfo_equip.activeSelf ) || _objMagicStoneInfo_select.activeSelf;
		_objListMask.SetActive( isActiveList );


		// Hiding the select panel also removes the highlight from the selected thumbnail, found
		// again by EQUIPMENT_ID.
		if( ! isActive )
		{
			if(_selectedEquipInfo != null)
			{
				UIObj_MagicStoneThumbnail info = _MagicStoneListCellObjects.Find(
                    thumb => thumb.GetEquipInfo().EQUIPMENT_ID == _selectedEquipInfo.GetEquipInfo().EQUIPMENT_ID
                );
				info.SetSelectFrameActive( false );
			}
		}
	}

    void sortMSList(List<API_item_getList.equipInfo> msList)
    {
        // Both overloads sort in place with the same getSortValue order.
        msList.Sort((a, b) => getSortValue(a, b));
    }

    void sortMSList(List<UIObj_MagicStoneThumbnail> msList)
    {
        msList.Sort((a, b) => getSortValue(a.GetEquipInfo(), b.GetEquipInfo()));
    }

    int getSortValue(API_item_getList.equipInfo a, API_item_getList.equipInfo b)
    {

        // Sort order: lower USE_FLG first, then higher RARE_RANK, higher LEVEL, more non-empty SUB
        // slots and higher EQUIPMENT_ID. List.Sort uses only the sign, so the level scaling keeps
        // the order. For example, levels 5 and 3 give -20, which puts the level 5 stone first.
        int useFlag = (a.USE_FLG - b.USE_FLG);
        if (useFlag != 0)
        {
            return useFlag;
        }

        int rareDiff = (a.RARE_RANK - b.RARE_RANK);
        if (rareDiff != 0)
        {
            return -rareDiff;
        }

        int diff = a.LEVEL - b.LEVEL;
        if (diff != 0)
        {
            return -diff * SELECT_NUM_MAX;
        }

        // Counts the non-empty sub slots among SUB1 to SUB3, from 0 to 3, for each stone.
        int aSlotNum = 0;
        if (!a.SUB1_SLOT.Equals(string.Empty))
        {
            aSlotNum++;
        }
        if (!a.SUB2_SLOT.Equals(string.Empty))
        {
            aSlotNum++;
        }
        if (!a.SUB3_SLOT.Equals(string.Empty))
        {
            aSlotNum++;
        }

        int bSlotnum = 0;
        if (!b.SUB1_SLOT.Equals(string.Empty))
        {
            bSlotnum++;
        }
        if (!b.SUB2_SLOT.Equals(string.Empty))
        {
            bSlotnum++;
        }
        if (!b.SUB3_SLOT.Equals(string.Empty))
        {
            bSlotnum++;
        }

        if (aSlotNum != bSlotnum)
        {
            return -(aSlotNum - bSlotnum);
        }

        return -(a.EQUIPMENT_ID - b.EQUIPMENT_ID);
    }

    public UIObjCharaFormation_Detail_MagicStone getDispOrderFromEquipmentId(int eqId)
    {
        // Finds the slot cell marked as used whose stone has eqId, or returns null if none does.
        return _cellObjects_MagicStone.Find(cell => cell._isUsed && cell.EquipInfo.EQUIPMENT_ID == eqId);
    }

    public int setTargetEquipMagicStoneFromEquipmentId(int eqId)
    {
        var cell = getDispOrderFromEquipmentId(eqId);
        // Returns -1 when the stone is in no slot. Otherwise it targets that slot and returns its
        // 1-based order.
        if (cell == null) return -1;

        setTargetEquipMagicStone(cell.dispOrder);
        return cell.dispOrder;
    }

    /// <summary>
    /// Sound request read once by setMagicStoneEquipList: MS_CHANGE and MS_REMOVE each play a
    /// different sound effect, and NOTHING plays none.
    /// </summary>
    public enum PLAY_AUDIO_REQ
	{
		MS_CHANGE,
		MS_REMOVE,
		NOTHING
	}
}
