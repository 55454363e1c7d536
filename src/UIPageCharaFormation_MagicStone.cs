/*
 * Runs the screen where the user views and changes the magic stones equipped on one character,
 * browses owned stones by category, and sells stones. UIInit preloads the prefabs and takes the
 * current character from the shared stack. isPopPageOnStartPage starts LoadMagicStoneInfo on the
 * first visit. Each API response is routed by _connectState, which must be set just before every
 * request: GET_LIST fills the five-slot array, GET_USERINFO then calls DisplayPage to build the
 * UI. Equip or remove requests chain into a character reload and then a fresh equipment load, so
 * the page is redrawn from new server data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPageCharaFormation_MagicStone : UIPageAppBase
{
	/// <summary>
	/// Tells the API callbacks what the next response is for; each request method assigns it right
	/// before calling the server, and the callbacks branch on it.
	/// </summary>
	public enum STATE
	{
		GET_LIST,
		GET_USERINFO,
		CHANGE_EQUIPMENT,
		REMOVE_EQUIPMENT,
		SELL_EQUIPMENT,
		RELOAD_CHARAINFO,
		RELOAD_EQUIPINFO,
		DEFAULT
	};

	/// <summary>
	/// Given as the GameObject name of every stone thumbnail in the list; UIButtonClicked matches
	/// button names against this same constant to route thumbnail clicks.
	/// </summary>
	public const string STR_LIST_ITEM_NAME = "MagicStoneItem";
	/// <summary>
	/// Cap on stones selected at once in sell mode; setSelectItemNum refuses to add past it, and it
	/// is the denominator of the selection counter.
	/// </summary>
	public const int SELECT_NUM_MAX = 10;
	/// <summary>
	/// Display type passed to the equip-side info panel on every SetData; being public, it keeps
	/// the enum's default unless assigned, for example in the inspector.
	/// </summary>
	public UIObjCharaFormation_MagicStoneInfo.DISP_TYPE INFO_DISP_TYPE_EQ;
	/// <summary>
	/// Display type passed to the select-side info panel on every SetData.
	/// </summary>
	public UIObjCharaFormation_MagicStoneInfo.DISP_TYPE INFO_DISP_TYPE_SL = UIObjCharaFormation_MagicStoneInfo.DISP_TYPE.SELECT;

	//	ステータス名管理
	private Dictionary<string, string> DIC_STATUS = new Dictionary<string, string>
	{
		{"HP", "13"},
		{"ATK", "14"},
		{"DEF", "15"},
		{"SPD", "16"},
		{"的中", "18"},
		{"耐性", "20"},
		{"クリ率", "19"},
		{"クリダメ", "17"},
	};

	//画面受け渡し用スタックボタン
	bool _screenChangeButtonPushFlag = false;

	//------------------------------------------------
	//	フキダシ
	//------------------------------------------------

	[SerializeField]
	private GameObject _objPhantomInfoFrameRoot;
	/// <summary>
	/// Created once, the first time DisplayPage runs, under _objPhantomInfoFrameRoot; later redraws
	/// only pass it the refreshed character.
	/// </summary>
	private UIObjCharaFormation_PhantomInfoFrame _scrfPhantomInfoFrame;

	//------------------------------------------------
	//	マジックストーン編成リスト管理
	//------------------------------------------------

	//	マジックストーンリスト
	List<UIObjCharaFormation_Detail_MagicStone> _cellObjects_MagicStone = new List<UIObjCharaFormation_Detail_MagicStone>();
	//	マジックストーン
	[SerializeField]
	private GameObject[] _objMagicStoneRoot;

	//	マジックストーンID
	private int _targetStoneId = 1;

	//	発生効果割合リスト
	[SerializeField]
	private UIGrid _SetEffectGridRoot;
	/// <summary>
	/// Cells showing the active set bonuses; setMagicStoneBonustEffectInfo destroys and rebuilds
	/// all of them on each call.
	/// </summary>
	List<UIObjCommon_StatusInfoCell> _bonusEffectCellList = new List<UIObjCommon_StatusInfoCell>();


	//------------------------------------------------
	//	マジックストーンリスト管理
	//------------------------------------------------

	[SerializeField]
	GameObject _objMagicStoneInfo_equip_root = null;
	/// <summary>
	/// Instance of the equip-side panel, created lazily by DisplayPage; it shows the stone sitting
	/// in the current target slot.
	/// </summary>
	GameObject _objMagicStoneInfo_equip = null;

	[SerializeField]
	GameObject _objMagicStoneInfo_select_root = null;
	/// <summary>
	/// Instance of the select-side panel, created lazily by DisplayPage; it shows the stone picked
	/// in the stone list.
	/// </summary>
	GameObject _objMagicStoneInfo_select = null;

	/// <summary>
	/// Thumbnail last picked in the stone list. After a rebuild DisplayPage looks it up again by
	/// EQUIPMENT_ID, because the old thumbnail objects have been destroyed.
	/// </summary>
	UIObj_MagicStoneThumbnail _selectedEquipInfo;

	//	マジックストーンカテゴリリスト
	List<GameObject> _CategoryListCellObjects = new List<GameObject>();
	//	マジックストーンカテゴリ番号
	int _currentCategoryCode = 0;

	//	マジックストーンリスト
	List<UIObj_MagicStoneThumbnail> _MagicStoneListCellObjects = new List<UIObj_MagicStoneThumbnail>();

	//	億劫ストック数ラベル
	[SerializeField]
	private UILabel _labelMagicStoneStock;

	//	億劫ストック数表示
	int _stockMagicStoneMax;

	/// <summary>
	/// Grid holding the category cells; switchListDisplay repositions it whenever the category
	/// overview is the list being shown.
	/// </summary>
	[SerializeField]
	private UIGrid _gridRoot_CategoryList;

	[SerializeField]
	private UIGrid _gridRoot_StoneList;

	[SerializeField]
	private UIScrollView _scrollRoot_Stonelist;


	//	APIコール用状態
	private UIPageCharaFormation_MagicStone.STATE _connectState = STATE.DEFAULT;

	/// <summary>
	/// switchListDisplay keeps exactly one of this root and _objStockListRoot active. UIInitEnd
	/// hides both until the first DisplayPage.
	/// </summary>
	[SerializeField]
	private GameObject _objCategoryListRoot;

	[SerializeField]
	private GameObject _objStockListRoot;

	/// <summary>
	/// Tab bar, hidden while sell mode is active and shown again by quitSellMode.
	/// </summary>
	[SerializeField]
	private GameObject _objTabRoot;

	//------------------------------------------------
	//	売却用追加要素
	//------------------------------------------------
	[SerializeField]
	private GameObject _objSellModeRoot;

	/// <summary>
	/// Shows the sell selection as "count / SELECT_NUM_MAX", with each number padded to width 2.
	/// </summary>
	[SerializeField]
	private UILabel _labelSelectCount;

	[SerializeField]
	private UILabel _labelTotalSellValue;
	/// <summary>
	/// Running sum of SELL_VM over the stones selected for sale. startSellMode resets it to zero,
	/// and setSelectItemNum adds or subtracts one stone at a time.
	/// </summary>
	private int _totalSellValue;

	/// <summary>
	/// In sell mode, the selected thumbnails in selection order, where list index plus one equals
	/// the number each thumbnail shows. Outside sell mode, it is replaced by a one-element list
	/// holding the current selection.
	/// </summary>
	List<UIObj_MagicStoneThumbnail> _selectMagicStoneThumbList = new List<UIObj_MagicStoneThumbnail>( );

	[SerializeField]
	private GameObject _objBtnSellMode;

	/// <summary>
	/// Filled from userInfo.VM of the user info response in DisplayPage.
	/// </summary>
	[SerializeField]
	private UILabel _labelTotalMoney;

	/// <summary>
	/// Loading indicator: shown when a request starts, and hidden by DisplayPage or by a callback
	/// that hits the default branch.
	/// </summary>
	[SerializeField]
	private GameObject _LoadLabel;
	//------------------------------------------------

	//	キャラステータス情報構造体
	private API_item_getList.charaInfo _charaInfo;

	//	受信データバッファ
	private API_item_getList.result _item_getListResult;
	/// <summary>
	/// Filled only by the GET_USERINFO branch of APISuccessCallback; DisplayPage reads the money
	/// figure from it.
	/// </summary>
	private API_user_getUserInfo.result _userInfo_result;

	/// <summary>
	/// Every equipment entry from the last GET_LIST response; it is the source for the category
	/// counts and the stone list.
	/// </summary>
	List<API_item_getList.equipInfo> _allEquipInfoList;
	/// <summary>
	/// Equipped stones indexed by DISP_ORDER minus one. A null entry means the slot is empty, and
	/// the callbacks build it with length 5.
	/// </summary>
	API_item_getList.equipInfo[] _equipInfoList;

	/// <summary>
	/// 初期化処理
	/// </summary>
	protected override void UIInit()
	{
		//グローバルナビ非表示
		UIObj_GNaviFooter.Instance.gameObject.SetActive(false);

		//	プレファブを先読みしたい場合のリクエスト
		SACB_GetObjectRequest("RES_ID_UIOBJCHARAFORMATION_DETAIL_MAGICSTONE", typeof(GameObject));
		SACB_GetObjectRequest("RES_ID_UIOBJCHARAFORMATION_PHANTOMINFOFRAME", typeof(GameObject));
		SACB_GetObjectRequest("RES_ID_UIOBJCOMMON_MAGICSTONE_CATEGORY", typeof(GameObject));
		SACB_GetObjectRequest("RES_ID_UIOBJ_MAGICSTONETHUMBNAIL", typeof(GameObject));
		SACB_GetObjectRequest("RES_ID_UIOBJCOMMON_STATUSINFOCELL", typeof(GameObject));

		// DisplayPage instantiates these two panels through SACB_GetLoadedPrefab, so they have to
		// be loaded before it runs; LoadEndWait waits for that before init completes.
		SACB_GetObjectRequest("RES_ID_UIOBJCHARAFORMATION_MAGICSTONEINFO_EQUIP", typeof(GameObject));
		SACB_GetObjectRequest("RES_ID_UIOBJCHARAFORMATION_MAGICSTONEINFO_SELECT", typeof(GameObject));

		// The character chosen on the previous screen is read from the shared stack; `as` yields
		// null for any other type. STACK_IS_LIST_UPDATE is then set to false so the first
		// isPopPageOnStartPage does not trigger a reload.
		_charaInfo = WeldaNex.SAStackManager.get("STACK_CURRENT_PHANTOM_INFO") as API_item_getList.charaInfo;

		//リスト更新を行わない
		WeldaNex.SAStackManager.set("STACK_IS_LIST_UPDATE",false);

		//最後に
		StartCoroutine(LoadEndWait());
	}

	/// <summary>
	/// Registers a load request under the manual code, then waits frame by frame until both the
	/// prefab loads and that manual load report done, and only then calls SetInitComplete.
	/// </summary>
	private IEnumerator LoadEndWait()
	{
		//	画面ロードのロード状態管理
		UIPageOther_Manual.Status.GetLoadRequest( "10002" );

		// yield return 0 resumes on the next frame, so both loops poll once per frame without
		// blocking.
		while (SACB_IsPrefabLoadEnd() == false) { yield return 0; }
		while(!UIPageOther_Manual.Status.IsLoadEnd( "10002" )){ yield return 0; }

		SetInitComplete();

		yield return 0;
	}

	/// <summary>
	/// 各種API通信完了時のコールバック
	/// </summary>
	protected override void APISuccessCallback(DRWwwBase.Header header)
	{
		AppDebug.Log("_connectState = " + _connectState);
		// Each case handles the response of the request that was made under that state. GET_LIST
		// then chains into a user-info request, so DisplayPage runs only after both responses have
		// arrived.
		switch (_connectState)
		{
			case STATE.GET_LIST:	//	リソースの配置
				_item_getListResult = header.getResult<API_item_getList.result>();
				// Upper bound shown after the owned-stone total in the stock label.
				_stockMagicStoneMax = _item_getListResult.maxTotalEquipCount;

				_allEquipInfoList = _item_getListResult.equipList;

				//	装備中のマジックストーンをクライアント配列に投入
				API_item_getList.equipInfo[] __equipInfoList = new API_item_getList.equipInfo[5];
				AppDebug.Log("_charaInfo.EQUIP_INFO.Count = " + _charaInfo.EQUIP_INFO.Count);
				// Builds the five-slot array from the character's equip entries. DISP_ORDER is
				// 1-based and must be between 1 and 5, for example DISP_ORDER 3 with EQUIPMENT_ID
				// 501 puts the full-list entry with id 501 into slot index 2. Slots without an
				// entry stay null, and List.Find also returns null when the id is not in the list.
				foreach (API_item_getList.charaEquipInfo iCharaEquipInfo in _charaInfo.EQUIP_INFO)
				{
					API_item_getList.charaEquipInfo charaEquipInfo = iCharaEquipInfo;

					int dispOrder = charaEquipInfo.DISP_ORDER;
					AppDebug.Log("charaEquipInfo.EQUIPMENT_ID = " + charaEquipInfo.EQUIPMENT_ID);
					__equipInfoList[dispOrder - 1] = _allEquipInfoList.Find(info => info.EQUIPMENT_ID == charaEquipInfo.EQUIPMENT_ID);
				}

				_equipInfoList = __equipInfoList;

				// The state changes before the request, so the user info response is handled by
				// the GET_USERINFO case.
				_connectState = STATE.GET_USERINFO;

				DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.USER_GET_INFO, APICallbackFunc);
				break;

			case STATE.GET_USERINFO:
				_userInfo_result = header.getResult<API_user_getUserInfo.result>();
				// User info is also stored on the shared stack for other pages to read.
				WeldaNex.SAStackManager.set("STACK_USERINFO_RESULT", _userInfo_result);

				DisplayPage();
				_connectState = STATE.DEFAULT;
				_LoadLabel.SetActive(false);
				break;

			// A successful equip changes the character's set bonuses, so the character list is
			// reloaded; LoadCharaInfo switches the state to RELOAD_CHARAINFO.
			case STATE.CHANGE_EQUIPMENT:
				LoadCharaInfo();
				break;

			case STATE.REMOVE_EQUIPMENT:	//	装備除去
				LoadCharaInfo();
				break;

			case STATE.RELOAD_CHARAINFO:
			{
				// Response to the CHARACTER-category list request. The current character is
				// replaced by the entry with the same CHARA_ID and stored back on the stack.
				// LoadMagicStoneInfo then refetches equipment, so the full chain is change →
				// character list → equipment list → user info → DisplayPage.
				List<API_item_getList.charaInfo> allCharaList = header.getResult<API_item_getList.result>().charaList;
				WeldaNex.SAStackManager.set("STACK_ALL_CHARAINFOLIST", allCharaList);

				_charaInfo = allCharaList.Find (info => info.CHARA_ID == _charaInfo.CHARA_ID);
				WeldaNex.SAStackManager.set( "STACK_CURRENT_PHANTOM_INFO", _charaInfo );

				//	前の画面をアップデートさせるフラグを更新
				WeldaNex.SAStackManager.set("STACK_REQUEST_UPDATE_DATA_CHARAINFO", false);
				WeldaNex.SAStackManager.set("STACK_REQUEST_UPDATE_DATA_FORMATION", false);

				LoadMagicStoneInfo ();
			}
			break;

			// Any other state, DEFAULT included, only resets the state and hides the loader.
			default:
				_connectState = STATE.DEFAULT;
				_LoadLabel.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// Second response entry point, with the same branching as APISuccessCallback except that
	/// GET_LIST calls DisplayPage directly, with no user-info request. There is also no
	/// GET_USERINFO case, so that state falls to default. DisplayPage then uses whatever
	/// _userInfo_result already holds.
	/// </summary>
	protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
	{
		AppDebug.Log("AppPageBaseAPICallback() : " + handle.APICode);

		AppDebug.Log("_connectState = " + _connectState);
		switch (_connectState)
		{
		case STATE.GET_LIST:	//	リソースの配置
			_item_getListResult = header.getResult<API_item_getList.result>();
			_stockMagicStoneMax = _item_getListResult.maxTotalEquipCount;

			_allEquipInfoList = _item_getListResult.equipList;

			//	装備中のマジックストーンをクライアント配列に投入
			API_item_getList.equipInfo[] __equipInfoList = new API_item_getList.equipInfo[5];
			AppDebug.Log("_charaInfo.EQUIP_INFO.Count = " + _charaInfo.EQUIP_INFO.Count);
			foreach (API_item_getList.charaEquipInfo iCharaEquipInfo in _charaInfo.EQUIP_INFO)
			{
				API_item_getList.charaEquipInfo charaEquipInfo = iCharaEquipInfo;

				int dispOrder = charaEquipInfo.DISP_ORDER;
				AppDebug.Log("charaEquipInfo.EQUIPMENT_ID = " + charaEquipInfo.EQUIPMENT_ID);
				__equipInfoList[dispOrder - 1] = _allEquipInfoList.Find(info => info.EQUIPMENT_ID == charaEquipInfo.EQUIPMENT_ID);
			}

			_equipInfoList = __equipInfoList;

			DisplayPage();
			_connectState = STATE.DEFAULT;
			_LoadLabel.SetActive(false);
			break;

		case STATE.CHANGE_EQUIPMENT:
			LoadCharaInfo();
			break;

		case STATE.REMOVE_EQUIPMENT:	//	装備除去
			LoadCharaInfo();
			break;

		case STATE.RELOAD_CHARAINFO:
		{
			List<API_item_getList.charaInfo> allCharaList = header.getResult<API_item_getList.result>().charaList;
			WeldaNex.SAStackManager.set("STACK_ALL_CHARAINFOLIST", allCharaList);

			_charaInfo = allCharaList.Find (info => info.CHARA_ID == _charaInfo.CHARA_ID);
			WeldaNex.SAStackManager.set( "STACK_CURRENT_PHANTOM_INFO", _charaInfo );

			//	前の画面をアップデートさせるフラグを更新
			WeldaNex.SAStackManager.set("STACK_REQUEST_UPDATE_DATA_CHARAINFO", false);
			WeldaNex.SAStackManager.set("STACK_REQUEST_UPDATE_DATA_FORMATION", false);

			LoadMagicStoneInfo ();
		}
		break;

		default:
			_connectState = STATE.DEFAULT;
			_LoadLabel.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// マジステデータロード処理
	/// </summary>
	private void LoadMagicStoneInfo()
	{
		AppDebug.Log("LoadMagicStoneInfo()*************************************************************************");

		_LoadLabel.SetActive(true);

		// Equipment-category list request, sorted by rarity descending, starting at offset 0 with
		// at most 250 entries. The result arrives in the GET_LIST branch.
		_connectState = STATE.GET_LIST;
		Dictionary<string, string> get_param = new Dictionary<string, string> ();
		get_param["item_category_div"] = ((int)SystemEnum.ITEM_CATEGORY_DIV.EQUIP).ToString();
		get_param["filter_attr"] = "rare_desc";
		get_param["op"] = "equipDetail";
		get_param["offset"] = ((int)0).ToString();
		get_param["limit"] = ((int)250).ToString();
		DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.ITEM_GETLIST,APICallbackFunc,get_param);

		AppDebug.Log("LoadMagicStoneInfo()_");
	}

	//---------------------------------------------------------------------------
	/*!
	@brief  キャラ情報データロード処理
	引数：    なし
	*/
	//---------------------------------------------------------------------------
	private void LoadCharaInfo()
	{
		AppDebug.Log("LoadCharaInfo()");

		//ロード中表示
		_LoadLabel.SetActive(true);

		// Same query shape as LoadMagicStoneInfo but for the CHARACTER category; the callbacks
		// read charaList from the response.
		_connectState = STATE.RELOAD_CHARAINFO;

		//セットボーナス情報更新のため、charaInfoを更新
		Dictionary<string, string> getParamCharaInfo = new Dictionary<string, string>();
		getParamCharaInfo["item_category_div"] = ((int)SystemEnum.ITEM_CATEGORY_DIV.CHARACTER).ToString();
		getParamCharaInfo["filter_attr"] = "rare_desc";
		getParamCharaInfo["op"] = "equipDetail";
		getParamCharaInfo["offset"] = ((int)0).ToString();
		getParamCharaInfo["limit"] = ((int)250).ToString();
		DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.ITEM_GETLIST, APICallbackFunc, getParamCharaInfo);

		AppDebug.Log("LoadCharaInfo()_");
	}

	//---------------------------------------------------------------------------
	/*!
	@brief  ページ構成処理
	引数：    なし
	*/
	//---------------------------------------------------------------------------
	private void DisplayPage()
	{
		AppDebug.Log("UIPageCharaFormation_MagicStone : DisplayPage()");

		//------------------------------------------------
		//	フキダシ
		//------------------------------------------------
		if (_scrfPhantomInfoFrame == null)
		{
			_scrfPhantomInfoFrame = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>( "RES_ID_UIOBJCHARAFORMATION_PHANTOMINFOFRAME" ), _objPhantomInfoFrameRoot.transform).GetComponent<UIObjCharaFormation_PhantomInfoFrame>();
		}
		_scrfPhantomInfoFrame.setPhantomInfo(_charaInfo, false);

		//------------------------------------------------
		//	マジックストーンエディット用のUIを構成する
		//------------------------------------------------

		if (_objMagicStoneInfo_equip == null)
		{
			_objMagicStoneInfo_equip = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCHARAFORMATION_MAGICSTONEINFO_EQUIP"), _objMagicStoneInfo_equip_root.transform);
		}
		// Both panels are reset to empty on every redraw; the last argument passes whether sell
		// mode is currently off.
		_objMagicStoneInfo_equip.GetComponent<UIObjCharaFormation_MagicStoneInfo>().SetData(null, string.Empty, INFO_DISP_TYPE_EQ, !_objSellModeRoot.activeSelf);

		if (_objMagicStoneInfo_select == null)
		{
			_objMagicStoneInfo_select = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCHARAFORMATION_MAGICSTONEINFO_SELECT"), _objMagicStoneInfo_select_root.transform);
		}
		_objMagicStoneInfo_select.GetComponent<UIObjCharaFormation_MagicStoneInfo>().SetData(null, string.Empty, INFO_DISP_TYPE_SL, !_objSellModeRoot.activeSelf);

		// The order matters. The slots need _equipInfoList and _charaInfo.setBonusInfo, the stone
		// list is rebuilt for the current category, and switchListDisplay then decides which list
		// is shown.
		setMagicStoneEquipList(_equipInfoList);

		setMagicStoneCategoryList();


		setMagicStoneList(_allEquipInfoList, _currentCategoryCode);

		switchListDisplay(_currentCategoryCode);

		//カテゴリ表示中は、選択していたマジックストーンを再選択する
		if (_currentCategoryCode != 0)
		{
			AppDebug.Log("_selectedEquipInfo = " + _selectedEquipInfo);
			if (_selectedEquipInfo != null)
			{
				// The thumbnails were just recreated, so the previous selection is matched by
				// EQUIPMENT_ID. If the stone is no longer in the current list, nothing is
				// re-selected.
				int equipId = _selectedEquipInfo.GetEquipInfo().EQUIPMENT_ID;
				UIObj_MagicStoneThumbnail selectEquipInfo = _MagicStoneListCellObjects.Find(info => info.GetEquipInfo().EQUIPMENT_ID == equipId);

				if (selectEquipInfo != null)
				{
					_selectedEquipInfo = selectEquipInfo;
					_selectedEquipInfo.SetSelectFrameActive(true);

					UIObjCharaFormation_MagicStoneInfo MagicStoneInfo = _objMagicStoneInfo_select.GetComponent<UIObjCharaFormation_MagicStoneInfo>();
					MagicStoneInfo.SetData(_selectedEquipInfo.GetEquipInfo(), getStrSetEffect(_selectedEquipInfo.GetEquipInfo().ACCESARY_DIV), INFO_DISP_TYPE_SL, !_objSellModeRoot.activeSelf);

					updateButtonDelegate();
					// The selection list is reset to just this stone, as a non-sell-mode click
					// would do.
					_selectMagicStoneThumbList = new List<UIObj_MagicStoneThumbnail>(){ _selectedEquipInfo };
				}
			}
		}



		// Reads the user's VM from the last user info result.
		_labelTotalMoney.text = _userInfo_result.userInfo.VM.ToString();

		//	ボタンのデリゲート更新
		updateButtonDelegate();

		_LoadLabel.SetActive(false);

		AppDebug.Log("UIPageCharaFormation_MagicStone : DisplayPage()_");
	}

	//---------------------------------------------------------------------------
	/*!
	@brief  バトルステータスデータに対応するマジックストーン表示リスト再配置処理
	引数：    なし
	*/
	//---------------------------------------------------------------------------
	public void setTargetEquipMagicStone(int targetStoneId)
	{
		// targetStoneId is a 1-based slot number matching the cell index plus one, for example
		// slot 3 is cell 2. The old cell is deselected before the field changes, and the new one
		// is selected after.
		_cellObjects_MagicStone[_targetStoneId - 1].setSelectState(false);
		_targetStoneId = targetStoneId;
		_cellObjects_MagicStone[_targetStoneId - 1].setSelectState(true);

		API_item_getList.equipInfo equipInfo = _equipInfoList[_targetStoneId - 1];
		UIObjCharaFormation_MagicStoneInfo MagicStonInfo = _objMagicStoneInfo_equip.GetComponent<UIObjCharaFormation_MagicStoneInfo>();
		if (equipInfo != null)
		{
			MagicStonInfo.SetData(equipInfo, getStrSetEffect(equipInfo.ACCESARY_DIV), INFO_DISP_TYPE_EQ, !_objSellModeRoot.activeSelf);
		}
		else
		{
			// For an empty slot the panel is cleared, and true is passed regardless of sell mode.
			MagicStonInfo.SetData(null, string.Empty, INFO_DISP_TYPE_EQ, true);
		}

		//	ボタンのデリゲート更新
		updateButtonDelegate();
	}

	//---------------------------------------------------------------------------
	/*!
	@brief  マジックストーンエディット用のデータ書き換え処理
	引数：    なし
	*/
	//---------------------------------------------------------------------------
	public void setMagicStoneEquipList(API_item_getList.equipInfo[] equipInfoList)
	{
		//	編成内容リスト破棄
		foreach( UIObjCharaFormation_Detail_MagicStone iCell in _cellObjects_MagicStone )
		{
			// Destroy takes effect later in the frame, so the cell is unparented first and the
			// root no longer holds it while new cells are added.
			iCell.transform.parent = null;
			Destroy( iCell.gameObject );
		}
		_cellObjects_MagicStone = new List<UIObjCharaFormation_Detail_MagicStone>();

		//	編成内容あたらしく作る
		AppDebug.Log("_objMagicStoneRoot.Length = " + _objMagicStoneRoot.Length);
		// One cell per slot root, with number being the 1-based slot. equipInfoList must be at
		// least as long as _objMagicStoneRoot, because entry number-1 is read for each slot.
		for (int i = 0; i < _objMagicStoneRoot.Length; i++)
		{
			int number = i + 1;

			GameObject cell = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCHARAFORMATION_DETAIL_MAGICSTONE"), _objMagicStoneRoot[number - 1].transform);
			cell.name = "MagicStone";
			UIObjCharaFormation_Detail_MagicStone MagicStoneWork = cell.GetComponent<UIObjCharaFormation_Detail_MagicStone>();
			AppDebug.Log("cell = " + MagicStoneWork);
			if (MagicStoneWork)
			{
				AppDebug.Log("equipInfoList = " + equipInfoList);
				AppDebug.Log("equipInfoList.Length = " + equipInfoList.Length);
				// Only the cell for the current target slot starts out selected.
				bool isSelected = (_targetStoneId == number) ? true : false;
				MagicStoneWork.SetData(number, equipInfoList[number - 1], isSelected);
			}
			// Cells are stored at index number-1, which setTargetEquipMagicStone relies on. The
			// method then rebuilds the bonus cells and reapplies the target slot so the equip
			// panel shows that slot's stone.
			_cellObjects_MagicStone.Add(MagicStoneWork);
		}

		//今の情報で発動しているセットボーナス一覧を作成
		setMagicStoneBonustEffectInfo(_charaInfo.setBonusInfo);

		//装備状態から見て、キャラステータス画面で表示させているものを装備済みにしておく
		setTargetEquipMagicStone(_targetStoneId);
	}

	/// <summary>
	/// For each active set bonus, finds the master entry with the same ACCESARY_DIV and maps its
	/// DIV_NAME through DIC_STATUS to an icon suffix. For example, DIV_NAME "ATK" gives
	/// "Common_UI_ico_status_" plus the value mapped to "ATK", shown with "+" and DIV_VAL. A bonus
	/// div with no master entry, or a name missing from the dictionary, throws.
	/// </summary>
	private void setMagicStoneBonustEffectInfo(List<API_item_getList.setBonusInfo> bonusInfoList)
	{
		//一旦破棄
		foreach (UIObjCommon_StatusInfoCell CellObj in _bonusEffectCellList)
		{
			CellObj.transform.parent = null;
			Destroy(CellObj.gameObject);
		}

		_bonusEffectCellList = new List<UIObjCommon_StatusInfoCell>();
		foreach (var bonusInfo in bonusInfoList)
		{
			GameObject tCell = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCOMMON_STATUSINFOCELL"), _SetEffectGridRoot.transform);

			UIObjCommon_StatusInfoCell tUIObjScheduleCell = tCell.GetComponent<UIObjCommon_StatusInfoCell>();
			var divInfo = _item_getListResult.accesaryMst.Find(info => info.ACCESARY_DIV == bonusInfo.ACCESARY_DIV);
			var strDivName = "Common_UI_ico_status_" + DIC_STATUS[divInfo.DIV_NAME];

			tUIObjScheduleCell.SetData(strDivName, "+" + divInfo.DIV_VAL, "");
			_bonusEffectCellList.Add(tUIObjScheduleCell);
		}
		// Lays out the freshly created cells in the grid.
		_SetEffectGridRoot.Reposition();
	}

	private void switchListDisplay(int category)
	{
		// The category overview is shown only for ACCESARY_DIV.ALL. Any other code shows the stone
		// grid, which is repositioned with its scroll view moved back to the start.
		var isCategory = (category == (int)SystemEnum.ACCESARY_DIV.ALL);
		_objCategoryListRoot.SetActive(isCategory);
		_objStockListRoot.SetActive(!isCategory);

		if (isCategory)
		{
			_gridRoot_CategoryList.Reposition();
		}
		else
		{
			_gridRoot_StoneList.Reposition();
			_scrollRoot_Stonelist.ResetPosition();
		}

		updateButtonDelegate();
	}

	//	マジックストーンリストカテゴリ表示作成処理
	private void setMagicStoneCategoryList()
	{
		//	一旦リスト破棄
		if (_CategoryListCellObjects != null)
		{
			foreach (GameObject iCell in _CategoryListCellObjects)
			{
				iCell.transform.parent = null;
				Destroy(iCell.gameObject);
			}
		}

		_CategoryListCellObjects = new List<GameObject>();

		//	マジックストーンの全部をカテゴリリストで使う
		AppDebug.Log("_item_getListResult.accesaryMst.Count = " + _item_getListResult.accesaryMst.Count);

		// For each master category, counts the stones in the full list with that ACCESARY_DIV;
		// inventryNum sums those counts. Stones whose div has no master entry are in no count.
		// Example: counts 4 and 7 with a maximum of 100 give "所持数  11 / 100".
		int inventryNum = 0;
		foreach (API_item_getList.accesaryMst iMagicStoneData in _item_getListResult.accesaryMst)
		{
			GameObject cell = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCOMMON_MAGICSTONE_CATEGORY"), _gridRoot_CategoryList.transform);
			cell.name = "Category";

			int base_stockNum = 0;	//マジストごとのmax数
			foreach (API_item_getList.equipInfo itemData in _allEquipInfoList)
			{
				if (itemData.ACCESARY_DIV == iMagicStoneData.ACCESARY_DIV)
				{
					base_stockNum += 1;
				}
			}

			UIObjCommon_MagicStone_Category cellWork = cell.GetComponent<UIObjCommon_MagicStone_Category>();
			cellWork.SetData(iMagicStoneData, base_stockNum);

			_CategoryListCellObjects.Add(cell);

			inventryNum += base_stockNum;
		}
		_labelMagicStoneStock.text = getStrNumberInfo("所持数 ", inventryNum, _stockMagicStoneMax, 3);
	}

	//	マジックストーン一覧用のカテゴリ表示切り替え処理
	public void setMagicStoneList(List<API_item_getList.equipInfo> equipInfoList = null, int categoryCode = 0)
	{
		AppDebug.Log("setMagicStoneList(" + equipInfoList + ", " + categoryCode + ")===========================================");

		if (equipInfoList != null)
		{
			AppDebug.Log("equipInfoList.Count = " + equipInfoList.Count);

			//	、装備情報リストを表示
			foreach (UIObj_MagicStoneThumbnail iCell in _MagicStoneListCellObjects)
			{
				iCell.transform.parent = null;
				Destroy(iCell.gameObject);
			}

			_MagicStoneListCellObjects = new List<UIObj_MagicStoneThumbnail>();

			AppDebug.Log("_gridRoot_StoneList.transform.localPosition = (" + _gridRoot_StoneList.transform.localPosition.x + ", " + _gridRoot_StoneList.transform.localPosition.y + ")");

			//	マジックストーン一覧の構築
			foreach (API_item_getList.equipInfo iCell in equipInfoList)
			{
				if (iCell.ACCESARY_DIV == categoryCode)
				{
					GameObject tMagicStone = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJ_MAGICSTONETHUMBNAIL"), _gridRoot_StoneList.transform);
					tMagicStone.name = STR_LIST_ITEM_NAME;

					UIObj_MagicStoneThumbnail work = tMagicStone.GetComponent<UIObj_MagicStoneThumbnail>();
					work.SetData(iCell);

					_MagicStoneListCellObjects.Add(work);
				}
			}
		}

		_currentCategoryCode = categoryCode;

		AppDebug.Log("setMagicStoneList(" + equipInfoList + ", " + categoryCode + ")_===========================================");
	}

	/// <summary>
	/// ボタン押下コールバック
	/// </summary>
	protected override void UIButtonClicked( UIButton btn )
	{
		AppDebug.Log("UIPageCharaFormation_MagicStone : UIButtonClicked(" + btn.name + ")");

		// Routes by GameObject name, so the names set when cells are created ("Category",
		// "MagicStone", STR_LIST_ITEM_NAME) must match these cases.
		switch( btn.name )
		{
			case "bt_Back":
				OwnerScreenManager.BackPage();
				break;

			//	リストボタンクリック処理
			case "bt_Category":

				// Returning to the overview leaves sell mode first, then sets category 0, rebuilds
				// the counts and clears the select panel.
				if (_objSellModeRoot.activeSelf)
				{
					quitSellMode();
				}

				_currentCategoryCode = 0;
				setMagicStoneCategoryList();
				switchListDisplay(_currentCategoryCode);
				UIObjCharaFormation_MagicStoneInfo baseWithInfo = _objMagicStoneInfo_select.GetComponent<UIObjCharaFormation_MagicStoneInfo>();
				baseWithInfo.SetData(null, string.Empty, INFO_DISP_TYPE_SL, true);
				break;

			//	マジックストーンカテゴリクリック処理
			case "Category":
				UIObjCommon_MagicStone_Category cellCategory = btn.gameObject.GetComponent<UIObjCommon_MagicStone_Category>();
				// setMagicStoneList stores the clicked category in _currentCategoryCode, so
				// switchListDisplay then shows the stone grid for it.
				setMagicStoneList(_allEquipInfoList, cellCategory._accesaryMst.ACCESARY_DIV);
				switchListDisplay(_currentCategoryCode);

				break;

			//	編成対象クリック処理
			case "MagicStone":
				UIObjCharaFormation_Detail_MagicStone cellDetail = btn.gameObject.GetComponent<UIObjCharaFormation_Detail_MagicStone>();
				// The slot cell reports its own 1-based dispOrder, which becomes the new target
				// slot.
				setTargetEquipMagicStone(cellDetail.dispOrder);
				break;

			//	一覧内容クリック処理
			case STR_LIST_ITEM_NAME:

				UIObj_MagicStoneThumbnail list_item = btn.gameObject.GetComponent<UIObj_MagicStoneThumbnail>();

				// The previous selection is unhighlighted by finding the thumbnail with its
				// EQUIPMENT_ID in the current list, not through the stored reference.
				if (_selectedEquipInfo != null)
				{
					UIObj_MagicStoneThumbnail unselectEquipInfo = _MagicStoneListCellObjects.Find(info => info.GetEquipInfo().EQUIPMENT_ID == _selectedEquipInfo.GetEquipInfo().EQUIPMENT_ID);
					unselectEquipInfo.SetSelectFrameActive(false);
				}

				list_item.SetSelectFrameActive(true);
				_selectedEquipInfo = list_item;

				UIObjCharaFormation_MagicStoneInfo MagicStonInfo = _objMagicStoneInfo_select.GetComponent<UIObjCharaFormation_MagicStoneInfo>();
				MagicStonInfo.SetData(_selectedEquipInfo.GetEquipInfo(), getStrSetEffect(_selectedEquipInfo.GetEquipInfo().ACCESARY_DIV), INFO_DISP_TYPE_SL, !_objSellModeRoot.activeSelf);

				//	ボタンのデリゲート更新
				updateButtonDelegate();
				// In sell mode the click toggles the stone in the sale selection. setSelectItemNum
				// returns false only when adding past SELECT_NUM_MAX, and then a dialog explains
				// the limit.
				if (_objSellModeRoot.activeSelf)
				{
					bool setFlag = setSelectItemNum(list_item);
					if (!setFlag)
					{
						UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "確認", "一度に選択できるマジックストーンは" + SELECT_NUM_MAX + "個までです。", false, null, string.Empty);
						}
				}
				else
				{
					_selectMagicStoneThumbList = new List<UIObj_MagicStoneThumbnail>(){ _selectedEquipInfo };
				}
				break;

			//	 ステータス画面遷移
			case "bt_CharaStatus":
				// Lets UIDeleteTriggerd skip re-showing the global navigation when leaving for the
				// status page.
				_screenChangeButtonPushFlag = true;
				((WeldaNex.SAUIOverFrameManager)OwnerScreenManager).PageOpenOverFrame("RES_ID_UIPAGECHARAFORMATION_DETAIL");
				break;

			 //	クリア処理
			case "bt_Remove":
				// The removal dialog reads the target slot's stone from the stack. The actual
				// request is sent by removeMagicStoneCallback if the user confirms.
				WeldaNex.SAStackManager.set("STACK_CURRENT_EQUIP_INFO", _equipInfoList[_targetStoneId - 1]);
				UIPageCharaEquipment_Remove.OpenDialog(OwnerScreenManager, removeMagicStoneCallback);
				break;

			//	装備処理
			case "bt_Equip":
				// An occupied slot asks for confirmation first, because the current stone is
				// discarded. An empty slot equips right away by calling the callback with true.
				API_item_getList.equipInfo equipInfo = _equipInfoList[_targetStoneId - 1];
				if (equipInfo != null)
				{
					UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "警告", "既にマジックストーンが装備されています。このまま新たなマジックストーンを装備すると既に装備されているマジックストーンは破棄されます。よろしいですか？", "", equipMagicStoneCallback, "", "");
					}
				else
				{
					equipMagicStoneCallback(true);
				}
				break;

			case "bt_Enhance_equip":
				API_item_getList.equipInfo equipInfo2 = _equipInfoList[_targetStoneId - 1];
				// The enhance page reads the stone to work on from STACK_CURRENT_EQUIP_INFO: the
				// target slot's stone here, the list selection for bt_Enhance_select.
				WeldaNex.SAStackManager.set("STACK_CURRENT_EQUIP_INFO", equipInfo2);
				OwnerScreenManager.PageOpen("RES_ID_UIPAGECHARAEQUIPMENT_SELECT", true);
				break;

			case "bt_Enhance_select":
				WeldaNex.SAStackManager.set("STACK_CURRENT_EQUIP_INFO", _selectedEquipInfo.GetEquipInfo());
				OwnerScreenManager.PageOpen("RES_ID_UIPAGECHARAEQUIPMENT_SELECT", true);
				break;

			//	売却処理
			case "bt_Sell":
				// In sell mode at least one stone must be selected; otherwise the single stone
				// shown in the select panel is sold. The list reaches the confirmation page
				// through the stack.
				List<API_item_getList.equipInfo> equipInfoList = null;
				if (_objSellModeRoot.activeSelf)
				{
					if (_selectMagicStoneThumbList.Count <= 0)
					{
						UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, string.Empty, "売却するマジックストーンが選択されていません。\n1個以上のマジックストーンを選択してください。", false, null, string.Empty);
						break;
					}
					equipInfoList = new List<API_item_getList.equipInfo>();
					foreach (UIObj_MagicStoneThumbnail obj in _selectMagicStoneThumbList)
					{
						equipInfoList.Add(obj.GetEquipInfo());
					}
				}
				else
				{
					UIObjCharaFormation_MagicStoneInfo MagicStoneInfo = _objMagicStoneInfo_select.GetComponent<UIObjCharaFormation_MagicStoneInfo>();
					equipInfoList = new List<API_item_getList.equipInfo>(){ MagicStoneInfo.GetEquipInfo() };
					}
				WeldaNex.SAStackManager.set("STACK_SELL_ITEM_LIST", equipInfoList);
				OwnerScreenManager.PageOpen("RES_ID_UIPAGECHARAFORMATION_SELLCONFIRMATION", true);
				break;

			case "bt_SellMode":

				if (_objSellModeRoot.activeSelf)
				{
					quitSellMode();
				}
				else
				{
					startSellMode();
				}
				break;

			case "bt_CanselSellMode":
				quitSellMode();
				break;

			default:
				break;
		}

		AppDebug.Log("UIPageCharaFormation_MagicStone : UIButtonClicked(" + btn.name + ")_");
	}

	private void startSellMode()
	{
		// Entering sell mode hides the info panel buttons, the tabs and the sell-mode button. It
		// then starts an empty selection, shows " 0 / 10" and zeroes the total.
		_objMagicStoneInfo_equip.GetComponent<UIObjCharaFormation_MagicStoneInfo>().setAllButtonActive(false, false);
		_objMagicStoneInfo_select.GetComponent<UIObjCharaFormation_MagicStoneInfo>().setAllButtonActive(false, false);
		_objTabRoot.SetActive(false);
		_objSellModeRoot.SetActive(true);

		_objBtnSellMode.SetActive(false);

		_selectMagicStoneThumbList = new List<UIObj_MagicStoneThumbnail>();
		_labelSelectCount.text = getStrSelectStoneInfo(_selectMagicStoneThumbList.Count);

		_totalSellValue = 0;
		_labelTotalSellValue.text = _totalSellValue.ToString();

		updateButtonDelegate();
	}

	private void quitSellMode()
	{
		_objTabRoot.SetActive(true);
		_objSellModeRoot.SetActive(false);
		_objBtnSellMode.SetActive(true);

		// Restores the buttons and tabs, then clears every selection flag; _totalSellValue is
		// reset only at the next startSellMode.
		_objMagicStoneInfo_equip.GetComponent<UIObjCharaFormation_MagicStoneInfo>().setAllButtonActive(true, false);
		_objMagicStoneInfo_select.GetComponent<UIObjCharaFormation_MagicStoneInfo>().setAllButtonActive(true, false);

		resetSelectItem();
	}

	//	除去コールバック
	private void removeMagicStoneCallback(bool dialogResult)
	{
		AppDebug.Log("removeMagicStoneCallback(" + dialogResult + ")");

		if (dialogResult == true)
		{
			API_item_getList.equipInfo equipInfo = _equipInfoList[_targetStoneId - 1];

			// Sends an EQUIPMENT_CHANGE remove request for the stone in the 1-based target slot.
			// The REMOVE_EQUIPMENT state makes its response trigger LoadCharaInfo.
			_connectState = STATE.REMOVE_EQUIPMENT;
			Dictionary<string, string> param = new Dictionary<string, string>();
			param["chara_id"] = _charaInfo.CHARA_ID.ToString();
			param["position"] = _targetStoneId.ToString();
			param["op"] = ((int) SystemEnum.EQUIP_OP.REMOVE).ToString();
			param["eid"] = equipInfo.EQUIPMENT_ID.ToString();
			DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.EQUIPMENT_CHANGE, APICallbackFunc, param);

			_LoadLabel.SetActive(true);
		}
		AppDebug.Log("removeMagicStoneCallback(" + dialogResult + ")_");
	}

	//	装備コールバック
	private void equipMagicStoneCallback(bool dialogResult)
	{
		AppDebug.Log("equipMagicStoneCallback(" + dialogResult + ")");

		if (dialogResult == true)
		{
			AppDebug.Log("_targetStoneId = " + _targetStoneId + " / " + _equipInfoList.Length);

			// Equips the stone picked in the list into the current target slot; the
			// CHANGE_EQUIPMENT state leads to the same reload chain as removal.
			API_item_getList.equipInfo equipInfo = _selectedEquipInfo.GetEquipInfo();

			_connectState = STATE.CHANGE_EQUIPMENT;
			Dictionary<string, string> param = new Dictionary<string, string>();
			param["chara_id"] = _charaInfo.CHARA_ID.ToString();
			param["position"] = _targetStoneId.ToString();
			param["op"] = ((int) SystemEnum.EQUIP_OP.EQUIP).ToString();
			param["eid"] = equipInfo.EQUIPMENT_ID.ToString();
			DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.EQUIPMENT_CHANGE, APICallbackFunc, param);

			_LoadLabel.SetActive(true);
		}
		AppDebug.Log("equipMagicStoneCallback(" + dialogResult + ")_");
	}


	/// <summary>
	/// 編成オーバーレイ呼び出し処理
	/// </summary>
	protected override bool isPopPageOnStartPage()
	{
		// Runs when the page comes to the front. It hides the navigation, opens the manual on the
		// first display, loads data on the first visit, and reloads if another page requested it;
		// it always returns false.
		AppDebug.Log("UIPageCharaFormation : isPopPageOnStartPage()");

		//	Gnaviを非表示にする
		UIScreenGNaviBase GnaviBase = OwnerScreenManager.gameObject.GetComponent<UIScreenGNaviBase>();
		if (GnaviBase != null)
		{
			AppDebug.Log("Gnaviを非表示にする");
			GnaviBase.GNavi_IsShow = false;
		}

		if (UIPageOther_Manual.Status.IsDisplayFirstManual("10002"))
		{
			WeldaNex.SAStackManager.set("UIPageOther_Manual::ManualCode", "10002");
			OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual", true);
		}

		// _item_getListResult stays null until the first GET_LIST response, so this load starts
		// only once.
		if (_item_getListResult == null)
		{
			LoadMagicStoneInfo();
		}

		//	スタックに情報ができた場合は通信する
		object update = WeldaNex.SAStackManager.get("STACK_IS_LIST_UPDATE");
		// A missing key counts as false; otherwise the stored value is unboxed as bool.
		bool isUpdated = (update == null) ? false : (bool)update;

		AppDebug.Log("isUpdated = " + isUpdated);
		if (isUpdated)
		{
			//リスト更新フラグを設定、決定していたらfalseに設定し直しておく
			WeldaNex.SAStackManager.set("STACK_IS_LIST_UPDATE", false);

			// The flag is cleared before reloading so the reload is not repeated on the next
			// return, and any sell selection is dropped.
			LoadCharaInfo();
			quitSellMode();
		}

		return false;
	}

	public override void UIDeleteTriggerd()
	{
		base.UIDeleteTriggerd();

		// The navigation is shown again on deletion, except when the page was left through the
		// status button.
		if (!_screenChangeButtonPushFlag)
		{
			//	ステータス画面に移行する場合は、表示を戻さない
			//	Gnaviを表示する
			UIScreenGNaviBase GnaviBase = OwnerScreenManager.gameObject.GetComponent<UIScreenGNaviBase>();
			if (GnaviBase != null)
			{
				GnaviBase.GNavi_IsShow = true;
			}
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	protected override void UIUpdate()
	{
		base.UIUpdate();
	}

	/// <summary>
	/// UIInit後の処理
	/// </summary>
	protected override void UIInitEnd()
	{
		AppDebug.Log("UIPageCharaFormation : UIInitEnd()");

		base.UIInitEnd();

		// Both lists stay hidden until DisplayPage's switchListDisplay picks one of them.
		_objCategoryListRoot.SetActive(false);
		_objStockListRoot.SetActive(false);
	}

	//	マジックストーンの発生ボーナスのシートをゲッターする
	private string getStrSetEffect(int accDiv)
	{
		// Returns the DIV_DETAIL of the master entry with this div; it throws if no master entry
		// matches.
		return _item_getListResult.accesaryMst.Find(info => info.ACCESARY_DIV == accDiv).DIV_DETAIL;
	}

	//	所持数系のテキストビルダー
	private string getStrNumberInfo(string strTitle, int stock, int max, int baseCharaNum = 1)
	{
		string tmp = strTitle;
		// Builds an alignment format such as "{0,3:0}", which right-pads to the width without
		// truncating. Example: title "所持数 ", stock 12, max 100, width 3 gives "所持数  12 / 100".
		tmp += string.Format("{0," + baseCharaNum + ":0}", stock);
		tmp += " / ";
		tmp += string.Format("{0," + baseCharaNum + ":0}", max);
		return tmp;
	}

	//	売却個数専用選択肢
	private string getStrSelectStoneInfo(int stock)
	{
		// Sell counter text, for example 3 selected gives " 3 / 10".
		return getStrNumberInfo(string.Empty, stock, SELECT_NUM_MAX, 2);
	}

	//	選択状態を切り替える。処理が成功した時trueを返す
	public bool setSelectItemNum(UIObj_MagicStoneThumbnail item)
	{
		AppDebug.Log("setSelectItemNum(" + item.name + ")");

		bool setSelectBool = false;
		// Unselected and under the cap: append, number it with the new count, and add its SELL_VM.
		// Selected: remove it at position number-1, renumber the rest 1..n, and subtract its
		// SELL_VM. Example: A(1), B(2), C(3); deselecting B removes index 1, A stays 1 and C
		// becomes 2. Both labels are refreshed either way.
		if (item.GetSelectFlag() == false)
		{
			AppDebug.Log("未選択なので選択状態へ");
			if (_selectMagicStoneThumbList.Count < SELECT_NUM_MAX)
			{
				_selectMagicStoneThumbList.Add(item);
				item.SetSelectNum(_selectMagicStoneThumbList.Count);
				_totalSellValue += item.GetEquipInfo().SELL_VM;
				setSelectBool = true;
			}
			else
			{
				AppDebug.Log("編成可能枠が全て埋まっている");
			}
		}
		else
		{
			AppDebug.Log("選択中なので選択を解除");
			_selectMagicStoneThumbList[item.GetNumber() - 1].ReSetSelectFlag();
			_selectMagicStoneThumbList.RemoveAt(item.GetNumber() - 1);
			for (int i = 0; i < _selectMagicStoneThumbList.Count; i++)
			{
				_selectMagicStoneThumbList[i].SetNumber(i + 1);
			}
			_totalSellValue -= item.GetEquipInfo().SELL_VM;
			setSelectBool = true;
		}

		_labelSelectCount.text = getStrSelectStoneInfo(_selectMagicStoneThumbList.Count);
		_labelTotalSellValue.text = _totalSellValue.ToString();

		return setSelectBool;
	}

	//	アイテム選択式の処理
	public void resetSelectItem()
	{
		// Clears every thumbnail's selection flag and empties the list; the total and the labels
		// are left as they are.
		for (int i = 0; i < _selectMagicStoneThumbList.Count; i++)
		{
			_selectMagicStoneThumbList[i].ReSetSelectFlag();
		}
		_selectMagicStoneThumbList.Clear();
	}

}
