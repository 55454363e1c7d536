/*
 * Shows a paged list with two tabs, presents and MVP rewards. Each page of LINE_PER_PAGE entries
 * is fetched from a web API, and the item cells are rebuilt from the response. LoadData stores the
 * request kind in _nawLoadDiv before sending, and APISuccessCallback reads that value to decide
 * how to handle the response. Bulk receipt, the result page, slot expansion and gem spending are
 * chained through flags that isPopPageOnStartPage consumes when the page becomes active again.
 * State is shared with other pages through SAStackManager as a ScreenMoveParam.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

//! TOPPageクラス
public class UIPagePresent_Top : UIPageAppBase
{
	/// <summary>
	/// Cells are instantiated under this grid. Its cellHeight, cellWidth and maxPerLine drive cell
	/// visibility and widget sizing in SetScrollViewCell.
	/// </summary>
	[SerializeField] private UIGrid _gridRoot;	//!	スクロールビューの親
	[SerializeField] private UIScrollView _scrollRoot;
	[SerializeField] private UIButton _btButtonBunch;
	[SerializeField] private UIButton _btPresentList;
	[SerializeField] private UIButton _btMvpMedalList;
	[SerializeField] private UILabel _buttonLabel;
	[SerializeField] private UILabel _presentNumLabel;
	[SerializeField] private UILabel _presentList_Label;
	[SerializeField] private UILabel _mvpMedalList_Label;

	/// <summary>
	/// _loadLabel is shown while a request is pending and hidden once a list is displayed or a
	/// dialog path ends. _loadScreenObj covers the page from UIInit until the first _DisplayPage.
	/// </summary>
	[SerializeField] private GameObject _loadLabel;
	[SerializeField] private GameObject _loadScreenObj;
	/// <summary>
	/// Cells for the current page only. _DisplayPage replaces the whole list on every rebuild, and
	/// bulk receipt reads its reg IDs from here.
	/// </summary>
	private List<UIObjPresent_ItemCell> _cellObjects = new List<UIObjPresent_ItemCell>();

	// タブリスト
	public enum TAB_LIST
	{
		PRESENT,
		MVP,
	}

	// アイテム区分コードの定義
	private enum ITEM_DIV_CODE
	{
		/// <summary>
		/// Of these codes, only CHARA and MAGIC_STONE are compared, in getExpansionParam.
		/// </summary>
		MAGIC_STONE = 101, // マジックストーン
		MANA = 404, // マナ
		SEOUL_STONE = 405, // ソウルストーン
		AROUSAL_MATERIAL = 408, // 覚醒素材
		CHARA = 501, // キャラ所持枠拡張
		SCENARIO_CHARA = 601, // イベントキャラ
	}

	//	UIの上限値設定
	public const string BASE_TAB_SPRITE_NAME = "Common_UI_btn_common_11";
	public const string CURRENT_TAB_SPRITE_NAME = "Common_UI_btn_common_28";

	/// <summary>
	/// The selected tab keeps this width but uses TAB_BUTTON_H_CURRENT (62) instead of the base
	/// height (52), so it stands taller than the other tab.
	/// </summary>
	public const int TAB_BUTTON_W_BASE = 220;
	public const int TAB_BUTTON_H_BASE = 52;
	public const int TAB_BUTTON_H_CURRENT = 62;

	/// <summary>
	/// Sent as the request limit and used for offsets and for filtering cells by page. The total
	/// page count in SetPresentCell and SetMvpCell divides by a literal 20, which matches this
	/// value.
	/// </summary>
	public const int LINE_PER_PAGE = 20;

	/// <summary>
	/// These two margins define the visibility band in SetScrollViewCell. A cell stays active while
	/// its local y is at most clipOffset.y + 330 and at least clipOffset.y − 110 − panel height.
	/// </summary>
	public const float GRID_OVER_TOP_MAX	= 330f;		// グリッドの上限値
	public const float GRID_OVER_UNDER_MAX	= 110f;		// グリッドの下限値

	/// <summary>
	/// _DisplayPage puts the grid back at this local y after each rebuild, so every list starts at
	/// the top.
	/// </summary>
	public const float	GRID_TOP		= 230f;		// グリッドの開始位置

	/// <summary>
	/// Prefab resource requested in LoadEndWait and instantiated once per visible cell.
	/// </summary>
	public const string LIST_OBJ_RES_ID = "RES_ID_UIOBJPRESENT_ITEMCELL";

	// ローディング中区分
	public enum LOAD_DIV
	{
		/// <summary>
		/// LoadData stores one of these in _nawLoadDiv, and APISuccessCallback switches on it.
		/// EXPANSION sends no request; it only sets _switchScreen.
		/// </summary>
		PRESENT_GET_LIST = 0,
		RECEIVE_PRESENT,
		RECEIVE_ALL_PRESENT,
		MVP_GET_LIST,
		RECEIVE_MVP,
		RECEIVE_ALL_MVP,
		EXPANSION,
	}

	//フLワーパラメータ受け渡しクラス
	public class ScreenMoveParam
	{
		/// <summary>
		/// Mirrors _nawTab and is set by ChangeTab.
		/// </summary>
		public TAB_LIST tab;
		/// <summary>
		/// cellNum is the number of entries in the last list response. receiveNum is 1 after a
		/// single receive and is cleared by SetOffsetReceive. Together they decide whether the
		/// pager steps back a page.
		/// </summary>
		public int cellNum;
		public int receiveNum;
		/// <summary>
		/// Each result starts as a new instance, not null, so the null checks in SetPresentCell and
		/// SetMvpCell only fail if a later assignment stores null.
		/// </summary>
		public API_present_receivePresent.result receivePresentResult = new API_present_receivePresent.result();
		public API_present_getList.result presentGetListResult = new API_present_getList.result();
		public API_mvp_receivePresent.result receiveMvpResult = new API_mvp_receivePresent.result();
		public API_mvp_getMyList.result mvpGetListResult = new API_mvp_getMyList.result();
	}

	/// <summary>
	/// Located by GameObject name in UIInit. It holds the current page and total page count that
	/// offsets are derived from.
	/// </summary>
	private UIObjCommon_PageFrame _pagerScript;

	//	ページ
	private int _offsetNum;
	/// <summary>
	/// Reg IDs for the next receive request. After a bulk receipt it is pruned to the IDs the
	/// server did not report as received.
	/// </summary>
	private List<int> _regIdList = new List<int>();

	/// <summary>
	/// Stays true until the first list is shown. It makes isPopPageOnStartPage start on the
	/// presents tab, and it lets an empty first load fall back to the other tab.
	/// </summary>
	private bool _initLoadFlag = true;
	/// <summary>
	/// Set once a bulk receipt response opens the result page. isPopPageOnStartPage clears it,
	/// prunes _regIdList and reloads.
	/// </summary>
	private bool _apiLoadFlag = false;
	/// <summary>
	/// Set when the bulk dialog is confirmed. The actual request waits until isPopPageOnStartPage
	/// runs.
	/// </summary>
	private bool _allReceivePresent = false;

	/// <summary>
	/// Records which request is outstanding; the success callback reads it to interpret the
	/// response.
	/// </summary>
	private LOAD_DIV _nawLoadDiv;
	private TAB_LIST _nawTab;

	private ScreenMoveParam _screenMoveParam = new ScreenMoveParam();
	[SerializeField] private UIWidget _widget;

	// 拡張用
	private bool _bRequestExpansion = false;
	/// <summary>
	/// 0 means no expansion, 2 means unit slots, 3 means magic stone slots. The value is also sent
	/// as use_div. _expansionOldValue holds the slot maximum before expansion, for both dialogs.
	/// </summary>
	private int _expansionParam = 0;
	private int _expansionOldValue = -1;
	private API_system_getParameter.result _systemParamResult = null;
	private API_user_useGem.result _useGemResult = null;
	private API_user_getUserInfo.result _userInfoResult = null;

	/// <summary>
	/// Set by LoadData(EXPANSION). isPopPageOnStartPage consumes it by sending the USER_USEGEM
	/// request.
	/// </summary>
	private bool _switchScreen = false;

	/// <summary>
	/// UIの初期設定
	/// </summary>
	protected override void UIInit()
	{
		// フッターGNaviのボタンを押下不可にする
		if (UIOverPageFooterGNavi.Instance != null)
		{
			UIOverPageFooterGNavi.Instance.SetButtonEnable(false);
		}
		else
		{
			AppDebug.LogError("UIOverPageFooterGNavi=NULL");
		}

		// The cover stays on until _DisplayPage finishes the first rebuild.
		_loadScreenObj.SetActive(true);

		// Bulk receipt stays disabled until a list with a positive total is shown.
		ButtonActiveChange(_buttonLabel, _btButtonBunch, false);
		// getExpansionParam, openExpansionDialog and the gem request all dereference this result
		// for caps and gem costs.
		_systemParamResult = SAStackManager.get("STACK_SYSTEM_PARAM") as API_system_getParameter.result;

		// 受け渡しクラスのリセット
		ScreenMoveParam screenMoveParam = new ScreenMoveParam();
		// Replaces any ScreenMoveParam left on the stack by an earlier visit; later stores publish
		// _screenMoveParam instead.
		SAStackManager.set<ScreenMoveParam>(screenMoveParam);

		//	参照取得 : pagerのスクリプト
		GameObject root = GameObject.Find("UIObjCommon_PageFrame");
		if (root == null)
		{
			AppDebug.Log("pagerが有りません");
		}
		_pagerScript = root.GetComponent<UIObjCommon_PageFrame>();
		if (root == null)
		{
			AppDebug.Log("pager制御のスクリプトが有りません");
		}

	   // Initialization is reported as complete only after the cell prefab has loaded, via
	   // LoadEndWait.
	   StartCoroutine(LoadEndWait());

	}

	//==============================================================
	// オブジェクトの読み込みが完了するまで待ち
	private IEnumerator LoadEndWait()
	{
		// Cells cannot be instantiated until SACB_IsPrefabLoadEnd reports true, so SetInitComplete
		// is deferred until then.
		this.SACB_GetObjectRequest(LIST_OBJ_RES_ID, typeof(GameObject));

		//アニメーション部分読み込み完了待ち
		//assetbundleを年　リソースにした場合ここは直ぐに終わって無いとダメ
		while (SACB_IsPrefabLoadEnd() == false)
		{
			yield return 0;
		}

		SetInitComplete();
		yield return 0;
	}

	/// <summary>
	/// Runs pending work in a fixed order: base handling, a queued gem spend, first load, reload
	/// after the result page, a deferred bulk receipt, then the expansion dialog. It returns true
	/// only for the first two, which skips everything after them.
	/// </summary>
	override protected bool isPopPageOnStartPage()
	{
		if (base.isPopPageOnStartPage() == true)
		{
			return true;
		}

		if (_switchScreen)
		{
			_switchScreen = false;
			// Cost for the use_cnt parameter. 2 selects the unit gem cost; any other value selects
			// the magic stone cost.
			int exParam = (_expansionParam == 2) ? _systemParamResult.charaSysInfo.requireExtendCharaGemCount : _systemParamResult.equipSysInfo.requireExtendEquipGemCount;

			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic.Add("device_model_name", UIPageMypage_Top.getDeviceModelName());
			dic.Add("use_div", _expansionParam.ToString());
			dic.Add("use_cnt", exParam.ToString());

			// AppPageBaseAPICallback stores the response and AppPageBaseAPIPopOnStartPage acts on
			// it.
			AppPageBaseCallWebAPI(DRWwwManager.API.USER_USEGEM, dic);

			return true;
		}

		//	最初は情報を取ってくる
		if (_initLoadFlag)
		{
			// ChangeTab resets paging and loads the presents list; the MVP fallback happens in
			// APISuccessCallback.
			ChangeTab(UIPagePresent_Top.TAB_LIST.PRESENT);
		}

		//	受け取り処理終わったらリロード
		if (_apiLoadFlag)
		{
			_apiLoadFlag = false;
			AppDebug.Log("_regIdList.Count = " + _regIdList.Count);
			AppDebug.Log("_screenMoveParam.receivePresentResult.receivedPresentList.Count = " + _screenMoveParam.receivePresentResult.receivedPresentList.Count);
			// Removes every ID the server listed as received, leaving only the IDs from the
			// request that were not received.
			foreach (API_present_receivePresent.receivedPresentInfo receivePresentInfo in _screenMoveParam.receivePresentResult.receivedPresentList)
			{
				AppDebug.Log("receivePresentInfo.PRESENT_REG_ID = " + receivePresentInfo.PRESENT_REG_ID);
				_regIdList.Remove(receivePresentInfo.PRESENT_REG_ID);
			}
			AppDebug.Log("_regIdList.Count = " + _regIdList.Count);

			// 拡張チェック
			_expansionParam = 0;
			// Looks up each leftover ID in the last present list. The loop stops at the first one
			// that yields 2 or more, so _expansionParam ends at that value or at the last one
			// looked up.
			foreach (int regId in _regIdList)
			{
				API_present_getList.presentInfo info = _screenMoveParam.presentGetListResult.presentInfoList.Find(
					delegate(API_present_getList.presentInfo info2) {
						return info2.PRESENT_REG_ID == regId;
					}
				);
				if (info != null)
				{
					_expansionParam = getExpansionParam(info.ITEM_DIV_CODE);
					if (_expansionParam >= 2)
					{
						break;
					}
				}
			}
			// When expansion is offered, the reload below is skipped; the expansion dialog path
			// reloads afterwards.
			_bRequestExpansion = ((_expansionParam >= 2) ? true : false);

			if (!_bRequestExpansion)
			{
				switch (_nawTab)
				{
				case TAB_LIST.PRESENT:
					LoadData(LOAD_DIV.PRESENT_GET_LIST);
					break;
				case TAB_LIST.MVP:
					LoadData(LOAD_DIV.MVP_GET_LIST);
					break;
				}
			}
		}

		//	一括受け取り処理終わった
		if (_allReceivePresent)
		{
			_allReceivePresent = false;
			_regIdList = new List<int>();
			// The bulk request covers only the reg IDs of the cells on the current page, not every
			// page.
			_regIdList = _GetDisplayPresentRegIdList();
			switch (_nawTab)
			{
			case TAB_LIST.PRESENT:
				LoadData(LOAD_DIV.RECEIVE_ALL_PRESENT);
				break;
			case TAB_LIST.MVP:
				LoadData(LOAD_DIV.RECEIVE_ALL_MVP);
				break;
			}
		}

		// 拡張処理
		if (_bRequestExpansion)
		{
			_bRequestExpansion = false;
			// Opens the confirm dialog. Its answer goes to ExpansionMax, which either queues the
			// gem spend or reloads.
			openExpansionDialog(_expansionParam);
		}

		AppDebug.Log("isPopPageOnStartPage()_ ====================================== ");
		return false;
	}

	//	プレゼント受け取った時のページセット
	public void SetOffsetReceive()
	{
		// Steps back a page when the last page was emptied by a receive. Example: offset 40, three
		// pages, one cell shown, receiveNum 1 gives offset 20 and pager 2 of 2. A negative offset
		// is clamped to 0 and page 1. receiveNum is always cleared.
		if (_pagerScript.GetCurrentPage() >= _pagerScript.GetTotalPage())
		{
			if (_screenMoveParam.receiveNum >= _screenMoveParam.cellNum)
			{
				_offsetNum -= LINE_PER_PAGE;
				if (_offsetNum < 0)
				{
					_offsetNum = 0;
					_pagerScript.SetPage(1, 1);
				}
				else
				{
					_pagerScript.SetPage(_pagerScript.GetTotalPage() - 1, _pagerScript.GetTotalPage() - 1);
				}
			}
		}
		_screenMoveParam.receiveNum = 0;
	}

	//	データロード
	public void LoadData(LOAD_DIV _setLoadDiv = LOAD_DIV.PRESENT_GET_LIST)
	{
		_loadLabel.SetActive(true);
		// フッターGNaviのボタンを押下不可にする
		if (UIOverPageFooterGNavi.Instance != null)
		{
			UIOverPageFooterGNavi.Instance.SetButtonEnable(false);
		}
		else
		{
			AppDebug.LogError("UIOverPageFooterGNavi=NULL");
		}

		Dictionary<string, string> param = new Dictionary<string, string>();

		// Must be set before sending; APISuccessCallback uses it to pick the result type.
		_nawLoadDiv = _setLoadDiv;

		//	プレゼント受け取りのAPI
		switch (_setLoadDiv)
		{
		//	プレゼントの取得
		case LOAD_DIV.PRESENT_GET_LIST:
			// This may lower _offsetNum, so it runs before the offset is added.
			SetOffsetReceive();
			param.Add("limit", LINE_PER_PAGE.ToString());
			param.Add("offset", _offsetNum.ToString());
			DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.PRESENT_GETLIST, new DRWwwBase.WWWCallback(APICallbackFunc), param);
			break;
		// プレゼントの受け取り
		case LOAD_DIV.RECEIVE_PRESENT:
		case LOAD_DIV.RECEIVE_ALL_PRESENT:
			// Request format is receive_count followed by r1 to rN in list order. For example, [7,
			// 9] sends receive_count=2, r1=7, r2=9.
			param.Add("receive_count", _regIdList.Count.ToString());
			int i = 1;
			foreach (int presentRegId in _regIdList)
			{
				param.Add("r" + i, presentRegId.ToString());
				i++;
			}
			// リクエスト情報を記録
			SAStackManager.set("STACK_RECEIVE_REQUEST_PRESENT_LIST", (object)_regIdList);
			DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.PRESENT_RECEIVEPRESENT, new DRWwwBase.WWWCallback(APICallbackFunc), param);
			break;
		//	MVPの一覧
		case LOAD_DIV.MVP_GET_LIST:
			SetOffsetReceive();
			param.Add("limit", LINE_PER_PAGE.ToString());
			param.Add("offset", _offsetNum.ToString());
			DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.MVP_GETMYLIST, new DRWwwBase.WWWCallback(APICallbackFunc), param);
			break;
		//	MVPの受け取り
		case LOAD_DIV.RECEIVE_MVP:
		case LOAD_DIV.RECEIVE_ALL_MVP:
			param.Add("receive_count", _regIdList.Count.ToString());
			int n = 1;
			foreach (int presentRegId in _regIdList)
			{
				param.Add("r" + n, presentRegId.ToString());
				n++;
			}
			DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.MVP_RECEIVEPRESENT, new DRWwwBase.WWWCallback(APICallbackFunc), param);
			break;

		// 拡張復元
		case LOAD_DIV.EXPANSION:
			// No web request is made here; the flag is consumed on the next isPopPageOnStartPage.
			_switchScreen = true;
			break;

		}
	}

	/// <summary>
	/// 成功時コールバック
	/// </summary>
	/// <param name="header"></param>
	protected override void APISuccessCallback(DRWwwBase.Header header)
	{
		switch (_nawLoadDiv)
		{
		// プレゼント一覧取得レスポンスの場合
		case LOAD_DIV.PRESENT_GET_LIST:
			if (header.getResult<API_present_getList.result>() == null)
			{
				AppDebug.LogError("エラー : API_present_getList.result=NULL");
			}
			else
			{
				_screenMoveParam.presentGetListResult = header.getResult<API_present_getList.result>();
				SAStackManager.set<ScreenMoveParam>(_screenMoveParam);
				// 初回ロード時にプレゼントが無かったらMVPを表示
				if (_initLoadFlag && _screenMoveParam.presentGetListResult.totalPresentCount <= 0)
				{
					ChangeTab(TAB_LIST.MVP);
				}
				else
				{
					_initLoadFlag = false;
					// フッターGNaviのボタンを押下可能にする
					if (UIOverPageFooterGNavi.Instance != null)
					{
						UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
					}
					else
					{
						AppDebug.LogError("UIOverPageFooterGNavi=NULL");
					}

					_loadLabel.SetActive(false);
					_DisplayPage();

					// 拡張チェック
					checkExpansionUpdate();
				}
			}
			break;

		// プレゼント受け取りレスポンスの場合
		case LOAD_DIV.RECEIVE_PRESENT:
			// プレゼント一覧を再取得
			LoadData(LOAD_DIV.PRESENT_GET_LIST);
			break;

		case LOAD_DIV.RECEIVE_ALL_PRESENT:
			if (header.getResult<API_present_receivePresent.result>() == null)
			{
				AppDebug.LogError("エラー : API_present_receivePresent.result=NULL");
			}
			else
			{
				_screenMoveParam.receivePresentResult = header.getResult<API_present_receivePresent.result>();
				// The result page reads the stacked results. _apiLoadFlag makes this page prune
				// and reload when it becomes active again.
				OwnerScreenManager.PageOpen("RES_ID_UIPagePresent_Result", true);
				_apiLoadFlag = true;
			}
			break;

		//	MVP一覧取得レスポンスの場合
		case LOAD_DIV.MVP_GET_LIST:
			if (header.getResult<API_mvp_getMyList.result>() == null)
			{
				AppDebug.LogError("エラー : API_mvp_getMyList.result=NULL");
			}
			else
			{
				_screenMoveParam.mvpGetListResult = header.getResult<API_mvp_getMyList.result>();
				SAStackManager.set<ScreenMoveParam>(_screenMoveParam);
				// フッターGNaviのボタンを押下可能にする
				if (UIOverPageFooterGNavi.Instance != null)
				{
					UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
				}
				else
				{
					AppDebug.LogError("UIOverPageFooterGNavi=NULL");
				}

				// プレゼントが無ければ切替え
				if (_initLoadFlag && _screenMoveParam.mvpGetListResult.totalPresentCount <= 0)
				{
					SetTab(TAB_LIST.PRESENT);
					_nawTab = TAB_LIST.PRESENT;
				}
				_loadLabel.SetActive(false);

				_initLoadFlag = false;
				_DisplayPage();

				// 拡張チェック
				checkExpansionUpdate();
			}
			break;

		// MVP受け取りレスポンスの場合
		case LOAD_DIV.RECEIVE_MVP:
			// プレゼント一覧を再取得
			LoadData(LOAD_DIV.MVP_GET_LIST);
			break;

		case LOAD_DIV.RECEIVE_ALL_MVP:
			if (header.getResult<API_mvp_receivePresent.result>() == null)
			{
				AppDebug.LogError("エラー : API_mvp_getMyList.result=NULL");
			}
			else
			{
				_screenMoveParam.receiveMvpResult = header.getResult<API_mvp_receivePresent.result>();
				SAStackManager.set<ScreenMoveParam>(_screenMoveParam);
				OwnerScreenManager.PageOpen("RES_ID_UIPagePresent_Result", true);
				_apiLoadFlag = true;
			}
			break;
		}
	}

	/// <summary>
	/// APIのコールバック
	/// </summary>
	/// <param name="handle"></param>
	/// <param name="header"></param>
	protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
	{
		AppDebug.Log("AppPageBaseAPICallback()");

		// Only the USER_USEGEM result is kept; AppPageBaseAPIPopOnStartPage reads it.
		switch (handle.APICode)
		{
		case DRWwwManager.API.USER_USEGEM:
			_useGemResult = header.getResult<API_user_useGem.result>();
			break;
		}

		AppDebug.Log("AppPageBaseAPICallback()_");
	}

	/// <summary>
	/// 再帰で呼ばれた時の処理
	/// </summary>
	/// <returns></returns>
	override protected bool AppPageBaseAPIPopOnStartPage()
	{
		AppDebug.Log("AppPageBaseAPIPopOnStartPage() ========================================================");

		switch (APILastCallhandler.APICode)
		{
		case DRWwwManager.API.USER_USEGEM:
			AppDebug.Log("_useGemResult.ERR_CODE = " + _useGemResult.ERR_CODE);
			// 拡張キャンセル
			if (_useGemResult.ERR_CODE < 0)
			{
				_expansionParam = 0;
				switch (_useGemResult.ERR_CODE)
				{
				// ソウルジェム不足
				case -108:
					UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "拡張できません", "ソウルジェムが足りません\n購入しますか？", string.Empty, delegate(bool dialogResult)
					{
						if (true == dialogResult)
						{
							SAUISystemManager.setScreenChange("RES_ID_UIScreenShop".ToUpper());
						}

						_loadLabel.SetActive(false);
						_initLoadFlag = false;
						_DisplayPage();
					}, string.Empty, string.Empty);
					break;
				}
			}
			else
			{
				// On success, the reload ends in checkExpansionUpdate, which shows old and new
				// counts because _expansionParam is still set.
				LoadData(LOAD_DIV.PRESENT_GET_LIST);
				return false;
			}
			break;
		}

		AppDebug.Log("AppPageBaseAPIPopOnStartPage()_");
		return false;
	}

	/// <summary>
	/// UIのボタンが押された時のメソッド
	/// </summary>
	/// <param name="btn"></param>
	protected override void UIButtonClicked(UIButton btn)
	{
		// Dispatch uses the GameObject name of the pressed button.
		switch (btn.name)
		{
		// 戻る
		case "btBack":
			SAUISystemManager.setScreenChange("RES_ID_UISCREENMYPAGE");
			break;

		//	プレゼント
		case "btPresentList":
			ChangeTab(TAB_LIST.PRESENT);
			break;

		//	MVP
		case "btMvpMedalList":
			ChangeTab(TAB_LIST.MVP);
			break;

		// ページを早送りする
		case "btArrowRight":
			// The pager moves first; _LoadMvpInfo or _LoadPresentInfo then derive the offset from
			// the new current page.
			_pagerScript.MoveNextPage();
			if (_nawTab == TAB_LIST.MVP) _LoadMvpInfo(); else _LoadPresentInfo();
			break;

		// 最後のページに移動する
		case "btArrowAllRight":
			_pagerScript.SetPage(_pagerScript.GetTotalPage());
			if (_nawTab == TAB_LIST.MVP) _LoadMvpInfo(); else _LoadPresentInfo();
			break;

		// ページを前に戻す
		case "btArrowLeft":
			_pagerScript.MovePrevPage();
			if (_nawTab == TAB_LIST.MVP) _LoadMvpInfo(); else _LoadPresentInfo();
			break;

		// 最初のページに移動する
		case "btArrowAllLeft":
			_pagerScript.SetPage(1);
			if (_nawTab == TAB_LIST.MVP) _LoadMvpInfo(); else _LoadPresentInfo();
			break;

		// 一括で受け取る
		case "btButton_bunch":
			// フッターGNaviのボタンを押下不可にする
			if (UIOverPageFooterGNavi.Instance != null)
			{
				UIOverPageFooterGNavi.Instance.SetButtonEnable(false);
			}
			else
			{
				AppDebug.LogError("UIOverPageFooterGNavi=NULL");
			}
			switch (_nawTab)
			{
			case TAB_LIST.PRESENT:
				UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "一括受け取り", "一括でプレゼントを受け取ります。\n受け取りますか？", string.Empty, new System.Action<bool>(onReceiveAllPresent), string.Empty, string.Empty);
				break;
			case TAB_LIST.MVP:
				UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "一括受け取り", "一括でMVP褒賞を受け取ります\nよろしいですか？", string.Empty, new System.Action<bool>(onReceiveAllPresent), string.Empty, string.Empty);
				break;
			}
			break;

		//	受け取る
		case "btReceive":
			AppDebug.Log("btReceive");

			// The cell component sits on the receive button's parent object.
			UIObjPresent_ItemCell cell = btn.gameObject.transform.parent.gameObject.GetComponent<UIObjPresent_ItemCell>();
			if (cell == null)
			{
				AppDebug.LogError("エラー : UIObjPresent_ItemCell=NULL");
				break;
			}
			switch (_nawTab)
			{
			//	ソウルジェム等のプレゼントの場合
			case TAB_LIST.PRESENT:
				API_present_getList.presentInfo getList = cell.getPresentInfo();
				// 所持上限を超えていたら受け取り失敗ダイアログを表示
				if (getList.LIMIT_OVER == true)
				{
					UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "受け取り失敗", "所持上限を超えているため、\n受け取ることが出来ません。", true, null, string.Empty);
					// 拡張チェック
					_expansionParam = getExpansionParam(getList.ITEM_DIV_CODE);
					_bRequestExpansion = ((_expansionParam >= 2) ? true : false);
				}
				else
				{
					// Setting receiveNum to 1 lets SetOffsetReceive step back if this was the only
					// cell on the last page.
					_screenMoveParam.receiveNum = 1;
					_regIdList = new List<int>();
					_regIdList.Add(getList.PRESENT_REG_ID);
					LoadData(LOAD_DIV.RECEIVE_PRESENT);
				}
				break;
			//	MVPの場合
			case TAB_LIST.MVP:
				_screenMoveParam.receiveNum = 1;
					_regIdList = new List<int>();
				_regIdList.Add(cell.getMvpInfo().PRESENT_REG_ID);
				LoadData(LOAD_DIV.RECEIVE_MVP);
				break;
			}
			break;
		}
	}

	//----------------------------------------------------
	/// @brief  拡張パラメータの取得
	//----------------------------------------------------
	private int getExpansionParam(int itemDivCode)
	{
		AppDebug.Log("getExpansionParam(" + itemDivCode + ")");
		// Returns 2 when the unit maximum is below the system cap, 3 when the magic stone maximum
		// is below its cap, and 0 otherwise. Example: CHARA with 100 of 200 returns 2; with 200 of
		// 200 it returns 0.
		if (itemDivCode == (int)ITEM_DIV_CODE.CHARA)
		{
			// ユニット最大数を超えてるかチェック
			int totalCNum = _screenMoveParam.presentGetListResult.maxTotalCharaCount;
			AppDebug.Log("・ユニット枠 : " + totalCNum + " / " + _systemParamResult.charaSysInfo.maxExtendCharaCount);
			if (totalCNum < _systemParamResult.charaSysInfo.maxExtendCharaCount)
			{
				return 2;
			}
		}
		if (itemDivCode == (int)ITEM_DIV_CODE.MAGIC_STONE)
		{
			// マジックストーン最大数を超えてるかチェック
			int totalENum = _screenMoveParam.presentGetListResult.maxTotalEquipCount;
			AppDebug.Log("・マジックストーン枠 : " + totalENum + " / " + _systemParamResult.equipSysInfo.maxExtendEquipCount);
			if (totalENum < _systemParamResult.equipSysInfo.maxExtendEquipCount)
			{
				return 3;
			}
		}

		return 0;
	}

	//----------------------------------------------------
	/// @brief  拡張確認ダイアログを開く
	//----------------------------------------------------
	private void openExpansionDialog(int exParam)
	{
		AppDebug.Log("openExpansionDialog(" + exParam + ")");
		_expansionParam = exParam;
		string exName = string.Empty;
		int exGem = 0;
		int exValue = 0;

		if (_expansionParam == 2)
		{
			exName = "ユニット";
			_expansionOldValue = _screenMoveParam.presentGetListResult.maxTotalCharaCount;
			exGem = _systemParamResult.charaSysInfo.requireExtendCharaGemCount;
			exValue = _systemParamResult.charaSysInfo.onceExtendCharaCount;
		}
		else
		{
			exName = "マジックストーン";
			_expansionOldValue = _screenMoveParam.presentGetListResult.maxTotalEquipCount;
			exGem = _systemParamResult.equipSysInfo.requireExtendEquipGemCount;
			exValue = _systemParamResult.equipSysInfo.onceExtendEquipCount;
		}

		// Text inside [ffff00] and [-] is NGUI color markup, shown in yellow.
		string message = "\n\nソウルジェム[ffff00]" + exGem + "個[-]を消費して\n";
		message += exName + "所持枠を[ffff00]" + exValue + "枠[-]拡張できます\n";
		message += "拡張しますか？";

		message += "\n\n現在の" + exName + "所持枠：[ffff00]" + _expansionOldValue + "[-]";

		UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "確認", message, string.Empty, new System.Action<bool>(ExpansionMax), string.Empty, string.Empty);

		AppDebug.Log("openExpansionDialog(" + exParam + ")_");
	}

	/// <summary>
	/// Yes queues the gem spend through LoadData(EXPANSION). No clears the request, redraws the
	/// current data and fetches the present list again.
	/// </summary>
	private void ExpansionMax(bool positive)
	{
		AppDebug.Log("ExpansionMax(" + positive + ") =======================================================================");
		if (positive)
		{
			LoadData(LOAD_DIV.EXPANSION);
		}
		else
		{
			_expansionParam = 0;
			_loadLabel.SetActive(false);
			_initLoadFlag = false;
			_DisplayPage();

			// プレゼント取得再リクエスト
			LoadData(LOAD_DIV.PRESENT_GET_LIST);
		}
	}

	// 拡張更新完了のチェック
	private void checkExpansionUpdate()
	{
		// Runs after every successful list response but shows its dialog only once, because it
		// resets _expansionParam. It reads presentGetListResult even when it is called from the
		// MVP branch.
		if (_expansionParam <= 0)
		{
			return;
		}

		string message = string.Empty;
		if (_expansionParam == 2)
		{
			message = "ユニット所持枠を拡張しました！\n\n" + _expansionOldValue + " → " + _screenMoveParam.presentGetListResult.maxTotalCharaCount;
		}
		else
		{
			message = "マジックストーン所持枠を拡張しました！\n\n" + _expansionOldValue + " → " + _screenMoveParam.presentGetListResult.maxTotalEquipCount;
		}
		UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "確認", message, true, null, string.Empty);

		_expansionParam = 0;
	}

	/// <summary>
	/// プレゼントとmvpを切り替える
	/// </summary>
	/// <param name="tab"></param>
	public void ChangeTab(TAB_LIST tab)
	{
		// Paging always restarts at page 1 with offset 0 when the tab changes, even if the same
		// tab is chosen again.
		_nawTab = tab;
		_screenMoveParam.tab = tab;
		_offsetNum = 0;
		_pagerScript.SetPage(1);
		SetTab(tab);
		switch (tab)
		{
		case TAB_LIST.PRESENT:
			LoadData(LOAD_DIV.PRESENT_GET_LIST);
			break;
		case TAB_LIST.MVP:
			LoadData(LOAD_DIV.MVP_GET_LIST);
			break;
		}
	}

	//	プレゼント一括受け取り
	protected void onReceiveAllPresent(bool dialogResult)
	{
		// Confirming only sets the flag; the bulk request is sent from isPopPageOnStartPage.
		// Declining re-enables the footer buttons that the button handler disabled.
		if (dialogResult)
		{
			_allReceivePresent = true;
		}
		// フッターGNaviのボタンを押下可能にする
		else if (UIOverPageFooterGNavi.Instance != null)
		{
			UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
		}
		else
		{
			AppDebug.LogError("UIOverPageFooterGNavi=NULL");
		}
	}

	//	表示されている、レグIDを取得
	private List<int> _GetDisplayPresentRegIdList()
	{
		// Returns one ID per cell currently built, so the result never extends beyond the
		// displayed page.
		List<int> regIdList = new List<int>();
		switch (_nawTab)
		{
		// プレゼントのレグIDリスト
		case TAB_LIST.PRESENT:
			foreach (UIObjPresent_ItemCell cell in _cellObjects)
			{
				API_present_getList.presentInfo info = cell.getPresentInfo();
				AppDebug.Log("所持数オーバー : " + info.ITEM_NAME);
				regIdList.Add(info.PRESENT_REG_ID);
			}
			break;
		// mvpのレグIDリスト
		case TAB_LIST.MVP:
			foreach (UIObjPresent_ItemCell cell in _cellObjects)
			{
				API_mvp_getMyList.presentInfo info = cell.getMvpInfo();
				regIdList.Add(info.PRESENT_REG_ID);
			}
			break;
		}
		return regIdList;
	}

	/// <summary>
	/// Rebuilds the visible page. It destroys the old cells, builds new ones for _nawTab, resets
	/// the grid and scroll offsets, resizes the hit widget, re-enables the footer and removes the
	/// load cover.
	/// </summary>
	private void _DisplayPage()
	{
		// 中のセルを削除
		foreach (UIObjPresent_ItemCell cellObj in _cellObjects)
		{
			// Destroy takes effect at the end of the frame, so the cell is detached first.
			// Otherwise the Reposition call below would still count it.
			cellObj.transform.parent = null;
	 
			GameObject.Destroy(cellObj.gameObject);
		}
		_cellObjects = new List<UIObjPresent_ItemCell>();

		switch (_nawTab)
		{
		case TAB_LIST.PRESENT:
			SetPresentCell();
			break;
		case TAB_LIST.MVP:
			SetMvpCell();
			break;
		}

		// bug fix : cellが少ない時に欠番が発生する不具合が起こるためスクロールビューの位置と再登録情報を初期化
		_gridRoot.Reposition();
		_scrollRoot.ResetPosition();

		Vector3 gridPos = _gridRoot.transform.localPosition;
		gridPos.y = GRID_TOP;
		_gridRoot.transform.localPosition = gridPos;

		_scrollRoot.transform.localPosition = Vector3.zero;
		UIPanel panel = _scrollRoot.gameObject.GetComponent<UIPanel>();
		panel.clipOffset = Vector2.zero;

		updateButtonDelegate();
		// Passing true also sizes and places _widget over the new rows.
		SetScrollViewCell(_cellObjects, true);

		_loadLabel.SetActive(false);
		UIScreenGNaviBase screen = OwnerScreenManager.gameObject.GetComponent<UIScreenGNaviBase>();
		if (screen != null)
		{
			screen.GNavi_IsShow = true;
		}

		// フッターGNaviのボタンを押下可能にする
		if (UIOverPageFooterGNavi.Instance != null)
		{
			UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
		}
		else
		{
			AppDebug.LogError("UIOverPageFooterGNavi=NULL");
		}

		_loadScreenObj.SetActive(false);
	}

	// 一覧のセル表示
	public void SetPresentCell()
	{
		API_present_getList.result getList = _screenMoveParam.presentGetListResult;
		if (getList == null)
		{
			ButtonActiveChange(_buttonLabel, _btButtonBunch, false);
			return;
		}

		// cellCount starts at the response offset, so it counts absolute rows. Only rows inside
		// the current page's range are built; for example, page 2 keeps rows 21 to 40.
		int cellCount = getList.offset;
		foreach (API_present_getList.presentInfo info in getList.presentInfoList)
		{
			cellCount++;
			int page = this._pagerScript.GetCurrentPage();
			if (cellCount <= (page - 1) * LINE_PER_PAGE ||
				cellCount > page * LINE_PER_PAGE)
			{
				continue;
			}
			GameObject work = SACustomBehaviour.CreateWork(this.SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID), _gridRoot.transform);
			UIObjPresent_ItemCell itemObj = work.GetComponent<UIObjPresent_ItemCell>();
			if (itemObj)
			{
				itemObj.SetData(OwnerScreenManager, info);
				_cellObjects.Add(itemObj);
			}
			else
			{
				GameObject.Destroy(work);
			}
		}
		// Equals the number of entries in the response, including any skipped by the page filter.
		_screenMoveParam.cellNum = cellCount - getList.offset;

		// Example: 45 presents gives ceil(2.25), which is 3 pages. A total of 0 gives 0 pages.
		int eanPage = Mathf.CeilToInt(((float)getList.totalPresentCount / 20));
		_pagerScript.SetPage(_pagerScript.GetCurrentPage(), eanPage);

		_presentNumLabel.text = string.Format("プレゼント件数{0}件", getList.totalPresentCount);
		if (getList.totalPresentCount <= 0)
		{
			ButtonActiveChange(_buttonLabel, _btButtonBunch, false);
		}
		else
		{
			ButtonActiveChange(_buttonLabel, _btButtonBunch, true);
		}
	}

	// mvpの一覧表示
	public void SetMvpCell()
	{
		API_mvp_getMyList.result mvpList = _screenMoveParam.mvpGetListResult;
		if (mvpList == null)
		{
			ButtonActiveChange(_buttonLabel, _btButtonBunch, false);
			return;
		}

		int cellCount = mvpList.offset;
		foreach (API_mvp_getMyList.presentInfo info in mvpList.presentInfoList)
		{
			cellCount++;
			int page = this._pagerScript.GetCurrentPage();
			if (cellCount <= (page - 1) * LINE_PER_PAGE ||
				cellCount > page * LINE_PER_PAGE)
			{
				continue;
			}
			GameObject work = SACustomBehaviour.CreateWork(this.SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID), _gridRoot.transform);
			UIObjPresent_ItemCell itemObj = work.GetComponent<UIObjPresent_ItemCell>();
			if (itemObj)
			{
				itemObj.SetData(OwnerScreenManager, info);
				_cellObjects.Add(itemObj);
			}
			else
			{
				GameObject.Destroy(work);
			}
		}
		_screenMoveParam.cellNum = cellCount - mvpList.offset;
		int eanPage = Mathf.CeilToInt(((float)mvpList.totalPresentCount / 20));
		_pagerScript.SetPage(_pagerScript.GetCurrentPage(), eanPage);
		_presentNumLabel.text = string.Format("MVP褒賞件数{0}件", mvpList.totalPresentCount); ;

		if (mvpList.totalPresentCount <= 0)
		{
			ButtonActiveChange(_buttonLabel, _btButtonBunch, false);
		}
		else
		{
			ButtonActiveChange(_buttonLabel, _btButtonBunch, true);
		}

	}

	public void OkDialogCollBack()
	{
	}

	//	プレゼント情報のロード
	private void _LoadPresentInfo()
	{
		// The offset comes from the pager's current page, so the pager must already be moved.
		// Example: page 3 gives offset 40. It falls back to 0 when no result is stored.
		_loadLabel.SetActive(true);
		API_present_getList.result getList = null;
		_offsetNum = 0;
		getList = _screenMoveParam.presentGetListResult;
		if (getList != null)
		{
			int page = this._pagerScript.GetCurrentPage();
			_offsetNum = (page - 1) * LINE_PER_PAGE;
		}
		else
		{
			_offsetNum = 0;
		}
		LoadData(LOAD_DIV.PRESENT_GET_LIST);
	}

	//	Mvp情報のロード
	private void _LoadMvpInfo()
	{
		_loadLabel.SetActive(true);
		API_mvp_getMyList.result getList = null;
		_offsetNum = 0;
		getList = _screenMoveParam.mvpGetListResult;
		if (getList != null)
		{
			int page = this._pagerScript.GetCurrentPage();
			_offsetNum = (page - 1) * LINE_PER_PAGE;
		}
		else
		{
			_offsetNum = 0;
		}
		LoadData(LOAD_DIV.MVP_GET_LIST);
	}

	//	ボタンの使用可、不可のフラグ
	public void ButtonActiveChange(UILabel label, UIButton btn, bool isActive)
	{
		// Also recolors the label's fill and outline, so the disabled state is visible on the
		// label.
		if (isActive == true)
		{
			btn.isEnabled = true;
			label.color = COLOR_CODE_LIST.LABEL_CENTER_ON;
			label.effectColor = COLOR_CODE_LIST.BLUE_BUTTON_LABEL_OUT_LINE_ON;
		}
		else
		{
			label.color = COLOR_CODE_LIST.LABEL_CENTER_OFF;
			label.effectColor = COLOR_CODE_LIST.BLUE_BUTTON_LABEL_OUT_LINE_OFF;
			btn.isEnabled = false;
		}
	}

	/// <summary>
	/// dialogを開く
	/// </summary>
	public static void OpenDialog()
	{
	}

	/// <summary>
	/// Called every frame so that cells are shown or hidden as the scroll view moves.
	/// </summary>
	protected override void UIUpdate()
	{
		base.UIUpdate();
		SetScrollViewCell(_cellObjects);
	}

	// スクロールビュー内のセルの表示非表示を切り替える
	private void SetScrollViewCell(List<UIObjPresent_ItemCell> cellObjList, bool stertFlag = false)
	{
		// Row count is count / maxPerLine plus one for any remainder. Example: 5 cells, 2 per
		// line, cellHeight 100 gives 200, then 300 after the remainder check.
		float setheight = ((float)_gridRoot.cellHeight * (cellObjList.Count / _gridRoot.maxPerLine));
		float setWight = (float)_gridRoot.cellWidth * (float)_gridRoot.maxPerLine;
		float scrPanelHeight = _scrollRoot.GetComponent<UIPanel>().GetViewSize().y;
		float nowScrVal = _scrollRoot.GetComponent<UIPanel>().clipOffset.y;

		if (cellObjList.Count % _gridRoot.maxPerLine > 0)
		{
			setheight += (float)_gridRoot.cellHeight;
		}

		if (stertFlag)
		{
			// セルの表示領域を登録
			float setPosY = -setheight / 2f + _gridRoot.transform.localPosition.y + ((float)_gridRoot.cellHeight / 2f);
			_widget.height = (int)setheight;
			_widget.width = (int)setWight;
			_widget.transform.localPosition = new Vector3(0f, setPosY, 0f);
			_widget.gameObject.SetActive(true);
		}

		int i = 0;
		foreach (UIObjPresent_ItemCell cell in cellObjList)
		{
			GameObject cellObj = cell.gameObject;
			// セルの縦位置がスクロールビューの表示領域内かどうか
			if ((cellObj.transform.localPosition.y <= nowScrVal + UIPagePresent_Top.GRID_OVER_TOP_MAX) &&
				(cellObj.transform.localPosition.y >= nowScrVal - UIPagePresent_Top.GRID_OVER_UNDER_MAX - scrPanelHeight))
			{
				cellObj.SetActive(true);
			}
			else
			{
				cellObj.SetActive(false);
			}
			i++;
		}
	}

	/// <summary>
	/// Passing false marks the selected tab: it is disabled, uses the taller current sprite and
	/// gets the new-tab outline color.
	/// </summary>
	public void TagButtonActiveChange(UILabel label, UIButton btn, bool isActive)
	{
		if (!isActive)
		{
			btn.isEnabled = false;
			btn.normalSprite = CURRENT_TAB_SPRITE_NAME;
			btn.GetComponent<UISprite>().SetDimensions(TAB_BUTTON_W_BASE, TAB_BUTTON_H_CURRENT);
			btn.GetComponentInChildren<UILabelColorSetter>().OutLineColor = COLOR_CODE_LIST.COLOR.ORANGE_NEW_TAB;
		}
		else
		{
			btn.isEnabled = true;
			btn.normalSprite = BASE_TAB_SPRITE_NAME;
			btn.GetComponent<UISprite>().SetDimensions(TAB_BUTTON_W_BASE, TAB_BUTTON_H_BASE);
			btn.GetComponentInChildren<UILabelColorSetter>().OutLineColor = COLOR_CODE_LIST.COLOR.ORANGE;
		}
	}

	//	どの選択したかのフラグセット
	public void SetTab(TAB_LIST tab)
	{
		//	プレゼント取得
		this.TagButtonActiveChange(this._presentList_Label, this._btPresentList, ((tab == TAB_LIST.PRESENT) ? false : true));

		//	MVP栄光
		this.TagButtonActiveChange(this._mvpMedalList_Label, this._btMvpMedalList, ((tab == TAB_LIST.MVP) ? false : true));
	}
}
