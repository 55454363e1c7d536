/*
 * Runs an in-game shop page: it fetches the user's gold and gems, then the shop list, adds two
 * locally built slot-expansion items, and shows the items of the selected tab as cells. Each
 * request goes through LoadData, which records its step in _nawLoadDataDiv; APISuccessCallback and
 * Error switch on that step, so a user-info success chains into the list request. Dialog answers
 * only set _apiBuyLoadDiv, and UIUpdate starts that request once touch is enabled, then shows the
 * buy result after AppPageBaseAPICallback sets _apiBuyLoadEndFlag. Cash items go to StoreManager
 * after an age-based monthly cap; expansion items spend gems, reload everything and then report
 * old and new slot counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIPageGemShop : UIPageAppBase
{
	/// <summary>
	/// Step of a request; the callbacks read it to know what a response means. NOTHING marks that
	/// no dialog-driven request is waiting in _apiBuyLoadDiv.
	/// </summary>
	public enum LOAD_DATA_DIV
	{
		STERT,
		SHOP_GET_LIST,
		BUY,
		EXPANSION,
		NOTHING,
	}

	/// <summary>
	/// Values equal the SHOP_DIV_CODE of shop items, so SetShopCell shows an item only on the tab
	/// with the same number, e.g. GOLD is 2.
	/// </summary>
	public enum TAB_LIST
	{
		CASH_ITEM = 1,
		GOLD,
		SOUL_GEM,
		EXPANSION,
	}

	/// <summary>
	/// Maps each local expansion item code to the use_div sent to the gem API: 2 for units, 3 for
	/// stones; filled in the constructor.
	/// </summary>
	public Dictionary<int, int> EXPANSION_ITEM_PARAM_DIC = new Dictionary<int, int>();

	public const int EXPANSION_ITEM_CODE_UNIT = 40600002;
	public const int EXPANSION_ITEM_CODE_STONE = 40600003;
	public const string BASE_TAB_SPRITE_NAME = "Common_UI_btn_common_11";
	public const string CURRENT_TAB_SPRITE_NAME = "Common_UI_btn_common_28";
	/// <summary>
	/// The current tab is drawn 170x62 and the others 170x52, so the current one stands taller.
	/// </summary>
	public const int TAB_BUTTON_W_BASE = 170;
	public const int TAB_BUTTON_H_BASE =  52;
	public const int TAB_BUTTON_H_CURRENT = 62;

	/// <summary>
	/// Buy data put on the shared stack after a purchase and read back by UIUpdate to show the
	/// result message.
	/// </summary>
	public class ScreenMoveParam
	{
		public API_shop_getList2.shopItemInfo shopItemInfo = new API_shop_getList2.shopItemInfo ();
		public API_shop_execute.result executeResult = new API_shop_execute.result();
	}

	public const string PAGE_ID = "31";
	public const string LIST_OBJ_RES_ID = "RES_ID_UISHOPOBJ_GEMCELL";
	public const string NOAHPASS_OBJ_RES_ID = "RES_ID_UISHOPOBJ_NOAHPASSGEMCELL";

	public const float GRID_TOP = 240f;
	/// <summary>
	/// Monthly spending caps for cash items by age group; a buy is refused once spent plus price
	/// reaches the cap, not only when it passes it.
	/// </summary>
	private const int BUY_MAX_16 = 5000;
	private const int BUY_MAX_16_19 = 20000;

	[SerializeField] private UITable _tblRoot;
	[SerializeField] private UITable _tblItemList;
	[SerializeField] private UIGrid _gridRoot;
	[SerializeField] private UIScrollView _scrollRoot;

	[SerializeField] private GameObject _loadLabel;
	[SerializeField] private GameObject _loadScreenObj;

	[SerializeField] private UILabel _goldLabel;
	[SerializeField] private UILabel _stoneLabel;

	[SerializeField] private UIButton _btCash;
	[SerializeField] private UIButton _btGold;
	[SerializeField] private UIButton _btSoulGem;
	[SerializeField] private UIButton _btExpansion;

	/// <summary>
	/// Created at most once by SetShopCell and kept across tab switches, since it is not in
	/// _cellObjects.
	/// </summary>
	private UIShopObj_NoahPassGemCell _noahOfferCell;

	[SerializeField] private Transform  _bannerRoot;

	private List<UIShopObj_GemCell> _cellObjects;

	private API_shop_getList2.result _shop_GetListAPIResult;
	private API_user_getUserInfo.userInfo _userInfo;
	private API_shop_getList2.shopItemInfo _selectShopItemInfo;

	/// <summary>
	/// Step of the request in flight; set by LoadData before each call.
	/// </summary>
	private LOAD_DATA_DIV _nawLoadDataDiv;

	private TAB_LIST _nawTab;
	private string _selectURL;
	private bool _isCheckAge;
	/// <summary>
	/// True means the next isPopPageOnStartPage starts a full reload; starts true and is set again
	/// after a buy.
	/// </summary>
	private bool _apiLoadFlag;

	/// <summary>
	/// Request chosen by a dialog answer and started by UIUpdate; NOTHING when none is waiting.
	/// </summary>
	private LOAD_DATA_DIV _apiBuyLoadDiv;
	/// <summary>
	/// Set when a buy response is stored; UIUpdate then shows the completion dialog once and clears
	/// it.
	/// </summary>
	private bool _apiBuyLoadEndFlag;

	// #追加拡張
	private int _expansionParam;
	// #追加拡張_
	private int _expansionOldValue;

	/// <summary>
	/// System parameters read from the shared stack in UIInit; they give gem cost, step size and
	/// cap for each expansion kind.
	/// </summary>
	private API_system_getParameter.result _systemParamResult;
	private API_user_useGem.result _useGemResult;

	private GameObject _prefBannerList;
	private UIObjShop_BannerList _objBannerList;



	public UIPageGemShop()
	{
		this.EXPANSION_ITEM_PARAM_DIC.Add(EXPANSION_ITEM_CODE_UNIT, 2);
		this.EXPANSION_ITEM_PARAM_DIC.Add(EXPANSION_ITEM_CODE_STONE, 3);

		_cellObjects = new List<UIShopObj_GemCell>();
		_shop_GetListAPIResult = new API_shop_getList2.result();
		_userInfo = new API_user_getUserInfo.userInfo();
		_selectShopItemInfo = new API_shop_getList2.shopItemInfo();

		_nawTab = TAB_LIST.CASH_ITEM;

		_apiLoadFlag = true;

		_apiBuyLoadDiv = LOAD_DATA_DIV.NOTHING;

		// Stays -1 until an expansion dialog records the current slot count.
		_expansionOldValue = -1;
	}

	protected override void UIInit()
	{
		_loadScreenObj.SetActive (true);

		setLoadingDispState(true);

		// A sender from the previous screen can choose the opening tab; otherwise CASH_ITEM stays.
		UIScreenShop.Sender shopSender = this.GetSenderObject<UIScreenShop.Sender>();

		AppDebug.Log("shopSender = " + shopSender);

		if (shopSender != null)
		{
			AppDebug.Log("shopSender.TargetTabCode = " + shopSender.TargetTabCode);
			_nawTab = shopSender.TargetTabCode;
		}

		SetActiveChange(_nawTab);

		_systemParamResult = WeldaNex.SAStackManager.get("STACK_SYSTEM_PARAM") as API_system_getParameter.result;

		// Clears the reload flag polled by UIUpdate so a stale true does not cause an extra
		// reload.
		WeldaNex.SAStackManager.set("API_SHOP_EXECUTE_RESULT", false);

		// Prefabs must be loaded before SetShopCell or setBannerList can instantiate them.
		StartCoroutine(LoadEndWait());
	}

	private IEnumerator LoadEndWait()
	{
		this.SACB_GetObjectRequest(LIST_OBJ_RES_ID, typeof(GameObject));
		this.SACB_GetObjectRequest(NOAHPASS_OBJ_RES_ID, typeof(GameObject));
		this.SACB_GetObjectRequest("RES_ID_UIObjShop_BannerList", typeof(GameObject));

		// Polls each frame until all three prefab requests finish, then marks init complete.
		while (!this.SACB_IsPrefabLoadEnd())
			yield return 0;

		SetInitComplete();

		yield return 0;
	}

	/// <summary>
	/// Returns true when the age page is opened instead of this one; otherwise returns false after
	/// starting the first load.
	/// </summary>
	protected override bool isPopPageOnStartPage ()
	{
		// 初回は画面が必ず表示されるため必ず未チェック、
		// 毎回ページ表示で確認を促したいが、一度チェックしたらページが残るので、
		// ダイアログ上に保持しておく。
		if (!string.IsNullOrEmpty(AccountManager.UserAge))
			_isCheckAge = true;

		// UserAgeDay needs at least 14 characters; its first six are compared with the current
		// year and month as yyyyMM, so a check from an earlier month counts as unchecked.
		if (AccountManager.UserAgeDay != null) {
			if (AccountManager.UserAgeDay.Length >= 14) {
				string userAgeMonth = AccountManager.UserAgeDay.Substring(0,6);
				string nowMonth = DateTime.Now.ToString ("yyyyMM");
				AppDebug.Log ("前回の年齢確認年月チェック 前回確認の年月:" + userAgeMonth + ", 現在の年月:" + nowMonth);
				if (userAgeMonth.Equals (nowMonth)) {
					_isCheckAge = true;
				} else {
					_isCheckAge = false;
				}
			} else {
				_isCheckAge = false;
			}
		} else {
			_isCheckAge = false;
		}

		if (!_isCheckAge)
		{
			OwnerScreenManager.PageOpen("RES_ID_UIPAGESHOP_CHECKAGE", true);
			// Marked checked right away so the age page is not opened again when this page shows
			// next.
			_isCheckAge = true;
			return true;
		}

		// Only the first show, or the first after a buy, reloads data.
		if (_apiLoadFlag)
		{
			_apiLoadFlag = false;
			LoadData(LOAD_DATA_DIV.STERT);
		}

		return false;
	}

	/// <summary>
	/// Each response comes back to a callback that switches on the step stored here.
	/// </summary>
	public void LoadData(LOAD_DATA_DIV loadDiv)
	{
		AppDebug.Log("LoadData ("+loadDiv+")");

		_nawLoadDataDiv = loadDiv;
		Dictionary<string, string> param = new Dictionary<string, string>();
		setLoadingDispState(true);

		switch(loadDiv)
		{
		case LOAD_DATA_DIV.STERT:
			DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.USER_GET_INFO, APICallbackFunc, null);
			break;

		case LOAD_DATA_DIV.BUY:
			_loadLabel.SetActive(false);

			AppDebug.Log("購入ボタン選択");

			param.Add("shop_item_id", _selectShopItemInfo.SHOP_ITEM_CODE.ToString());
			// The buy count is always one.
			param.Add("shop_item_buy_count", "1");

			AppPageBaseCallWebAPI(DRWwwManager.API.SHOP_EXECUTE, param);
			break;

		case LOAD_DATA_DIV.EXPANSION:
			// Cost depends on the kind: use_div 2 reads the unit gem cost, any other value, e.g.
			// 3, reads the stone gem cost.
			int cost = (_expansionParam == 2) ? _systemParamResult.charaSysInfo.requireExtendCharaGemCount :
											   _systemParamResult.equipSysInfo.requireExtendEquipGemCount;

			param.Add("device_model_name", UIPageMypage_Top.getDeviceModelName());
			param.Add("use_div", _expansionParam.ToString());
			param.Add("use_cnt", cost.ToString());
			DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.USER_USEGEM, APICallbackFunc, param);
			break;

		// Covers SHOP_GET_LIST and NOTHING: requests the shop list.
		default:
			param = new Dictionary<string, string> ();
			param.Add("platform_div", "2");
			DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.SHOP_GETLIST2, APICallbackFunc, param);
			break;
		}
	}

	/// <summary>
	/// Hides loading, then for the two load steps leaves for the mypage screen; a failed expansion
	/// only clears _expansionParam, so checkExpansionUpdate shows nothing.
	/// </summary>
	protected override void Error()
	{
		_loadScreenObj.SetActive(false);
		setLoadingDispState(false);

		switch (_nawLoadDataDiv)
		{
		case LOAD_DATA_DIV.STERT:
			AppDebug.LogError ("エラー : " + _nawLoadDataDiv);
			WeldaNex.SAUISystemManager.setScreenChange ("RES_ID_UIScreenMypage");
			break;

		case LOAD_DATA_DIV.BUY:
			AppDebug.LogError("エラー (" + _nawLoadDataDiv + ") : SHOP_ITEM_CODE=" + _selectShopItemInfo.SHOP_ITEM_CODE.ToString());
			break;

		// #追加拡張
		case LOAD_DATA_DIV.EXPANSION:
			_expansionParam = 0;
			AppDebug.LogError("エラー (" + _nawLoadDataDiv + ") : SHOP_ITEM_CODE=" + _selectShopItemInfo.SHOP_ITEM_CODE.ToString());
			break;

		case LOAD_DATA_DIV.SHOP_GET_LIST:
			AppDebug.LogError ("エラー : " + _nawLoadDataDiv);
			WeldaNex.SAUISystemManager.setScreenChange ("RES_ID_UIScreenMypage");
			break;
		}
	}

	protected override void APISuccessCallback(DRWwwBase.Header header)
	{
		// APIの結果が返ってくる前にページ遷移した場合は何もしない
		if (_loadLabel == null) {
			AppDebug.Log ("ロード中に遷移 : _loadLabel == null");
			return;
		}

		switch (_nawLoadDataDiv)
		{
		case LOAD_DATA_DIV.STERT:
			API_user_getUserInfo.result result_user_getUserInfo = header.getResult<API_user_getUserInfo.result>();
			// Gold and gem labels are set here, before the list request, on every STERT reload.
			_userInfo = result_user_getUserInfo.userInfo;

			_goldLabel.text = _userInfo.VM.ToString();
			_stoneLabel.text = _userInfo.GEM.ToString();

			LoadData(LOAD_DATA_DIV.SHOP_GET_LIST);
			break;

		case LOAD_DATA_DIV.BUY:
			// Stores ScreenMoveParam and resets _apiLoadFlag like AppPageBaseAPICallback, but
			// opens the result dialog at once.
			_apiLoadFlag = true;

			ScreenMoveParam moveParam = new ScreenMoveParam ();
			moveParam.shopItemInfo = _selectShopItemInfo;

			if (UIPageShop_CheckData.ShopExecute(header.getResult<API_shop_execute.result>()))
			{
			}

			API_shop_execute.result buyResult = header.getResult<API_shop_execute.result>();
			moveParam.executeResult = buyResult;

			WeldaNex.SAStackManager.set<ScreenMoveParam>(moveParam);

			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "購入完了", moveParam.executeResult.resultMessage, false);
			break;

		// #追加拡張
		case LOAD_DATA_DIV.EXPANSION:
			_useGemResult = header.getResult<API_user_useGem.result>();

			AppDebug.Log ("_useGemResult.ERR_CODE = " + _useGemResult.ERR_CODE);
			// A negative ERR_CODE drops the expansion; otherwise everything reloads from STERT,
			// and the list step then calls checkExpansionUpdate while _expansionParam is still
			// set.
			if (_useGemResult.ERR_CODE < 0)
			{
				// #追加拡張_
				_expansionParam = 0;
			}
			else
			{
				LoadData(LOAD_DATA_DIV.STERT);
				return;
			}
			break;
		
		default:
			// List response: builds the cells first, then reports a finished expansion if one is
			// pending.
			SetShopGetListResult(header);

			// #追加拡張_
			checkExpansionUpdate();
			break;
		}
	}

	/// <summary>
	/// Stores the buy result and sets _apiBuyLoadEndFlag; the dialog opens later from UIUpdate.
	/// </summary>
	protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
	{
		switch (_nawLoadDataDiv)
		{
		case LOAD_DATA_DIV.BUY:
			_apiLoadFlag = true;

			ScreenMoveParam moveParam = new ScreenMoveParam ();
			moveParam.shopItemInfo = _selectShopItemInfo;

			if (UIPageShop_CheckData.ShopExecute(header.getResult<API_shop_execute.result>()))
			{
			}

			API_shop_execute.result buyResult = header.getResult<API_shop_execute.result>();
			moveParam.executeResult = buyResult;

			WeldaNex.SAStackManager.set<ScreenMoveParam>(moveParam);

			_apiBuyLoadEndFlag = true;
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Any exception inside sends the user back to the mypage screen.
	/// </summary>
	public void SetShopGetListResult(DRWwwBase.Header header)
	{
		bool isException = false;

		try
		{
			_loadScreenObj.SetActive(false);

			if (header.getResult<API_shop_getList2.result>() != null)
			{
				_shop_GetListAPIResult = header.getResult<API_shop_getList2.result>();

				AppDebug.Log("_shop_GetListAPIResult = " + _shop_GetListAPIResult);

				// #追加拡張
				API_shop_getList2.shopItemInfo expansionItem = null;
				// Both expansion items are built locally with SHOP_DIV_CODE 4, so they show only
				// on the EXPANSION tab; their codes are the keys of EXPANSION_ITEM_PARAM_DIC.
				expansionItem = new API_shop_getList2.shopItemInfo();
				expansionItem.SHOP_ITEM_CODE = EXPANSION_ITEM_CODE_UNIT;
				expansionItem.SHOP_DIV_CODE = 4;
				expansionItem.PLATFORM_ITEM_CODE = string.Empty;
				expansionItem.ITEM_CODE = EXPANSION_ITEM_CODE_UNIT;
				expansionItem.ITEM_NAME = "ユニット所持枠拡張";
				expansionItem.FILE_PATH = "i40600002";
				expansionItem.AMOUNT = 5;
				expansionItem.UNIT_NAME = "枠";
				expansionItem.BONUS_AMOUNT = 0;
				expansionItem.CATCH_COPY = "ユニット最大所持数を拡張します。";
				expansionItem.PRICE = 0;
				expansionItem.TICKET_ITEM_NAME = "ソウルジェム";
				expansionItem.TICKET_AMOUNT = 10;
				expansionItem.TICKET_UNIT_NAME = "個";
				expansionItem.TICKET_FILE_PATH = "i40600002";
				expansionItem.START_DATE = "1999-01-01 00:00:00";
				expansionItem.END_DATE = "2015-11-30 17:59:59";
				expansionItem.LIMIT_SALE_DIV = 0;
				expansionItem.LIMIT_SALE_COUNT = 0;
				expansionItem.LIMIT_SALE_PRICE = 0;
				expansionItem.RECOMMEND_FLG = 0;
				expansionItem.MAX_TOTAL_BUY_COUNT = 0;
				expansionItem.TOTAL_BUY_COUNT = 0;
				expansionItem.HAS_AMOUNT = 0;
				_shop_GetListAPIResult.shopItem.Add(expansionItem);

				expansionItem = new API_shop_getList2.shopItemInfo();
				expansionItem.SHOP_ITEM_CODE = EXPANSION_ITEM_CODE_STONE;
				expansionItem.SHOP_DIV_CODE = 4;
				expansionItem.PLATFORM_ITEM_CODE = string.Empty;
				expansionItem.ITEM_CODE = EXPANSION_ITEM_CODE_STONE;
				expansionItem.ITEM_NAME = "マジックストーン所持枠拡張";
				expansionItem.FILE_PATH = "i40600003";
				expansionItem.AMOUNT = 5;
				expansionItem.UNIT_NAME = "枠";
				expansionItem.BONUS_AMOUNT = 0;
				expansionItem.CATCH_COPY = "マジックストーン最大所持数を拡張します。";
				expansionItem.PRICE = 0;
				expansionItem.TICKET_ITEM_NAME = "ソウルジェム";
				expansionItem.TICKET_AMOUNT = 10;
				expansionItem.TICKET_UNIT_NAME = "個";
				expansionItem.TICKET_FILE_PATH = "i40600003";
				expansionItem.START_DATE = "1999-01-01 00:00:00";
				expansionItem.END_DATE = "2015-11-30 17:59:59";
				expansionItem.LIMIT_SALE_DIV = 0;
				expansionItem.LIMIT_SALE_COUNT = 0;
				expansionItem.LIMIT_SALE_PRICE = 0;
				expansionItem.RECOMMEND_FLG = 0;
				expansionItem.MAX_TOTAL_BUY_COUNT = 0;
				expansionItem.TOTAL_BUY_COUNT = 0;
				expansionItem.HAS_AMOUNT = 0;
				_shop_GetListAPIResult.shopItem.Add(expansionItem);
			}
			else
			{
				isException = true;
			}

			// ShopGetList returning true is treated as bad data; the OK dialog then calls Error,
			// which for step SHOP_GET_LIST leaves for mypage.
			if (isException ||
				UIPageShop_CheckData.ShopGetList(_shop_GetListAPIResult))
			{
				AppDebug.LogError("通信エラー : データを取得できませんでした。");
				UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "データを取得できませんでした。", true, Error);
				return;
			}

			// The empty-list dialog applies only to responses from this URL.
			if(header.requestUrl == "shop/getList.json")
			{
				if (_shop_GetListAPIResult.shopItem.Count <= 0)
				{
					AppDebug.Log("データ無し : _shop_GetListAPIResult.shopItem");
					UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, string.Empty, "販売中のアイテムは有りません", true, Error);
				}
			}

			// Redraws the current tab with the fresh list.
			SetShopCell(_nawTab);

			if(UIOverPageFooterGNavi.Instance != null)
			{
				UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
			}
			else
			{
				AppDebug.LogError("UIOverPageFooterGNavi=NULL");
			}
		}
		catch (Exception e)
		{
			AppDebug.LogError("予期しないエラーが発生しました。 message=" + e.Message + ", trace=" + e.StackTrace);
			WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UIScreenMypage");
		}
	}

	/// <summary>
	/// Rebuilds the cells of one tab; the tab buttons call it as well as list loads.
	/// </summary>
	public void SetShopCell(TAB_LIST tabList) 
	{
		setBannerList();

		// Switching tab drops a pending expansion; redrawing the same tab, as after an expansion
		// reload, keeps it.
		if(_nawTab != tabList)
		{
			_expansionParam = 0;
		}

		_nawTab = tabList;
		foreach(UIShopObj_GemCell cell in _cellObjects)
		{
			// Detached before Destroy because Unity destroys at frame end; otherwise the table
			// would still lay out the old cells when it repositions.
			cell.gameObject.transform.parent = null;
			Destroy(cell.gameObject);
		}

		string ispTxt = PlayerPrefs.GetString ("PLAYER_PREFS_IS_NOAH_PASS");
		bool isNoahPass = ispTxt.Equals ("1");

		// The offer cell is added only once, and only if the stored flag is "1" and NoahUnity
		// reports both a connection and an offer.
		if(isNoahPass && _noahOfferCell == null && NoahUnity.Noah.Instance.IsConnecting() && NoahUnity.Noah.Instance.GetOfferFlag())
		{
			_noahOfferCell = WeldaNex.SACustomBehaviour.CreateWork(this.SACB_GetLoadedPrefab<GameObject>(NOAHPASS_OBJ_RES_ID), _tblItemList.transform).GetComponent<UIShopObj_NoahPassGemCell>();
			_noahOfferCell.SetData(-1);
		}

		_cellObjects = new List<UIShopObj_GemCell>();

		GameObject objInstance = this.SACB_GetLoadedPrefab<GameObject>(	LIST_OBJ_RES_ID);

		// cnt counts only the cells shown, so indexes run 0, 1, 2 on each tab.
		int cnt = 0;
		foreach(API_shop_getList2.shopItemInfo shopItemInfo in _shop_GetListAPIResult.shopItem)
		{
			if (shopItemInfo.SHOP_DIV_CODE != (int)this._nawTab)
			{
				continue;
			}

			GameObject obj = WeldaNex.SACustomBehaviour.CreateWork(objInstance, _tblItemList.transform);
			UIShopObj_GemCell cell = obj.GetComponent<UIShopObj_GemCell>();

			cell.SetData(shopItemInfo, _userInfo, cnt);
			_cellObjects.Add(cell);

			cnt++;
		}

		// Assigning with = replaces handlers from earlier calls so they do not pile up; += then
		// adds the scroll reset.
		_tblItemList.onReposition = repositionRoot;
		_tblItemList.onReposition += _scrollRoot.ResetPosition;

		// When the root table settles it asks the item table to reposition again.
		_tblRoot.onReposition = repositionRoot_;
		_tblRoot.onReposition += _scrollRoot.ResetPosition;

		_tblItemList.repositionNow = true;
		_tblRoot.repositionNow = true;
		updateButtonDelegate ();

		setLoadingDispState(false);
		SetActiveChange(_nawTab);
	}

	protected override void UIButtonClicked(UIButton btn)
	{
		// Dispatches on the GameObject name of the pressed button.
		switch(btn.name)
		{
			// 戻る
			case "btBack":
				WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UIScreenMypage");
				break;

			//ソウルジェム
			case "btSoulGem":
				SetShopCell(TAB_LIST.SOUL_GEM);
				break;

			case "btGold":
				SetShopCell(TAB_LIST.GOLD);
				break;

			case "btCash":
				SetShopCell(TAB_LIST.CASH_ITEM);
				break;

			// #追加拡張
			case "btExpansion":
				SetShopCell(TAB_LIST.EXPANSION);
				break;

			// 購入
			case "btBuy" :
				// The buy button sits directly under its cell, whose component holds the item.
				UIShopObj_GemCell moveObj = btn.gameObject.transform.parent.gameObject.GetComponent<UIShopObj_GemCell>();

				AppDebug.Log("購入ボタン選択");

				if (!StoreManager.Instance.canPurchase()) {
					UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager, "注意", "通信処理を行っている為、購入できません。\n時間をおいて再度お試しください。", false, null);
					return;
				}

				// Code 1 is the cash tab, bought with real money through StoreManager; other codes
				// confirm in a dialog and buy through the server API.
				if (moveObj.GetShopItemInfo ().SHOP_DIV_CODE == 1) {
					switch (AccountManager.UserAge) {
					case "16":
						// Example for group "16": spent 4600 plus price 400 gives 5000, which
						// reaches BUY_MAX_16 and is refused.
						if (AccountManager.UserPaySum + moveObj.GetShopItemInfo ().PRICE >= BUY_MAX_16) {
							UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager, "注意", "今月の購入金額が" + BUY_MAX_16 + "円を超えているため\n購入できません", false, null);
							return;
						}
						break;
					case "16_19":
						if (AccountManager.UserPaySum + moveObj.GetShopItemInfo ().PRICE >= BUY_MAX_16_19) {
							UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager, "注意", "今月の購入金額が" + BUY_MAX_16_19 + "円を超えているため\n購入できません", false, null);
							return;
						}
						break;
					// Group "20" and any other value, empty included, has no cap.
					case "20":
					default:
						break;
					}

					// 購入
					string SHOP_ITEM_CODE = moveObj.GetShopItemInfo ().PLATFORM_ITEM_CODE.ToString ();
					AppDebug.LogWarning (moveObj.GetShopItemInfo ().PLATFORM_ITEM_CODE);
					AppDebug.Log (SHOP_ITEM_CODE);
					StoreManager.Instance.buy (SHOP_ITEM_CODE, moveObj.GetShopItemInfo ().PRICE);
				} else {
					_selectShopItemInfo = moveObj.GetShopItemInfo ();
					OpenBuyConfirmationDialog ();
				}
				break;

			case "btButton_Exchange_Act":
                UIPageCommon_WebViewDialog.openDialog(OwnerScreenManager, string.Empty, @"http://shop.example/trade.html");
                break;

			case "btButton_Settlement_Act":
                UIPageCommon_WebViewDialog.openDialog(OwnerScreenManager, string.Empty, @"http://shop.example/shikin.html");
                break;

			case "btNoahPass":
				NoahUnity.Noah.Instance.Offer (AccountManager.UserId, NoahUnity.Noah.Orientation.ALL);
				break;
			case "bt_bannerLeft":
				_objBannerList.SelectBunnerOffset(-1);
				break;
			case "bt_bannerRight":
				_objBannerList.SelectBunnerOffset(1);
				break;

			case "UIBannerObject":
			// Unity names instantiated copies with a "(Clone)" suffix, so both names reach the
			// banner handler.
			case "UIBannerObject(Clone)":{
                    UIBannerObject cell = btn.gameObject.GetComponent<UIBannerObject>();
                    cell.BannerClick(OwnerScreenManager);
				}
				break;
		}
	}

	/// <summary>
	/// CheckShopItem returning true means bad item data and no dialog opens; expansion items go to
	/// openExpansionDialog with their use_div, and unknown expansion codes do nothing.
	/// </summary>
	public void OpenBuyConfirmationDialog()
	{
		if (UIPageShop_CheckData.CheckShopItem(this._selectShopItemInfo))
		{
			// 商品情報不正
		}
		else if (_selectShopItemInfo.SHOP_DIV_CODE == 4)
		{
			if (EXPANSION_ITEM_PARAM_DIC.ContainsKey(_selectShopItemInfo.SHOP_ITEM_CODE))
			{
				openExpansionDialog(EXPANSION_ITEM_PARAM_DIC[_selectShopItemInfo.SHOP_ITEM_CODE]);
			}
		}
		else
		{
			string message = string.Format("[ffff00]{0}{1}{2}[-]を購入します。\nよろしいですか?",
				                 _selectShopItemInfo.ITEM_NAME, 
				                 _selectShopItemInfo.AMOUNT.ToString(), 
				                 _selectShopItemInfo.TICKET_UNIT_NAME);
			UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "確認", message, string.Empty, BuyConfirmation);
		}
	}

	// ■ #追加拡張
	private void openExpansionDialog(int exParam)
	{
		AppDebug.Log ("openExpansionDialog(" + exParam + ")");
		_expansionParam = exParam;
		string message = string.Empty;
		string c = string.Empty;
		int cost = 0;
		int onceNum = 0;
		int maxNum = 0;
		if (_expansionParam == 2)
		{
			c = "ユニット";
			// Kept as the value before the change for the later old → new message.
			_expansionOldValue = _shop_GetListAPIResult.maxTotalCharaCount;
			cost = _systemParamResult.charaSysInfo.requireExtendCharaGemCount;
			onceNum = _systemParamResult.charaSysInfo.onceExtendCharaCount;
			maxNum = _systemParamResult.charaSysInfo.maxExtendCharaCount;
		}
		else
		{
			c = "マジックストーン";
			_expansionOldValue = _shop_GetListAPIResult.maxTotalEquipCount;
			cost = _systemParamResult.equipSysInfo.requireExtendEquipGemCount;
			onceNum = _systemParamResult.equipSysInfo.onceExtendEquipCount;
			maxNum = _systemParamResult.equipSysInfo.maxExtendEquipCount;
		}

		// At or above the system max, expansion is not offered, e.g. 200 slots with a max of 200.
		if (_expansionOldValue >= maxNum)
		{
			message = "これ以上"+ c +"所持枠は\n拡張できません。";
			message += "\n\n現在の" + c + "所持枠：[ffff00]" + _expansionOldValue.ToString() + "[-]";
			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "拡張上限", message, false);
			_expansionParam = 0;
			setLoadingDispState(false);
		}
		else
		{
			message = "ソウルジェム[ffff00]" + cost.ToString() + "個[-]を消費して\n";
			message += c + "所持枠を[ffff00]" + onceNum.ToString() + "枠[-]拡張できます\n";
			message += "拡張しますか？";
			message += "\n\n現在の" + c + "所持枠：[ffff00]" + _expansionOldValue.ToString() + "[-]";
			UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "確認", message, string.Empty, ExpansionMax);
		}

		AppDebug.Log ("openExpansionDialog(" + exParam + ")_");
	}

	/// <summary>
	/// Yes only queues the EXPANSION request for UIUpdate; no clears the pending kind and the
	/// loading display.
	/// </summary>
	private void ExpansionMax(bool positive)
	{
		AppDebug.Log ("ExpansionMax(" + positive + ") =======================================================================");
		if(positive)
		{
			_apiBuyLoadDiv = LOAD_DATA_DIV.EXPANSION;
		}
		else
		{
			_expansionParam = 0;
			_loadScreenObj.SetActive(false);
			setLoadingDispState(false);
		}
	}

	/// <summary>
	/// Loading display and footer navigation are opposite: while loading shows, footer buttons are
	/// off.
	/// </summary>
	private void setLoadingDispState(bool isActive)
	{
		_loadLabel.SetActive(isActive);

		// ロード中は遷移できないようにする
		if(UIOverPageFooterGNavi.Instance != null)
		{
			UIOverPageFooterGNavi.Instance.SetButtonEnable(!isActive);
		}
		else
		{
			AppDebug.LogError("UIOverPageFooterGNavi=NULL");
		}
	}

	/// <summary>
	/// Runs after every list load, but acts only when an expansion succeeded and _expansionParam is
	/// still 2 or 3; clears it so the message appears once.
	/// </summary>
	private void checkExpansionUpdate()
	{
		if (_expansionParam <= 0)
		{
			return;
		}

		string message = string.Empty;
		if (_expansionParam == 2)
		{
			message = "ユニット所持枠を拡張しました！\n\n" + _expansionOldValue + " → " + _shop_GetListAPIResult.maxTotalCharaCount + "";
		}
		else
		{
			message = "マジックストーン所持枠を拡張しました！\n\n" + _expansionOldValue + " → " + _shop_GetListAPIResult.maxTotalEquipCount + "";
		}
		_expansionParam = 0;
		UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "確認", message, true);
	}

	/// <summary>
	/// Yes queues BUY for UIUpdate; no hides the loading display.
	/// </summary>
	public void BuyConfirmation(bool callback)
	{
		if (callback)
		{
			_apiBuyLoadDiv = LOAD_DATA_DIV.BUY;
		}
		else
		{
			_loadScreenObj.SetActive(false);
			setLoadingDispState(false);
		}
	}

	/// <summary>
	/// isActive false marks the current tab: disabled, highlighted sprite, taller and with a
	/// different outline; true restores a normal tab.
	/// </summary>
	public void ButtonActiveChange(UIButton btn, bool isActive)
	{
		if (!isActive)
		{
			btn.isEnabled = false;
			btn.normalSprite = CURRENT_TAB_SPRITE_NAME;
			btn.GetComponent<UISprite>().SetDimensions(TAB_BUTTON_W_BASE, TAB_BUTTON_H_CURRENT);
			UILabelColorSetter colSetter = btn.GetComponentInChildren<UILabelColorSetter>();
			if (colSetter != null)
			{
				colSetter.OutLineColor = COLOR_CODE_LIST.COLOR.ORANGE_NEW_TAB;
			}
		}
		else
		{
			btn.isEnabled = true;
			btn.normalSprite = BASE_TAB_SPRITE_NAME;
			btn.GetComponent<UISprite>().SetDimensions(TAB_BUTTON_W_BASE, TAB_BUTTON_H_BASE);
			UILabelColorSetter colSetter = btn.GetComponentInChildren<UILabelColorSetter>();
			if (colSetter != null)
			{
				colSetter.OutLineColor = COLOR_CODE_LIST.COLOR.ORANGE;
			}
		}
	}

	/// <summary>
	/// Exactly one tab is marked current; a value outside the four leaves all four normal.
	/// </summary>
	public void SetActiveChange(TAB_LIST tabList)
	{
		bool isCash = true;
		bool isGold = true;
		bool isSoulGem = true;
		bool isExpansionGen = true;

		switch (tabList)
		{
			case TAB_LIST.CASH_ITEM:
				isCash = false;
				break;

			case TAB_LIST.GOLD:
				isGold = false;
				break;

			case TAB_LIST.SOUL_GEM:
				isSoulGem = false;
				break;

			case TAB_LIST.EXPANSION:
				isExpansionGen = false;
				break;
		}

		ButtonActiveChange(_btCash, isCash);
		ButtonActiveChange(_btGold, isGold);
		ButtonActiveChange(_btSoulGem, isSoulGem);
		ButtonActiveChange(_btExpansion, isExpansionGen);
	}

	protected override void UIUpdate()
	{
		base.UIUpdate();

		// A true flag on the shared stack starts a full reload and is reset so it fires once.
		if (WeldaNex.SAStackManager.get("API_SHOP_EXECUTE_RESULT") != null && ((bool)WeldaNex.SAStackManager.get("API_SHOP_EXECUTE_RESULT"))==true)
		{
			WeldaNex.SAStackManager.set("API_SHOP_EXECUTE_RESULT", false);
			LoadData (LOAD_DATA_DIV.STERT);
		}

		// Per frame, either a queued request starts or the completion dialog opens, and only while
		// touch is enabled.
		if(IsTouchEnable &&  _apiBuyLoadDiv != LOAD_DATA_DIV.NOTHING)
		{
			LoadData(_apiBuyLoadDiv);
			// Cleared after the start so the request runs once.
			_apiBuyLoadDiv = LOAD_DATA_DIV.NOTHING;
		}
		else if(IsTouchEnable && _apiBuyLoadEndFlag)
		{
			_apiBuyLoadEndFlag = false;
			ScreenMoveParam moveParam = WeldaNex.SAStackManager.get<ScreenMoveParam>();
			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "購入完了", moveParam.executeResult.resultMessage, false);
		}


		if(_objBannerList != null){
			_objBannerList.updateBannerList();
		}
	}


	private void repositionRoot()
	{
		AppDebug.Log("repositionRoot() " + Time.frameCount + " <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
	}

	/// <summary>
	/// Starts a second item table reposition after the root table settles, as wired in SetShopCell.
	/// </summary>
	private void repositionRoot_()
	{
		AppDebug.Log("repositionRoot_() " + Time.frameCount + " <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
		_tblItemList.repositionNow = true;
	}


	/// <summary>
	/// Creates the banner list once and only when the list result has banners; later calls return
	/// early, so a new list does not refresh the banners.
	/// </summary>
	public void setBannerList()
	{
		AppDebug.Log ("setBannerList() ******************************************");
		if(_objBannerList != null){
			return;
		}

		if(_shop_GetListAPIResult.bannerList != null && _shop_GetListAPIResult.bannerList.Count > 0){
			_objBannerList = WeldaNex.SACustomBehaviour.CreateWork (this.SACB_GetLoadedPrefab<GameObject>("RES_ID_UIObjShop_BannerList"), _bannerRoot).GetComponent<UIObjShop_BannerList>();
			_objBannerList.SetupBunner(_shop_GetListAPIResult.bannerList);
			updateButtonDelegate ();
		}
	}
    
}
