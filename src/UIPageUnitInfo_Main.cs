/*
 * Runs a unit information page that lists the player's units as a sortable thumbnail grid and
 * shows the selected unit either as a status detail or as a magic stone equipment view. At start
 * it requests four UI prefabs and a manual, reads system parameters from the shared stack, and
 * sends the first unit list request once no list exists yet. Every request goes through callWWW,
 * which stores the request kind in _connectState and sets isConnect so that later calls are
 * dropped until APICallbackFunc clears it. APISuccessCallback then branches on that state and
 * often chains the next request: units, then stones, then user info. Button clicks are routed by
 * GameObject name. Slot expansion spends gems through the page base path, is tracked by
 * _expansionParam (2 for units, 3 for stones, 0 when idle), and shows the old and new limits once
 * the reloaded data arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Unity adds a UIScrollOverHider wherever this component is attached; the scrollOverHider field is
/// used around every thumbnail rebuild and after each sort.
/// </summary>
[RequireComponent( typeof( UIScrollOverHider ) )]
public class UIPageUnitInfo_Main : UIPageAppBase {

	//ステート
	public enum STATE {
		/// <summary>
		/// APISuccessCallback handles RELOAD_CHARAINFO, GET_MS_LIST, GET_USERINFO, CHANGE_EQUIPMENT
		/// and REMOVE_EQUIPMENT; any other value falls past its switch to the reset at its end.
		/// </summary>
		GET_CHARA_LIST,
		GET_MS_LIST,
		GET_USERINFO,
		GET_SYSTEM_PARAM,
		CHANGE_EQUIPMENT,
		REMOVE_EQUIPMENT,
		RELOAD_CHARAINFO,
		EXPANSION_UNIT,	//	ユニット拡張
		EXPANSION_MAGICSTONE,	//	ストーン拡張
		DEFAULT,
	}

	//	ユニット詳細のモード切り替え
	public enum DISP_MODE {
		/// <summary>
		/// Picks which of the two panel roots is active; setTabMenuState shows one panel and
		/// disables the tab button for that mode.
		/// </summary>
		UNIT_DETAIL,
		MAGICSTONE,
	}

	/// <summary>
	/// Sprite names that setButtonEnable swaps onto a tab: BASE for a clickable tab, CURRENT for
	/// the tab of the mode being shown.
	/// </summary>
	public const string BASE_TAB_SPRITE_NAME = "Common_UI_btn_common_11";
	public const string CURRENT_TAB_SPRITE_NAME = "Common_UI_btn_common_28";

	/// <summary>
	/// Tab sizes used by setButtonEnable: the current tab is drawn 110x70 and a clickable tab
	/// 110x60.
	/// </summary>
	public const int TAB_BUTTON_W_BASE = 110;
	public const int TAB_BUTTON_H_BASE = 60;
	public const int TAB_BUTTON_H_CURRENT = 70;

	/// <summary>
	/// Every unit thumbnail GameObject is renamed to this, so UIButtonClicked can route its clicks
	/// to one case.
	/// </summary>
	public const string STR_LIST_UNITITEM_NAME = "UnitItem";

	// モード切替
	private Dictionary<DISP_MODE, DISP_MODE> DIC_DISP_MODE_NEXT = new Dictionary<DISP_MODE, DISP_MODE>{
		{DISP_MODE.UNIT_DETAIL, DISP_MODE.MAGICSTONE},
		{DISP_MODE.MAGICSTONE, DISP_MODE.UNIT_DETAIL},
	};

	//	コネクト結果ステート
	private STATE _connectState = STATE.DEFAULT;
	/// <summary>
	/// Set by callWWW and cleared in APICallbackFunc and AppPageBaseAPIPopOnStartPage. While it is
	/// true, callWWW, LoadCharaInfo, LoadMagicStoneInfo, ExpansionMax and the equip and remove
	/// callbacks return without sending anything.
	/// </summary>
	private bool isConnect = false;

	/* Prefab */
	[SerializeField] private UIScrollView _scrollRoot;
	[SerializeField] private UIGrid _gridUnitList;
	/// <summary>
	/// Null until the first updateUnitThumbList call builds it; later calls reuse these thumbnails
	/// and refill them by CHARA_ID instead of recreating them.
	/// </summary>
	List<UIObj_PhantomListItem> _unitThumbList = null;
	/// <summary>
	/// Placeholder slots that pad the grid from the unit count up to _charaStockMax;
	/// setBlankItemToUnitList only appends to this list.
	/// </summary>
	List<GameObject> _unitBlankList = new List<GameObject>();
	[SerializeField] private GameObject _objSortMenuRoot;
	private UIObjCommon_SortMenu _scrSortMenu;
	/// <summary>
	/// Total unit count from the last unit list response, used as the limit of the next unit list
	/// request; it starts at 0.
	/// </summary>
	private int _stockPhantomMax = 0;
	/// <summary>
	/// The highlighted thumbnail, assigned only in selectUnitThumb; its charaInfo feeds both detail
	/// panels and the stone panel's setData lookup.
	/// </summary>
	private UIObj_PhantomListItem _selectedUnitThumb = null;
	[SerializeField] private UIObjCharaFormation_PhantomInfoFrame _scrUnitBaseInfoFrame;
	// ユニット詳細
	[SerializeField] private GameObject _objUnitInfoDetailRoot;
	/// <summary>
	/// Created on first use by initUI_unitInfoDetail under _objUnitInfoDetailRoot.
	/// </summary>
	private UIObjCommon_UnitInfoDetail _unitInfoDetail = null;
	// マジックストーン詳細
	[SerializeField] private GameObject _objUnitMagicStoneMainRoot;
	/// <summary>
	/// Created lazily by DisplayPage or initUI_magicStoneInfo. Its being null tells
	/// APISuccessCallback that the first unit list has arrived and the page must still be built.
	/// </summary>
	private UIObjCommon_MagicStoneMain _magicStoneInfo = null;

	// 表示モード
	private DISP_MODE _dispMode = DISP_MODE.MAGICSTONE;

	/// <summary>
	/// Null until the first unit list response arrives; isPopPageOnStartPage uses this null to send
	/// the initial request.
	/// </summary>
	private List<API_item_getList.charaInfo> _allCharaInfoList = null;
	/// <summary>
	/// Unit slot limit taken from maxTotalCharaCount. It sets how many blanks pad the grid and is
	/// the before and after value shown for a unit expansion.
	/// </summary>
	private int _charaStockMax = 0;

	[SerializeField] private UIButton _btSwitchToStatus;
	[SerializeField] private UIButton _btSwitchToMagicStone;
	[SerializeField] private GameObject _objItemBlank;
	[SerializeField] private GameObject _objPrefExpansion;
	/// <summary>
	/// Loading indicator: switched on before each request sent from this class and off when
	/// APISuccessCallback ends without chaining another request.
	/// </summary>
	[SerializeField]
	private GameObject	_LoadLabel;
	[SerializeField]
	private UIScrollOverHider scrollOverHider;

	//	拡張用
	int _expansionParam = 0;
	/// <summary>
	/// _expansionParam holds the pending expansion kind and is also sent as use_div.
	/// _expansionOldValue keeps the limit read when the dialog opened, so checkExpansionUpdate can
	/// show old and new side by side.
	/// </summary>
	int _expansionOldValue = -1;
	/// <summary>
	/// Read from the shared stack in UIInit; gem cost, step and maximum for both expansion kinds
	/// come from here.
	/// </summary>
	API_system_getParameter.result		_systemParamResult;
	/// <summary>
	/// Filled by AppPageBaseAPICallback when the gem spend returns, and read by
	/// AppPageBaseAPIPopOnStartPage to choose between error handling and a reload.
	/// </summary>
	API_user_useGem.result				_useGemResult;

#region initialize
	/// <summary>
	/// Queues the four prefabs that are later fetched with SACB_GetLoadedPrefab, reads the system
	/// parameters, and starts LoadEndWait, which signals readiness.
	/// </summary>
	protected override void UIInit() {
		SACB_GetObjectRequest( "RES_ID_UIOBJ_PHANTOMLISTITEM", typeof( GameObject ) );
		SACB_GetObjectRequest( "RES_ID_UIOBJCOMMON_SORTMENU", typeof( GameObject ) );
		SACB_GetObjectRequest( "RES_ID_UIOBJCOMMON_UNITINFODETAIL", typeof( GameObject ) );
		SACB_GetObjectRequest( "RES_ID_UIOBJCOMMON_MAGICSTONEMAIN", typeof( GameObject ) );

		//	システムパラメータ
		_systemParamResult = WeldaNex.SAStackManager.get( "STACK_SYSTEM_PARAM" ) as API_system_getParameter.result;

		StartCoroutine( LoadEndWait() );
	}

	// Rsource取得待ち
	private IEnumerator LoadEndWait() {
		// Manual 10002 is requested before waiting, so it loads alongside the prefabs;
		// SetInitComplete runs only after both report finished, checking once per frame.
		UIPageOther_Manual.Status.GetLoadRequest( "10002" );
		//リソースロード
		while (!SACB_IsPrefabLoadEnd()) {
			yield return 0;
		}
		//	Manualロード
		while (!UIPageOther_Manual.Status.IsLoadEnd( "10002" )) {
			yield return 0;
		}

		//	Ready
		SetInitComplete();
		yield return 0;
	}

	protected override void UIInitEnd() {
		AppDebug.Log( "UIPageCharaFormation : UIInitEnd()" );
		base.UIInitEnd();
	}
#endregion

#region web_communication
	// WebApi通信
	protected void APICallbackFunc( DRWwwBase.Header header ) {
		// Clears the lock before handing the header to the base handler, so a follow-up request
		// issued from APISuccessCallback (GET_MS_LIST chaining GET_USERINFO, for example) is not
		// rejected by callWWW.
		isConnect = false;
		AppDebug.Log( "connectFinish : " + _connectState );

		base.APICallbackFunc( header );
	}

	/// <summary>
	/// Branches on the state saved by callWWW. Branches that send another request return early,
	/// which keeps the loading label on and lets the new request own _connectState; branches that
	/// break reset the state and hide the label.
	/// </summary>
	protected override void APISuccessCallback( DRWwwBase.Header header ) {
		switch ( _connectState ) {
			case STATE.RELOAD_CHARAINFO:
			{
				// Replaces the whole unit list and both counters; _stockPhantomMax becomes the
				// limit of the next unit list request.
				API_item_getList.result result = header.getResult<API_item_getList.result>();
				_allCharaInfoList = result.charaList;
				_charaStockMax = result.maxTotalCharaCount;
				_stockPhantomMax = result.totalCount;
				// On the first response the stone panel does not exist yet, so the page is built
				// and the tabs are set; on later reloads only the thumbnails are refilled.
				if ( _magicStoneInfo == null ) {
					DisplayPage();
					setTabMenuState( _dispMode );
				}
				updateUnitThumbList();
				// After a unit expansion, the result dialog is shown and the state resets.
				// Otherwise the stone list is requested and the method returns with the label
				// still on.
				if ( _expansionParam > 0 ) {
					checkExpansionUpdate();
				} else {
					LoadMagicStoneInfo();
					return;
				}
			}
			break;
			case STATE.GET_MS_LIST:
			{
				AppDebug.Log( "connectReq : GET_MS_LIST" );
				API_item_getList.result result = header.getResult<API_item_getList.result>();

				// Binds the stone panel to the selected unit's entry in the freshly loaded list,
				// matched by CHARA_ID; Find yields null if that unit is no longer listed.
				_magicStoneInfo.setData( OwnerScreenManager, _allCharaInfoList.Find( info => info.CHARA_ID == _selectedUnitThumb.charaInfo.CHARA_ID ), this );
					//	装備情報更新
				_magicStoneInfo.updateMagicStoneLIst( result );
				// After a stone expansion, the panel redraws and the result dialog is shown. User
				// info is requested again only when the panel has none yet; otherwise the state
				// resets here.
				if ( _expansionParam > 0 ) {
					_magicStoneInfo.updateDisplay( true );
					checkExpansionUpdate();
					if ( _magicStoneInfo.userInfo_result != null ) {
						break;
					}
				}
				// Normal path: fetch user info next, so the label stays on until GET_USERINFO
				// completes.
				callWWW( DRWwwManager.API.USER_GET_INFO, STATE.GET_USERINFO );
				return;
			}
			case STATE.GET_USERINFO:
			{
				AppDebug.Log( "connectReq : GET_USERINFO" );
				// User info is kept both on the panel and in the shared stack under
				// STACK_USERINFO_RESULT.
				_magicStoneInfo.userInfo_result = header.getResult<API_user_getUserInfo.result>();
				WeldaNex.SAStackManager.set("STACK_USERINFO_RESULT", _magicStoneInfo.userInfo_result );
				_magicStoneInfo.updateDisplay(true);
				//	ユーザー情報取得後にManual呼び出し
				if ( UIPageOther_Manual.Status.IsDisplayFirstManual("10002") ) {
					WeldaNex.SAStackManager.set("UIPageOther_Manual::ManualCode", "10002" );
					OwnerScreenManager.PageOpen(  "RES_ID_UIPageOther_Manual", true );
				}
				updateButtonDelegate();
			}
			break;
			case STATE.CHANGE_EQUIPMENT:
			{
				// Records which sound the panel should play, then reloads the unit list. That
				// reload chains the stone list and user info, so the label stays on through the
				// whole chain.
				_magicStoneInfo.reqState = UIObjCommon_MagicStoneMain.PLAY_AUDIO_REQ.MS_CHANGE;
				LoadCharaInfo();
			}
			return;
			case STATE.REMOVE_EQUIPMENT:
			{
				_magicStoneInfo.reqState = UIObjCommon_MagicStoneMain.PLAY_AUDIO_REQ.MS_REMOVE;
				LoadCharaInfo();
			}
			return;
		}

		// Reached only by branches that do not chain another request.
		_connectState = STATE.DEFAULT;
		_LoadLabel.SetActive(false);
	}

	//	拡張用
	protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header) {
		// Handles responses to requests sent with usePageBase true; in this class only
		// ExpansionMax sends one. The result is only stored here, and AppPageBaseAPIPopOnStartPage
		// acts on it.
		AppDebug.Log( "AppPageBaseAPICallback()"  );

		switch ( handle.APICode ){
		case DRWwwManager.API.USER_USEGEM:
			{
				_useGemResult = header.getResult<API_user_useGem.result>();

				AppDebug.Log( "_connectState = " + _connectState + " ===============================================" );
				AppDebug.Log( "_useGemResult.ERR_CODE = " + _useGemResult.ERR_CODE );
			}
			break;
		}
		AppDebug.Log( "AppPageBaseAPICallback()_"  );
	}
	//	拡張用
	protected override bool AppPageBaseAPIPopOnStartPage() {
		// On a negative ERR_CODE the pending expansion is dropped, and code -108 offers the shop.
		// On success it reloads units for kind 2 or stones for kind 3 and keeps _expansionParam
		// set, so that reload's success branch shows the old and new limits.
		AppDebug.Log( "AppPageBaseAPIPopOnStartPage()"  );
		AppDebug.Log( "_connectState = " + _connectState );

		// The lock is cleared first so the reload requested below is not dropped by callWWW.
		isConnect = false;
		switch ( APILastCallhandler.APICode ){
		case DRWwwManager.API.USER_USEGEM:
			{
				AppDebug.Log( "_useGemResult.ERR_CODE = " + _useGemResult.ERR_CODE );
				//	エラーチェック
				if ( _useGemResult.ERR_CODE < 0 ) {
					_expansionParam = 0;
					switch( _useGemResult.ERR_CODE ){
					//	不足エラー
					case -108:
						{
							UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager,
								"拡張できません",
								"ソウルジェムが足りません\n購入しますか？",
								string.Empty, 
								(bool dialogResult) =>
							   	{
									if( dialogResult == true ) {
									// The screen key is upper-cased, matching the all-caps key
									// used by bt_Back.
									WeldaNex.SAUISystemManager.setScreenChange( "RES_ID_UIScreenShop".ToUpper() );
									}
								},
								string.Empty, string.Empty);
						}
						break;
					}
				} else {
					if ( _expansionParam == 2 ) {
						LoadCharaInfo();
					} else {
						LoadMagicStoneInfo();
					}
					//	ここで処理を抜ける
					return false;
				}
			}
			break;
		}
		_connectState = STATE.DEFAULT;
		AppDebug.Log( "AppPageBaseAPIPopOnStartPage()_"  );
		return false;
	}

	// AppPageBase.isPopPageOnStartPage
	protected override bool isPopPageOnStartPage(){
		// Sends the first unit list request when none has arrived yet; it returns false in every
		// case.
		base.isPopPageOnStartPage();
		// ユニット一覧取得
		if( _allCharaInfoList == null ){
			LoadCharaInfo(); 
			return false;
		}
		return false;
	}
#endregion

#region Update
	protected override void UIUpdate()
	{
		base.UIUpdate();
	}
#endregion Update

#region ButtonDelegate
	/// <summary>
	/// Clicks are matched on the clicked GameObject's name, so renaming a button or list item in a
	/// prefab detaches it from its case here.
	/// </summary>
	protected override void UIButtonClicked( UIButton btn ) {
		AppDebug.Log( "UIButtonClicked(" + btn.name + ")" );

		switch ( btn.name ) {
		// <戻る
		case "bt_Back":
			WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UISCREENMYPAGE");
			break;
		// ステータス表示に切り替え
		case "bt_SwitchToStatus":
			_dispMode = DISP_MODE.UNIT_DETAIL;
			// _dispMode is set before initUI_unitInfoDetail because that method activates its root
			// from the mode.
			initUI_unitInfoDetail( _selectedUnitThumb.charaInfo );

			setTabMenuState( _dispMode );
			updateButtonDelegate();
			break;
		// マジックストーン表示に切り替え
		case "bt_SwitchToMagicStone":
			_dispMode = DISP_MODE.MAGICSTONE;
			setTabMenuState( _dispMode );
			// The stone list is fetched only the first time; after that the cached result is
			// redrawn for the selected unit.
			if ( _magicStoneInfo.item_getListResult == null ) {
				LoadMagicStoneInfo();
			} else {
				initUI_magicStoneInfo( _selectedUnitThumb.charaInfo );
			}
			updateButtonDelegate();
			break;
		// ユニット一覧でユニット選択
		case STR_LIST_UNITITEM_NAME:
			// All thumbnails share one name, so the component on the clicked object identifies the
			// unit.
			UIObj_PhantomListItem targetUnitItem = btn.gameObject.GetComponent<UIObj_PhantomListItem>();
			selectUnitThumb( targetUnitItem );
			break;
		// カテゴリ選択に戻る(マジックストーン章)
		case "bt_Category":
			_magicStoneInfo.gotoCategoryMode();
			updateButtonDelegate();
			break;
		// カテゴリ選択(マジックストーン章)
		case "Category":
			UIObjCommon_MagicStone_Category tartgetCategory = btn.gameObject.GetComponent<UIObjCommon_MagicStone_Category>();
			// The category's ACCESARY_DIV from its master data is the id passed to the panel.
			int selectCategoryId = tartgetCategory._accesaryMst.ACCESARY_DIV;
			_magicStoneInfo.selectCategory( selectCategoryId );
			updateButtonDelegate();
			break;
		// 編集対象のマジックストーンスロットの選択(マジックストーン章)
		case "MagicStone":
			UIObjCharaFormation_Detail_MagicStone targetMsObj = btn.gameObject.GetComponent<UIObjCharaFormation_Detail_MagicStone>();
			_magicStoneInfo.setTargetEquipMagicStone( targetMsObj.dispOrder );
			updateButtonDelegate();
			break;
		// 装備候補マジックストーン選択(マジックストーン章)
		case "MagicStoneItem":
			UIObj_MagicStoneThumbnail scrMSThumb = btn.gameObject.GetComponent<UIObj_MagicStoneThumbnail>();
			// Finds the thumbnail whose EQUIP_INFO contains the tapped stone's EQUIPMENT_ID; null
			// means no listed unit wears that stone.
			UIObj_PhantomListItem targetThumb = _unitThumbList.Find( info => info._item_charaInfo.EQUIP_INFO.Find( eq => eq.EQUIPMENT_ID == scrMSThumb.GetEquipInfo().EQUIPMENT_ID ) != null );
			//	ユニットが装備中？（装備中のものはＵＩくださいページさんのものか、装備に変化した自ユニット）
			if ( targetThumb != null ) {
				//	売却モードでない？
				if ( !_magicStoneInfo.IsSellModeActive ) {
					int equipmentId = scrMSThumb.GetEquipInfo().EQUIPMENT_ID;
					//	自ユニット？
					if ( targetThumb == _selectedUnitThumb ) {
						// For the selected unit, it targets the slot holding this stone; a
						// negative return skips the button refresh.
						int ret = _magicStoneInfo.setTargetEquipMagicStoneFromEquipmentId( equipmentId );
						if ( ret >= 0 ) {
							updateButtonDelegate();
						}
					} else {
						string teststr = "選択したマジックストーンを装備している\nユニットを選択しますか？";
						// For another unit, the player is asked first. On Yes, the unit is
						// selected before the slot is targeted, because selectUnitThumb rebinds
						// the stone panel to the new unit in magic stone mode.
						UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager,
							"装備中のユニットがいます",
							teststr,
							string.Empty, 
							(bool isSelectYes) => {
							    if( isSelectYes == true ) {
									selectUnitThumb( targetThumb );
									_magicStoneInfo.setTargetEquipMagicStoneFromEquipmentId( equipmentId );
									updateButtonDelegate();
								}
							},
							string.Empty, string.Empty);
					}
				}
			} else {
				// A stone no unit wears is picked in the list; the panel's return decides whether
				// the buttons are refreshed.
				if ( _magicStoneInfo.selectThumbnailOnList( scrMSThumb ) ) {
					updateButtonDelegate();
				}
			}
			break;
		// マジックストーン装備解除(マジックストーン章)
		case "bt_Remove":
			// targetStoneId is used as a 1-based slot number, so it must be at least 1 here; the
			// same holds for bt_Equip and bt_Enhance_equip.
			API_item_getList.equipInfo currentEquipInfo = _magicStoneInfo.equipInfoList[_magicStoneInfo.targetStoneId - 1 ];
			WeldaNex.SAStackManager.set( "STACK_CURRENT_EQUIP_INFO", currentEquipInfo );
			UIPageCharaEquipment_Remove.OpenDialog( base.OwnerScreenManager, removeMagicStoneCallback );
			break;
		// 装備選択画面に移動(マジックストーン章)
		case "bt_Equip":
			API_item_getList.equipInfo currentEquipInfo2 = _magicStoneInfo.equipInfoList[_magicStoneInfo.targetStoneId - 1 ];
			// A filled slot only shows a warning; an empty slot sends the equip request straight
			// away, with no confirm dialog.
			if ( currentEquipInfo2 != null ) {
				UIPageCommon_OkDialog.OpenDialog( OwnerScreenManager, "警告", "選択中のスロットは既に装備中のため\n新たにマジックストーンを装備できません。", false, null, string.Empty );
			} else {
				equipMagicStoneCallback( true );
			}
			break;
		// マジックストーンの強化ページへ(マジックストーン章)
		case "bt_Enhance_equip":
			API_item_getList.equipInfo currentEquipInfo3 = _magicStoneInfo.equipInfoList[_magicStoneInfo.targetStoneId - 1 ];
			WeldaNex.SAStackManager.set( "STACK_CURRENT_EQUIP_INFO", currentEquipInfo3 );
			UIPageCharaEquipment_Select.OpenDialog( base.OwnerScreenManager, enhaceCallback );
			break;
		case "bt_Enhance_select":
			// Unlike bt_Enhance_equip, this enhances the stone chosen in the list rather than the
			// stone in the target slot.
			WeldaNex.SAStackManager.set( "STACK_CURRENT_EQUIP_INFO", _magicStoneInfo.selectedEquipInfo.GetEquipInfo() );
			UIPageCharaEquipment_Select.OpenDialog( base.OwnerScreenManager, enhaceCallback );
			break;
		//	マジックストーンの売却ページへ(マジックストーン章)
		case "bt_Sell":
			_magicStoneInfo.tapSellButton();
			UIPageCharaFormation_SellConfirmation.OpenDialog( base.OwnerScreenManager, sellComfirmationCallback );
			break;
		//	複数売却モード切り替え(マジックストーン章)
		case "bt_SellMode":
			_magicStoneInfo.switchSellMode();
			updateButtonDelegate();
			break;
		//	複数売却モードキャンセル(マジックストーン章)
		case "bt_CanselSellMode":
			_magicStoneInfo.quitSellMode();
			break;
		// 装備確認から通常状態への復帰
		case "bt_Close_eq":
			_magicStoneInfo.switchDispMagicStoneInfo_eq( false );
			break;
		// 売却確認から復帰
		case "bt_Close_sl":
			_magicStoneInfo.switchDispMagicStoneInfo_sl( false );
			break;

		//	ここから拡張
		case "btTips":
			WeldaNex.SAStackManager.set("UIPageOther_Manual::ManualCode", "10002" );
			OwnerScreenManager.PageOpen(  "RES_ID_UIPageOther_Manual", true );
			break;
		case "btExpansionUnit":
			openExpansionDialog(2);//  ユニット拡張
			break;
		case "btExpansionMagicStone":
			openExpansionDialog(3);//  ストーン拡張
			break;
		}
	}
#endregion ButtonDelegate

	/// <summary>
	/// Checks the kind, records it, and shows either a limit-reached notice that clears the kind or
	/// a confirm dialog whose answer goes to ExpansionMax. For example, a current limit of 100 with
	/// a maximum of 100 shows the notice and spends no gems.
	/// </summary>
	void openExpansionDialog( int exParam){
		// Only 2 (units) and 3 (stones) are accepted; any other value returns and leaves
		// _expansionParam unchanged.
		if ( exParam != 2 && exParam != 3 ) {
			return;
		}
		_expansionParam = exParam;
		string str = string.Empty;
		string category = string.Empty;

		int needGemNum = 0;
		int expNum = 0;
		int maxSlotNum = 0;

		if ( _expansionParam == 2 ) {
			category = "ユニット";
			// The current limit is captured now so checkExpansionUpdate can compare it with the
			// reloaded limit.
			_expansionOldValue = _charaStockMax;

			//	拡張に必要な石の数
			needGemNum = _systemParamResult.charaSysInfo.requireExtendCharaGemCount;
			//	枠数
			expNum = _systemParamResult.charaSysInfo.onceExtendCharaCount;
			//	マックス
			maxSlotNum = _systemParamResult.charaSysInfo.maxExtendCharaCount;
		} else {
			category = "マジックストーン";
			// Reads the stone limit from the stone panel, which must already exist when kind 3 is
			// chosen.
			_expansionOldValue = _magicStoneInfo.stockMagicStoneMax;

			//	拡張に必要な石の数
			needGemNum = _systemParamResult.equipSysInfo.requireExtendEquipGemCount;
			//	枠数
			expNum = _systemParamResult.charaSysInfo.onceExtendCharaCount;
			//	マックス
			maxSlotNum = _systemParamResult.equipSysInfo.maxExtendEquipCount;
		}

		//	現在の最大数が存在数を超えていないか
		if ( _expansionOldValue >= maxSlotNum ) {
			str = "これ以上" + category + "所持枠は\n拡張できません。";
			str += "\n\n現在の" + category + "所持枠："
				+ "[ffff00]" + _expansionOldValue + "[-]";

			UIPageCommon_OkDialog.OpenDialog( OwnerScreenManager, "拡張上限", str, false, null, string.Empty );
			_expansionParam = 0;
			return;
		}
		str = "ソウルジェム"
			+ "[ffff00]" + needGemNum + "個[-]を消費して\n";
		str += category + "所持枠を"
			+ "[ffff00]" + expNum + "枠[-]拡張できます\n";
		str += "拡張しますか？";

		str += "\n\n現在の" + category + "所持枠："
			+ "[ffff00]" + _expansionOldValue + "[-]";

		// Nothing is sent until ExpansionMax receives the Yes or No answer.
		UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager,
			"確認",
			str,
			string.Empty, 
			ExpansionMax,
			string.Empty, string.Empty);
		return;
	}
	//	最大拡張呼び出し
	void ExpansionMax(bool positive){
		// On Yes, sends USER_USEGEM with use_div set to the kind and use_cnt set to that kind's
		// gem cost, read again from the system parameters. On No, the pending kind is cleared.
		AppDebug.Log( "ExpansionMax(" + positive + ") =======================================================================" );
		if ( positive ) {	//	Yes!
			if (isConnect == true) {
				return;
			}
			int needGemNum;
			if ( _expansionParam == 2 ) {
				needGemNum = _systemParamResult.charaSysInfo.requireExtendCharaGemCount;
			} else {
				needGemNum = _systemParamResult.equipSysInfo.requireExtendEquipGemCount;
			}
			Dictionary<string, string> param = new Dictionary<string, string>()
			{
				{ "device_model_name",	UIPageMypage_Top.getDeviceModelName() },
				{ "use_div",			_expansionParam.ToString() },
				{ "use_cnt",			needGemNum.ToString() },
			};
			// Sent through AppPageBaseCallWebAPI, so its result is handled in
			// AppPageBaseAPICallback and AppPageBaseAPIPopOnStartPage rather than in
			// APISuccessCallback.
			callWWW( DRWwwManager.API.USER_USEGEM, STATE.EXPANSION_UNIT, param, true );
		} else {//	No...
			_expansionParam = 0;
		}
	}
	
	//	拡張の結果を表示
	void checkExpansionUpdate(){
		// Does nothing unless an expansion is pending, and clears it after the dialog so the
		// result appears once. For example, a unit limit of 100 before and 110 after the reload
		// shows 100 → 110.
		if ( _expansionParam <= 0 ) {
			return;
		}
		string str = string.Empty;
		if ( _expansionParam == 2 ) {
			str = "ユニット所持枠を拡張しました！\n\n" + _expansionOldValue + " → " + _charaStockMax + "";
		} else {
			str = "マジックストーン所持枠を拡張しました！\n\n" + _expansionOldValue + " → " + _magicStoneInfo.stockMagicStoneMax + "";
		}

		UIPageCommon_OkDialog.OpenDialog( OwnerScreenManager, "確認", str, true, null, string.Empty );
		_expansionParam = 0;
	}

#region MainFunctions
	/// <summary>
	/// Builds the page from the first unit list. Filling the grid selects a unit, that unit's base
	/// info and detail are shown, and the stone panel is created and activated only in MAGICSTONE
	/// mode. At least one thumbnail must exist, because _selectedUnitThumb is dereferenced right
	/// after.
	/// </summary>
	private void DisplayPage() {
		updateUnitThumbList();

		API_item_getList.charaInfo currentCharaInfo = _selectedUnitThumb.charaInfo;
		setUnitBaseInfoFrame( currentCharaInfo );
		initUI_unitInfoDetail( currentCharaInfo );

		if ( _magicStoneInfo == null ) {
			_magicStoneInfo
				= CreateWork( SACB_GetLoadedPrefab<GameObject>( "RES_ID_UIOBJCOMMON_MAGICSTONEMAIN" ), _objUnitMagicStoneMainRoot.transform ).GetComponent<UIObjCommon_MagicStoneMain>();
		}
		_objUnitMagicStoneMainRoot.SetActive( _dispMode == DISP_MODE.MAGICSTONE );
		updateButtonDelegate();
	}

	// メンバーリストを更新
	private void updateUnitThumbList() {
		// The first call creates one thumbnail per unit. Later calls refill each thumbnail with
		// the entry whose CHARA_ID matches, which is null if that unit has left the list.
		if ( _unitThumbList == null ) {
			GameObject thumbnailPrefab = SACB_GetLoadedPrefab<GameObject>( "RES_ID_UIOBJ_PHANTOMLISTITEM" );
			_unitThumbList = new List<UIObj_PhantomListItem>();
			// The scroll hider is finalized before thumbnails are created and initialized again
			// after the grid has been repositioned.
			scrollOverHider.finalizeItem();
			foreach ( API_item_getList.charaInfo charaInfo in _allCharaInfoList ) {
				GameObject unitThumb = CreateWork( thumbnailPrefab, _gridUnitList.transform );
				unitThumb.name = STR_LIST_UNITITEM_NAME;
				UIObj_PhantomListItem scrUnitThumb = unitThumb.GetComponent<UIObj_PhantomListItem>();

				scrUnitThumb.SetData(
					OwnerScreenManager, charaInfo, unitLongtapCallback, true );
				_unitThumbList.Add( scrUnitThumb );
			}
			setBlankItemToUnitList();

			AppDebug.Log( "_unitThumbList.Count = " + _unitThumbList.Count );
			
			// Reposition lays out the new children in the grid, and the scroll view is then
			// returned to its start.
			_gridUnitList.Reposition();
			_scrollRoot.ResetPosition();
			updateButtonDelegate();
			scrollOverHider.initItem();
		} else {
			//	再配置
			foreach( UIObj_PhantomListItem cell in _unitThumbList ){
				var thumb = cell;
				thumb.SetData( OwnerScreenManager, _allCharaInfoList.Find( info => info.CHARA_ID == thumb._item_charaInfo.CHARA_ID  ), unitLongtapCallback, true );
			}
			setBlankItemToUnitList();
			_scrollRoot.ResetPosition();
		}

		// ユニット一覧の並び替え用リストを作成
		bool autoSort = true;
		// The sort menu is created once with RARE_DESC and two callbacks that re-append the blanks
		// and re-init the scroll hider. Later calls hand it the same list and re-apply its current
		// sort.
		if ( _scrSortMenu == null ) {
			_scrSortMenu = CreateWork(
				SACB_GetLoadedPrefab<GameObject>( "RES_ID_UIOBJCOMMON_SORTMENU" ),
				_objSortMenuRoot.transform
			).GetComponent<UIObjCommon_SortMenu>();
			_scrSortMenu.addCallback( resetBlankItem );
			_scrSortMenu.addCallback( scrollOverHider.initItem );
			_scrSortMenu.SetListItem( OwnerScreenManager, _unitThumbList, _scrollRoot, _gridUnitList, _charaStockMax, autoSort );
			_scrSortMenu.ListSort( UIPageCommon_SortMenuDialog.SORT_DIV_LIST.RARE_DESC );
		} else {
			_scrSortMenu.SetListItem( OwnerScreenManager, _unitThumbList, _scrollRoot, _gridUnitList, _charaStockMax, autoSort );
			_scrSortMenu.ListSort( _scrSortMenu.GetNowSortDiv() );
		}

		// ユニットがタップされていないなら、一覧の先頭を選択する
		if ( _selectedUnitThumb == null ) {
			// With nothing selected yet, the first thumbnail found under the grid is chosen.
			// Otherwise the same thumbnail is selected again so its panels refresh.
			UIObj_PhantomListItem scrSampleUnitInfo = _gridUnitList.GetComponentInChildren<UIObj_PhantomListItem>();
			selectUnitThumb( scrSampleUnitInfo );
		} else {
			selectUnitThumb( _selectedUnitThumb );
		}
		updateButtonDelegate();
	}

	private void setBlankItemToUnitList() {
		// Numbers the blanks from one past units plus existing blanks up to _charaStockMax, so
		// repeated calls add only missing slots. Example: 30 units, no blanks, limit 50 adds
		// blanks 31 to 50; after an expansion to 60, the next call adds 51 to 60.
		for ( int i = 1 + _allCharaInfoList.Count + _unitBlankList.Count; i <= _charaStockMax; i++ ) {
			GameObject newBlank = CreateWork( _objItemBlank, _gridUnitList.transform );
			// No UIButtonClicked case matches the name zzz, so clicks on blanks do nothing.
			newBlank.name = "zzz";
			newBlank.GetComponent<UIObj_ItemBlank>().SetData( i );
			_unitBlankList.Add( newBlank );
		}
	}

	/// <summary>
	/// Registered as a sort menu callback. It re-enables each blank and detaches and re-attaches it
	/// to the grid, which places it after the units, then lays the grid out again.
	/// </summary>
	private void resetBlankItem() {
		foreach ( GameObject itemBlank in _unitBlankList ) {
			itemBlank.SetActive( true );
			itemBlank.transform.parent = null;
			itemBlank.transform.parent = _gridUnitList.transform;
		}

		_gridUnitList.Reposition();
	}

	// ユニットステータス詳細を生成//
	private void initUI_unitInfoDetail( API_item_getList.charaInfo charaInfo ) {
		AppDebug.Log("initUI_unitInfoDetail()");
		if ( _unitInfoDetail == null ) {
			_unitInfoDetail = CreateWork(
				SACB_GetLoadedPrefab<GameObject>( "RES_ID_UIOBJCOMMON_UNITINFODETAIL" ),
				_objUnitInfoDetailRoot.transform
				).GetComponent<UIObjCommon_UnitInfoDetail>();
		}
		// Activation follows _dispMode, so callers must set the mode before calling this.
		_objUnitInfoDetailRoot.SetActive( _dispMode == DISP_MODE.UNIT_DETAIL );
		_unitInfoDetail.SetData( charaInfo );
	}

	private void initUI_magicStoneInfo( API_item_getList.charaInfo charaInfo ) {
		if ( _magicStoneInfo == null ) {
			_magicStoneInfo = CreateWork(
				SACB_GetLoadedPrefab<GameObject>( "RES_ID_UIOBJCOMMON_MAGICSTONEMAIN" ),
				_objUnitMagicStoneMainRoot.transform
				).GetComponent<UIObjCommon_MagicStoneMain>();
		}
		// 対象情報というよりかは、MagicStoneInfoビューの中身が変わるならば実体DBからやり直すしね
		if ( _magicStoneInfo.charaInfo == null || charaInfo != _magicStoneInfo.charaInfo ) {
			_magicStoneInfo.setData( OwnerScreenManager, charaInfo, this );
			_magicStoneInfo.updateUnitEquipmentMSList();
			//	レンダー再生成
			_magicStoneInfo.updateDisplay( false );
		}
		// リスト再生成
		// 戻ってきた場合はデータが存在するので、リストを再描画
		_magicStoneInfo.redrawList();
		_objUnitMagicStoneMainRoot.SetActive( _dispMode == DISP_MODE.MAGICSTONE );
	}


	/// <summary>
	/// Each tab is disabled and drawn as current while its own panel is shown, so that tab cannot
	/// be pressed again.
	/// </summary>
	private void setTabMenuState( DISP_MODE dispMode ) {
		_objUnitInfoDetailRoot.SetActive( dispMode == DISP_MODE.UNIT_DETAIL );
		_objUnitMagicStoneMainRoot.SetActive( dispMode == DISP_MODE.MAGICSTONE );
		setButtonEnable( _btSwitchToStatus, ( dispMode != DISP_MODE.UNIT_DETAIL ) );
		setButtonEnable( _btSwitchToMagicStone, ( dispMode != DISP_MODE.MAGICSTONE ) );
	}

	//	ユニットのベース情報データを更新
	public void setUnitBaseInfoFrame( API_item_getList.charaInfo currentCharaInfo ) {
		_scrUnitBaseInfoFrame.setPhantomInfo( currentCharaInfo, false );
	}

	// ユニット情報画面上にあるユニットはこのメソッド内で表示情報が切り替わる
	private void selectUnitThumb( UIObj_PhantomListItem targetItem ) {
		// changeUnit is false on the first selection and when the same thumbnail is chosen again.
		// In those cases the base frame and stone panel are not rebuilt, while the status detail
		// always refreshes. targetItem must not be null.
		bool changeUnit = _selectedUnitThumb != null && _selectedUnitThumb != targetItem;
		// 古いカーソルを非表示に
		if ( changeUnit ) {
			_selectedUnitThumb.setTargetCursor( false );
		}
		
		_selectedUnitThumb = targetItem;
		_selectedUnitThumb.setTargetCursor( true );
		// 選択したユニットのステータスを表示する
		API_item_getList.charaInfo currentCharaInfo = _selectedUnitThumb.charaInfo;

		if ( changeUnit == true ) {
			setUnitBaseInfoFrame( currentCharaInfo );
		}
		initUI_unitInfoDetail( currentCharaInfo );

		// マジックストーン表示中、かつ編集対象のユニットが変わっているならば、描画し直し
		if ( _dispMode == DISP_MODE.MAGICSTONE && changeUnit ) {
			initUI_magicStoneInfo( currentCharaInfo );
		}
		updateButtonDelegate();
	}

	/// 主にAPIを叩く関数 ///
	private void LoadCharaInfo() {
		AppDebug.Log( "connectReq : RELOAD_CHARAINFO" );

		// Returns before turning the label on, so a dropped call does not leave the label on.
		if ( isConnect ) return;

		_LoadLabel.SetActive(true);
		Dictionary<string, string> param = new Dictionary<string, string>();
		// Matches the stone list request except for the category (1 here, 2 there) and the limit.
		param["item_category_div"] = 1.ToString();
		param["filter_attr"] = "rare_desc";
		param["op"] = "equipDetail";
		param["offset"] = 0.ToString();
		// Uses the total count from the previous response as the limit, which is 0 before any
		// response has arrived.
		param["limit"] = _stockPhantomMax.ToString();	//	全取得

		callWWW( DRWwwManager.API.ITEM_GETLIST, STATE.RELOAD_CHARAINFO, param, false );
	}

	private void LoadMagicStoneInfo() {
		AppDebug.Log( "connectReq : GET_MS_LIST" );

		// 通信中なら二重リクエストしない
		if ( isConnect ) return;

		_LoadLabel.SetActive(true);
		Dictionary<string, string> param = new Dictionary<string, string>();
		param["item_category_div"] = 2.ToString();
		param["filter_attr"] = "rare_desc";
		param["op"] = "equipDetail";
		param["offset"] = 0.ToString();
		param["limit"] = 250.ToString();	//	全取得

		callWWW( DRWwwManager.API.ITEM_GETLIST, STATE.GET_MS_LIST, param, false );
	}

	//	マジックストーンを強化したのでリフレッシュ
	private void enhaceCallback( bool isEnhaced ) {
		// On false the page is left as it is; on true the units reload, which chains the stone
		// list and user info.
		if ( isEnhaced ) {
			LoadCharaInfo();
		}
	}

	//	マジックストーンを売却したのでリフレッシュ
	public void sellComfirmationCallback( bool isSold ) {
		// リソース破棄とダイアログ閉じる
		if ( isSold ) {
			// Closes the sell view and ends the panel's sell state before re-fetching the stone
			// list, which then chains a user info request.
			_magicStoneInfo.switchDispMagicStoneInfo_sl( false );
			_magicStoneInfo.finishSellComfirm();
			LoadMagicStoneInfo();
		}
	}
	//	マジックストーンを解除して更新
	private void removeMagicStoneCallback( bool dialogResult ) {
		AppDebug.Log("connectReq : REMOVE_EQUIPMENT");
		// 通信中なら二重リクエストしない
		if ( isConnect ) return;

		// ストーン解除権へ変更
		if ( dialogResult ) {
			_magicStoneInfo.switchDispMagicStoneInfo_eq( false );
			_LoadLabel.SetActive(true);
			// Parameters come from the panel's current target; on success the removal sound is set
			// and the unit list reloads.
			Dictionary<string, string> param = _magicStoneInfo.getAPIParam_RemoveMagicStone();

			callWWW(DRWwwManager.API.EQUIPMENT_CHANGE, STATE.REMOVE_EQUIPMENT, param, false );
		}
	}

	private void equipMagicStoneCallback( bool dialogResult ) {
		AppDebug.Log("connectReq : CHANGE_EQUIPMENT");
		// 通信中なら二重リクエストしない
		if ( isConnect ) return;

		// ストーン装備権へ変更
		if ( dialogResult ) {
			// bt_Equip calls this directly with true, so no confirm dialog comes first.
			_magicStoneInfo.switchDispMagicStoneInfo_sl( false );
			_LoadLabel.SetActive(true);

			Dictionary<string, string> param = _magicStoneInfo.getAPIParam_ChangeMagicStone();
			callWWW(DRWwwManager.API.EQUIPMENT_CHANGE, STATE.CHANGE_EQUIPMENT, param, false );
		}
	}

	private void setButtonEnable( UIButton btn, bool isEnable ) {
		// The button must carry a UISprite and a child UILabelColorSetter.
		UISprite targetSprite = btn.GetComponent<UISprite>();
		UILabelColorSetter targetLabel = btn.GetComponentInChildren<UILabelColorSetter>();
		if ( !isEnable ) {
			btn.isEnabled = false;
			btn.normalSprite = CURRENT_TAB_SPRITE_NAME;
			targetSprite.SetDimensions( TAB_BUTTON_W_BASE, TAB_BUTTON_H_CURRENT );
			targetLabel.OutLineColor = COLOR_CODE_LIST.COLOR.ORANGE_NEW_TAB;
		} else {
			btn.isEnabled = true;
			btn.normalSprite = BASE_TAB_SPRITE_NAME;
			targetSprite.SetDimensions( TAB_BUTTON_W_BASE, TAB_BUTTON_H_BASE );
			targetLabel.OutLineColor = COLOR_CODE_LIST.COLOR.ORANGE;
		}
	}

	/// <summary>
	/// Copies name, attribute, rarity, path, detail and each skill from the unit into library
	/// format, sets HAS_ITEM to 1, stores the result in the stack by its type, and opens the
	/// library detail page.
	/// </summary>
	private void unitLongtapCallback( API_item_getList.charaInfo charaInfo ) {
		//	スタックへ現在の情報を保存
		UIPageLibrary_Chara.ScreenMoveParam itemdata = new UIPageLibrary_Chara.ScreenMoveParam();
		itemdata.libraryCharaInfo.ITEM_NAME = charaInfo.ITEM_NAME;
		itemdata.libraryCharaInfo.ATTRIBUTE_CODE = charaInfo.ATTRIBUTE_CODE;
		itemdata.libraryCharaInfo.RARE_RANK = charaInfo.RARE_RANK;
		itemdata.libraryCharaInfo.HAS_ITEM = 1;
		itemdata.libraryCharaInfo.FILE_PATH = charaInfo.FILE_PATH;
		itemdata.libraryCharaInfo.SKILL_INFO = new List<API_library_getList.skillInfo>();
		foreach ( API_item_getList.skillInfo skillInfo in charaInfo.SKILL_INFO ) {
			API_library_getList.skillInfo addInfo = new API_library_getList.skillInfo();
			addInfo.LEVEL = skillInfo.LEVEL;
			addInfo.MAX_LEVEL = skillInfo.MAX_LEVEL;
			addInfo.SKILL_DIV = skillInfo.SKILL_DIV;
			addInfo.SKILL_EFFECT_DETAIL = skillInfo.SKILL_EFFECT_DETAIL;
			addInfo.SKILL_NAME = skillInfo.SKILL_NAME;

			itemdata.libraryCharaInfo.SKILL_INFO.Add( addInfo );
		}
		itemdata.libraryCharaInfo.ITEM_DETAIL = charaInfo.ITEM_DETAIL;

		itemdata.itemCharaInfo = charaInfo;
		WeldaNex.SAStackManager.set<UIPageLibrary_Chara.ScreenMoveParam>( itemdata );
		OwnerScreenManager.PageOpen( "RES_ID_UIPAGELIBRARY_DETAIL",true );
	}
	
	
	/// <summary>
	/// Drops the call while another request is in flight. Otherwise it records the state that
	/// APISuccessCallback branches on and sets the lock; direct requests report back to
	/// APICallbackFunc.
	/// </summary>
	private void callWWW( DRWwwManager.API api, STATE state, Dictionary<string, string> param = null, bool usePageBase = false ) {
		if ( isConnect == true ) {
			return;
		}
		_connectState = state;
		isConnect = true;

		AppDebug.Log( "connectStart : " + _connectState );
		if ( usePageBase == true ) {
			AppPageBaseCallWebAPI( api, param );
		} else {
			DRWwwManager.Instance.callWebAPI2(api, new DRWwwBase.WWWCallback(APICallbackFunc), param );
		}
	}
#endregion

#region shared_function
	/// <summary>
	/// Public wrapper that lets outside components refresh this page's button delegates.
	/// </summary>
	public void updateButtonDelegate_() {
		updateButtonDelegate();
	}

	public bool isUnitExtensionActive( int charaStockMax ) {
		// True only when the system parameters are loaded and the given limit is below the
		// maximum. For example, maximum 200 with current 190 gives true, and current 200 gives
		// false.
		return _systemParamResult != null && charaStockMax < _systemParamResult.charaSysInfo.maxExtendCharaCount;
	}

	public bool isStoneExtensionActive( int stoneStockMax ) {
		return _systemParamResult != null && stoneStockMax < _systemParamResult.equipSysInfo.maxExtendEquipCount;
	}
#endregion shared_function
}
