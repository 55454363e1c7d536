/*
 * Shows the gachas on sale, grouped into tabs by the ticket item code used to draw them. UIInit
 * requests two prefabs and, once they are loaded, calls GACHA_GETLIST2. Its callback checks the
 * list, then rebuilds the tabs and the frames for the chosen tab. A draw starts when APILoadData
 * sets a static flag, which UIUpdate consumes when touch is enabled. LoadData reads the stacked
 * ScreenMoveParam, fetches the user info and passes it to BuyGacha. BuyGacha checks the cost and
 * calls GACHA_EXECUTE, and once the screen manager is idle the result is handed to the movie page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// ガチャトップページ (販売中のガチャを、引くのに使うチケットごとのタブで表示する)
/// </summary>
public class UIPageGacha_Top : UIPageAppBase {

	#region このシーン固有

	/// <summary>
	/// ガチャ枠オブジェクト
	/// </summary>
	public const string FRAME_OBJ_RES_ID = "RES_ID_UIOBJ_GACHAFRAME";

	/// <summary>
	/// タブオブジェクト
	/// </summary>
	public const string TAB_OBJ_RES_ID = "RES_ID_UIOBJGACHA_BTTAB";

	/// <summary>
	/// タブボタンの名前 (後ろにタブの番号が付く)
	/// </summary>
	public const string TAB_BUTTON_NAME = "btTab";

	/// <summary>
	/// ガチャ枠の名前 (後ろにガチャコードが付く)
	/// </summary>
	public const string FRAME_OBJ_NAME = "UIObj_GachaFrame_";

	/// <summary>
	/// ソウルジェムのアイテムコード (所持数はユーザー情報で確認する)
	/// </summary>
	public const int SOUL_GEM_ITEM_CODE = 40500001;

	#endregion

	/// <summary>
	/// 通信の区分
	/// </summary>
	public enum LOAD_DIV {
		/// <summary>
		/// ガチャ一覧の取得
		/// </summary>
		GET_LIST,
		/// <summary>
		/// ガチャを引く
		/// </summary>
		BUY_GACHA,
	}

	/// <summary>
	/// ガチャの画面間の受け渡し (選んだガチャとチケット、引いた結果)
	/// </summary>
	public class ScreenMoveParam {
		/// <summary>
		/// LoadData turns this back to GET_LIST after taking a BUY_GACHA request, so a later
		/// APILoadData without a new setting refreshes the list instead of drawing again.
		/// </summary>
		public LOAD_DIV loadDiv = LOAD_DIV.GET_LIST;
		public API_gacha_getList2.gachaData selectGachaData;
		public API_gacha_getList2.ticketData selectTicketData;
		/// <summary>
		/// Set only after GACHA_EXECUTE passes CheckErrorGachaExecute; openGachaMovie and the
		/// result pages read it from the stacked copy.
		/// </summary>
		public API_gacha_execute.result gachaExecuteResult;
	}

	#region UI field

	[SerializeField]
	private GameObject _loadLabel;
	[SerializeField]
	private UIScrollView _scrollView;
	[SerializeField]
	private UIGrid _gridFrame;
	[SerializeField]
	private UIGrid _gridTab;

	#endregion

	#region privateメンバ

	/// <summary>
	/// Static so SetScrollViewOffsetID can set it before the page exists; -1 means no target, and
	/// SetTab puts it back to -1 after one use.
	/// </summary>
	private static int _offsetID = -1;						//再表示の時に表示するガチャ (GACHA_CODE)
	/// <summary>
	/// Static, so a request made from frame or lineup objects is kept until UIUpdate runs LoadData
	/// on a frame where touch is enabled.
	/// </summary>
	private static bool _isRequestLoadData = false;			//APILoadData の依頼

	private API_gacha_getList2.result _gacha_GetListAPIResult;
	private API_gacha_execute.result _gacha_ExecuteAPIResult;
	private API_user_getUserInfo.userInfo _userInfo;
	private ScreenMoveParam _screenMoveParam;
	/// <summary>
	/// Destroyed and recreated on every successful list response.
	/// </summary>
	private List<UIObjGacha_btTab> _tabObject = new List<UIObjGacha_btTab>();
	/// <summary>
	/// Destroyed and recreated on every SetTab call, so it holds only the current tab's frames.
	/// </summary>
	private List<UIObj_GachaFrame> _frameObject = new List<UIObj_GachaFrame>();
	/// <summary>
	/// Ticket item code of the shown tab, -1 before the first list; after a reload SetGachaList
	/// keeps this tab if it still exists.
	/// </summary>
	private int _nowTabDiv = -1;
	private bool _displayMovieFlg = false;

	#endregion

	#region SAUISystemPageContentController オーバーライドメソッド

	protected override void UIInit() {
		// The footer stays disabled until the list loads, or until the user declines the shop
		// dialog in BuyGacha.
		setFooterEnable( false );

		// バナーなどから指定されたガチャ
		UIScreenGacha.Sender sender = GetSenderObject<UIScreenGacha.Sender>();
		// A negative TargetGachaCode leaves any value already set through SetScrollViewOffsetID in
		// place.
		if( sender != null && sender.TargetGachaCode >= 0 ) {
			_offsetID = sender.TargetGachaCode;
		}
		// Clears a request left by an earlier page, since the flag is static.
		_isRequestLoadData = false;

		_loadLabel.SetActive( true );
		StartCoroutine( LoadEndWait() );
	}

	/// <summary>
	/// プレハブロード待ちコルーチン
	/// </summary>
	private IEnumerator LoadEndWait() {
		// Both prefabs must be loaded before SetGachaList and SetTab call SACB_GetLoadedPrefab.
		this.SACB_GetObjectRequest( FRAME_OBJ_RES_ID, typeof( GameObject ));
		this.SACB_GetObjectRequest( TAB_OBJ_RES_ID, typeof( GameObject ));
		while( !this.SACB_IsPrefabLoadEnd( ) ){
			yield return 0;
		}

		// SetInitComplete runs right after the request is sent, so the page is marked ready while
		// _loadLabel still shows; the callback hides it.
		AppPageBaseCallWebAPI( DRWwwManager.API.GACHA_GETLIST2, new Dictionary<string, string>() );
		SetInitComplete ();

		yield return 0;
	}

	protected override void UIUpdate() {
		base.UIUpdate ();

		// ガチャ枠・ラインナップから依頼された通信
		if( _isRequestLoadData && IsTouchEnable ) {
			_isRequestLoadData = false;
			LoadData();
		}

		// ガチャ実行後のムービー
		if( _displayMovieFlg && OwnerScreenManager.IsStateIdle ) {
			_displayMovieFlg = false;
			openGachaMovie();
		}
	}

	#endregion

	#region UIEventTrigger

	protected override void UIButtonClicked( UIButton btn ) {
		// Looked up before branching because btExecute, btLineup and btGachaInfo sit inside a
		// frame; it is null for other buttons.
		UIObj_GachaFrame frame = btn.GetComponentInParent<UIObj_GachaFrame>();

		// Tab buttons are named btTab1, btTab2 and so on, so they are matched by prefix; tabDiv
		// holds the ticket item code.
		if( btn.name.StartsWith( TAB_BUTTON_NAME ) ) {
			UIObjGacha_btTab tab = btn.GetComponent<UIObjGacha_btTab>();
			if( tab != null ) {
				SetTab( tab.tabDiv );
			}
			return;
		}

		switch( btn.name ) {
		case "btBack":
			SAUISystemManager.setScreenChange( "RES_ID_UIScreenMypage" );
			break;

		// ガチャ枠のボタン
		case "btExecute":
			if( frame != null ) {
				frame.btExecuteClicked();
			}
			break;

		case "btLineup":
			OpenLineup( frame );
			break;

		case "btGachaInfo":
			if( frame != null ) {
				frame.btGachaInfoClicked();
			}
			break;
		}
	}

	#endregion

	#region publicメソッド

	/// <summary>
	/// 再表示の時に表示するガチャ (GACHA_CODE) を設定
	/// </summary>
	public static void SetScrollViewOffsetID( int id ) {
		_offsetID = id;
	}

	/// <summary>
	/// 通信を依頼する (SAStackManager の ScreenMoveParam.loadDiv に従う)。ページがタッチを受けられる時に行う
	/// </summary>
	public static void APILoadData() {
		_isRequestLoadData = true;
	}

	/// <summary>
	/// ガチャ動画を表示する
	/// </summary>
	public void displayGachaMovie() {
		_displayMovieFlg = true;
	}

	/// <summary>
	/// ガチャを引けるだけ持っているか (ソウルジェムはユーザー情報の所持数、チケットはチケットの所持数)
	/// </summary>
	public static bool CheckGachaCost( API_gacha_getList2.gachaData gachaData, API_gacha_getList2.ticketData ticketData, API_user_getUserInfo.userInfo userInfo ) {
		int hasCount = 0;
		// Example: a gacha with TICKET_ITEM_CODE 40500001 and TICKET_NUM 5 compares 5 with
		// userInfo.GEM; other gachas use the ticket AMOUNT, and with neither source hasCount stays
		// 0.
		if( gachaData.TICKET_ITEM_CODE == SOUL_GEM_ITEM_CODE ) {
			hasCount = ( userInfo != null ) ? userInfo.GEM : 0;
		} else if( ticketData != null ) {
			hasCount = ticketData.AMOUNT;
		}
		// A TICKET_NUM of 0 passes even when nothing is held.
		return gachaData.TICKET_NUM <= hasCount;
	}

	#endregion

	#region 通信

	/// <summary>
	/// 依頼された通信を行う
	/// </summary>
	public void LoadData() {
		ScreenMoveParam param = SAStackManager.get<ScreenMoveParam>();

		// BUY_GACHA without a selected gacha falls through to a list refresh.
		if( param != null && param.loadDiv == LOAD_DIV.BUY_GACHA && param.selectGachaData != null ) {
			param.loadDiv = LOAD_DIV.GET_LIST;
			// The ticket is looked up again in the current list; it is null if the list was never
			// loaded or has no matching ticket.
			param.selectTicketData = FindTicketData( param.selectGachaData );
			param.gachaExecuteResult = null;
			_screenMoveParam = param;

			// 所持数は最新のユーザー情報で確認する
			_loadLabel.SetActive( true );
			// The response goes to the USER_GET_INFO case, which stores it and calls BuyGacha.
			AppPageBaseCallWebAPI( DRWwwManager.API.USER_GET_INFO, new Dictionary<string, string>() );
		} else {
			_loadLabel.SetActive( true );
			AppPageBaseCallWebAPI( DRWwwManager.API.GACHA_GETLIST2, new Dictionary<string, string>() );
		}
	}

	/// <summary>
	/// API通信後に呼ばれる.
	/// </summary>
	protected override void AppPageBaseAPICallback( APICallHandler handle, DRWwwBase.Header header ) {
		// A destroyed Unity object compares equal to null, so this catches the page having been
		// left during the request, before any UI is touched.
		if( _loadLabel == null ) {
			AppDebug.Log( "ロード中に遷移 : _loadLabel == null" );
			return;
		}
		_loadLabel.SetActive( false );

		// GACHA_EXECUTE failures open their own dialog inside CheckErrorGachaExecute, so errorStr
		// stays "NotError" on that path.
		string errorStr = "NotError";
		switch( handle.APICode ) {
		case DRWwwManager.API.GACHA_GETLIST2:
			errorStr = CheckErrorGachaGetList( header );
			if( errorStr.Equals( "NotError" ) ) {
				SAStackManager.set<API_gacha_getList2.result>( _gacha_GetListAPIResult );
				SetGachaList();
				setFooterEnable( true );
			}
			break;

		case DRWwwManager.API.USER_GET_INFO:
			API_user_getUserInfo.result userResult = header.getResult<API_user_getUserInfo.result>();
			if( userResult == null || userResult.userInfo == null ) {
				errorStr = "20_401";
				break;
			}
			_userInfo = userResult.userInfo;
			BuyGacha();
			break;

		case DRWwwManager.API.GACHA_EXECUTE:
			if( !CheckErrorGachaExecute( header ) ) {
				//一枚目にレア度の一番高いアイテム情報を持ってくる
				int selectHighRarity = 0;
				int rareRankMax = 0;
				for( int i = 0; i < _gacha_ExecuteAPIResult.gachaResult.ITEM.Count; i++ ) {
					if( rareRankMax < _gacha_ExecuteAPIResult.gachaResult.ITEM[i].RARE_RANK ) {
						rareRankMax = _gacha_ExecuteAPIResult.gachaResult.ITEM[i].RARE_RANK;
						selectHighRarity = i;
					}
				}
				// Index 0 means the best item is already first, or no item has a rank above 0, so
				// nothing is swapped.
				if( selectHighRarity > 0 ) {
					API_gacha_execute.gachaResultInfo temp = _gacha_ExecuteAPIResult.gachaResult.ITEM[0];
					_gacha_ExecuteAPIResult.gachaResult.ITEM[0] = _gacha_ExecuteAPIResult.gachaResult.ITEM[selectHighRarity];
					_gacha_ExecuteAPIResult.gachaResult.ITEM[selectHighRarity] = temp;
				}

				// Written back to the stack so openGachaMovie can read the result on a later
				// frame.
				_screenMoveParam.gachaExecuteResult = _gacha_ExecuteAPIResult;
				SAStackManager.set<ScreenMoveParam>( _screenMoveParam );
				SAStackManager.set<API_gacha_execute.result>( _gacha_ExecuteAPIResult );
				// Only sets the flag; UIUpdate opens the movie when the screen manager is idle.
				displayGachaMovie();
				ChatManager.checkAndSendGachaResultMessage( _gacha_ExecuteAPIResult.gachaResult.ITEM );
			}
			break;
		}

		// Both dialogs close through IsError, which returns to My Page and resets ScreenMoveParam.
		switch( errorStr ) {
		case "NotError":
			break;

		// 販売中のガチャなし
		case "NotSold":
			UIPageCommon_OkDialog.OpenDialog( OwnerScreenManager, string.Empty, "販売中のアイテムは有りません", true, IsError, string.Empty );
			break;

		// 通信エラー
		default:
			AppDebug.Log( string.Format( "通信エラー : データを取得できませんでした。\nエラーコード({0})", errorStr ) );
			UIPageCommon_OkDialog.OpenDialog( OwnerScreenManager, "通信エラー", "データを取得できませんでした。\nエラーコード(" + errorStr + ")", true, IsError, string.Empty );
			break;
		}
	}

	/// <summary>
	/// 所持数を確認してガチャを引く (足りなければショップへの案内)
	/// </summary>
	private void BuyGacha() {
		API_gacha_getList2.gachaData gachaData = _screenMoveParam.selectGachaData;
		API_gacha_getList2.ticketData ticketData = _screenMoveParam.selectTicketData;

		if( !CheckGachaCost( gachaData, ticketData, _userInfo ) ) {
			// Captured before the dialog opens, for use in its callback.
			bool isSoulGem = ( gachaData.TICKET_ITEM_CODE == SOUL_GEM_ITEM_CODE );
			// Falls back to a generic word when the gacha's ticket is not in the list.
			string itemName = ( ticketData != null ) ? ticketData.ITEM_NAME : "チケット";
			AppDebug.Log( "所持数不足 : GACHA_CODE=" + gachaData.GACHA_CODE + ", TICKET_NUM=" + gachaData.TICKET_NUM );
			UIPageCommon_YesNoDialog.OpenDialog( OwnerScreenManager, "引けません", itemName + "が足りません\n購入しますか？", string.Empty, ( bool dialogResult ) => {
				if( dialogResult ) {
					// ソウルジェムは課金アイテム、チケットはソウルジェムで買う
					SAUISystemManager.setScreenChange( UIScreenShop.RES_ID, new UIScreenShop.Sender( isSoulGem ? UIPageGemShop.TAB_LIST.CASH_ITEM : UIPageGemShop.TAB_LIST.SOUL_GEM ) );
				} else {
					// The footer is re-enabled only on "no", because "yes" leaves this screen.
					setFooterEnable( true );
				}
			}, string.Empty, string.Empty );
			return;
		}

		// The gacha code, item code, count and hash all come from the list entry chosen earlier.
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add( "gacha_code", gachaData.GACHA_CODE.ToString() );
		parameters.Add( "use_item_code", gachaData.TICKET_ITEM_CODE.ToString() );
		parameters.Add( "use_item_count", gachaData.TICKET_NUM.ToString() );
		parameters.Add( "gacha_hash", gachaData.GACHA_HASH );
		_loadLabel.SetActive( true );
		AppPageBaseCallWebAPI( DRWwwManager.API.GACHA_EXECUTE, parameters );
	}

	/// <summary>
	/// 通信 : エラーチェック GACHA_GETLIST2
	/// </summary>
	public string CheckErrorGachaGetList( DRWwwBase.Header header ) {
		// Kept in the field even when a check fails; the checks run in order: result, gachaList,
		// ticketItemList, each entry, then an empty list.
		_gacha_GetListAPIResult = header.getResult<API_gacha_getList2.result>();
		if( _gacha_GetListAPIResult == null ) {
			return "20_101";
		}
		if( _gacha_GetListAPIResult.gachaList == null ) {
			return "20_102";
		}
		if( _gacha_GetListAPIResult.ticketItemList == null ) {
			return "20_103";
		}
		foreach( API_gacha_getList2.gachaData gachaData in _gacha_GetListAPIResult.gachaList ) {
			if( gachaData.GACHA_CODE < 0 ) {
				return "20_201";
			}
			if( gachaData.GACHA_NAME == null ) {
				return "20_202";
			}
		}
		if( _gacha_GetListAPIResult.gachaList.Count <= 0 ) {
			return "NotSold";
		}
		return "NotError";
	}

	/// <summary>
	/// 通信 : エラーチェック GACHA_EXECUTE (エラーならダイアログを出して true)
	/// </summary>
	public bool CheckErrorGachaExecute( DRWwwBase.Header header ) {
		_gacha_ExecuteAPIResult = header.getResult<API_gacha_execute.result>();
		// Null or error 1002 shows the congestion dialog and goes to My Page; error 1001, no
		// result or no items reopens the gacha top through IsErrorTimeOut.
		if( _gacha_ExecuteAPIResult == null || _gacha_ExecuteAPIResult.errorCode == 1002 ) {
			UIPageCommon_OkDialog.OpenDialog( OwnerScreenManager, "通信エラー", "ただいま回線が大変混雑しています。\nご迷惑をおかけして申し訳ありませんが\n今しばらくお時間を置いてから\n再度アクセスして下さい", true, IsError, string.Empty );
			return true;
		}
		if( _gacha_ExecuteAPIResult.errorCode == 1001 || _gacha_ExecuteAPIResult.gachaResult == null || _gacha_ExecuteAPIResult.gachaResult.ITEM.Count <= 0 ) {
			UIPageCommon_OkDialog.OpenDialog( OwnerScreenManager, "通信エラー", "通信エラーが発生しました。\n再度アクセスしてください。", true, IsErrorTimeOut, string.Empty );
			return true;
		}
		return false;
	}

	/// <summary>
	/// 通信エラーのダイヤログ
	/// </summary>
	public void IsErrorTimeOut() {
		// Reopens the gacha screen at this page, so UIInit runs again and the list is reloaded.
		SAUISystemManager.setScreenChange( "RES_ID_UIScreenGacha", "RES_ID_UIPageGacha_Top" );
	}

	/// <summary>
	/// 通信エラーのダイヤログ
	/// </summary>
	public void IsError() {
		SAUISystemManager.setScreenChange( "RES_ID_UIScreenMypage" );
		// Replaces the stacked param with a default one, so the old selection and result do not
		// carry over.
		SAStackManager.set<ScreenMoveParam>( new ScreenMoveParam() );
	}

	#endregion

	#region 表示

	/// <summary>
	/// ガチャ一覧からタブを作り、表示するタブを選ぶ
	/// </summary>
	private void SetGachaList() {
		foreach( UIObjGacha_btTab tab in _tabObject ) {
			// Detached first because Destroy takes effect only at the end of the frame, and
			// Reposition would otherwise still place the old children.
			tab.gameObject.transform.parent = null;
			Destroy( tab.gameObject );
		}
		_tabObject.Clear();

		int firstTabDiv = -1;
		int offsetTabDiv = -1;
		GameObject tabPrefab = this.SACB_GetLoadedPrefab<GameObject>( TAB_OBJ_RES_ID );
		foreach( API_gacha_getList2.ticketData ticketData in _gacha_GetListAPIResult.ticketItemList ) {
			int ticketCode = ticketData.ITEM_CODE;
			// A tab is made only for a ticket that at least one gacha uses, in ticketItemList
			// order.
			if( !_gacha_GetListAPIResult.gachaList.Exists( info => info.TICKET_ITEM_CODE == ticketCode ) ) {
				continue;
			}
			GameObject work = SACustomBehaviour.CreateWork( tabPrefab, this._gridTab.transform );
			// Numbered from 1 in creation order, which matches the prefix test in UIButtonClicked.
			work.name = TAB_BUTTON_NAME + ( _tabObject.Count + 1 );
			UIObjGacha_btTab tab = work.GetComponent<UIObjGacha_btTab>();
			tab.tabDiv = ticketCode;
			tab.title = ticketData.ITEM_NAME;
			_tabObject.Add( tab );

			if( firstTabDiv < 0 ) {
				firstTabDiv = ticketCode;
			}
			if( _gacha_GetListAPIResult.gachaList.Exists( info => info.TICKET_ITEM_CODE == ticketCode && info.GACHA_CODE == _offsetID ) ) {
				offsetTabDiv = ticketCode;
			}
		}
		this._gridTab.Reposition();

		// Priority: the tab holding the _offsetID gacha, then the previously shown tab if it still
		// exists, then the first tab; with no tabs this is -1.
		int tabDiv = ( offsetTabDiv >= 0 ) ? offsetTabDiv : ( _tabObject.Exists( tab => tab.tabDiv == _nowTabDiv ) ? _nowTabDiv : firstTabDiv );
		SetTab( tabDiv );
	}

	/// <summary>
	/// タブのガチャを表示する
	/// </summary>
	public void SetTab( int tabDiv ) {
		_nowTabDiv = tabDiv;
		foreach( UIObjGacha_btTab tab in _tabObject ) {
			// Only the tab whose code matches gets true.
			tab.setState( tab.tabDiv == tabDiv );
		}

		foreach( UIObj_GachaFrame frame in _frameObject ) {
			frame.gameObject.transform.parent = null;
			Destroy( frame.gameObject );
		}
		_frameObject.Clear();

		int offsetIndex = -1;
		GameObject framePrefab = this.SACB_GetLoadedPrefab<GameObject>( FRAME_OBJ_RES_ID );
		foreach( API_gacha_getList2.gachaData gachaData in _gacha_GetListAPIResult.gachaList ) {
			if( gachaData.TICKET_ITEM_CODE != tabDiv ) {
				continue;
			}
			GameObject work = SACustomBehaviour.CreateWork( framePrefab, this._gridFrame.transform );
			work.name = FRAME_OBJ_NAME + gachaData.GACHA_CODE;
			UIObj_GachaFrame frame = work.GetComponent<UIObj_GachaFrame>();
			// The last argument is the frame's position within this tab, not in the whole list.
			frame.SetData( OwnerScreenManager, gachaData, FindTicketData( gachaData ), _frameObject.Count );
			if( gachaData.GACHA_CODE == _offsetID ) {
				offsetIndex = _frameObject.Count;
			}
			_frameObject.Add( frame );
		}
		this._gridFrame.Reposition();
		this._scrollView.ResetPosition();

		//offsetIDがセットされている場合はそのガチャまで移動
		if( offsetIndex > 0 ) {
			this._scrollView.SetDragAmount( 0f, (float)offsetIndex / ( _frameObject.Count - 1 ), false );
		}
		// Cleared even when the target gacha was not in this tab.
		_offsetID = -1;

		updateButtonDelegate();
	}

	/// <summary>
	/// ガチャのラインナップを表示する
	/// </summary>
	private void OpenLineup( UIObj_GachaFrame frame ) {
		if( frame == null ) {
			return;
		}
		API_gacha_getList2.gachaData gachaData = frame.GetGachaData();
		API_gacha_getList2.ticketData ticketData = frame.GetGachaTicket();

		// The lineup page takes API_gacha_getList types, so the needed fields are copied from the
		// getList2 data.
		API_gacha_getList.gachaData lineupGacha = new API_gacha_getList.gachaData();
		lineupGacha.GACHA_CODE = gachaData.GACHA_CODE;
		lineupGacha.GACHA_NAME = gachaData.GACHA_NAME;
		lineupGacha.FILE_PATH = gachaData.FILE_PATH;
		lineupGacha.DETAIL = gachaData.DETAIL;
		lineupGacha.TICKET_NUM = gachaData.TICKET_NUM;

		API_gacha_getList.ticketData lineupTicket = new API_gacha_getList.ticketData();
		lineupTicket.UNIT_NAME = ticketData.UNIT_NAME;
		lineupTicket.FILE_PATH = ticketData.FILE_PATH;
		lineupTicket.AMOUNT = ticketData.AMOUNT;

		SAStackManager.set<API_gacha_getList.gachaData>( lineupGacha );
		SAStackManager.set<API_gacha_getList.ticketData>( lineupTicket );
		// The lineup opens scrolled to its start.
		UIPageGacha_Lineup.SetScrollViewOffsetID( 0 );
		OwnerScreenManager.PageOpen( "RES_ID_UIPageGacha_Lineup" );
	}

	/// <summary>
	/// ガチャ実行演出ページを表示
	/// </summary>
	private void openGachaMovie() {
		ScreenMoveParam param = SAStackManager.get<ScreenMoveParam>();
		API_gacha_execute.gachaResultInfo drawCharaInfo = UIPageGacha_ResultSingle.SelectDrawCharaData( param.gachaExecuteResult );
		// Two or more items choose the multi result page; one item chooses the single result page.
		bool isMulti = param.gachaExecuteResult.gachaResult.ITEM.Count >= 2;

		Dictionary<string, string> lwfParam = new Dictionary<string, string>();
		lwfParam["GACHA_ITEM_FILE_PATH"] = drawCharaInfo.FILE_PATH;
		lwfParam["SENARIO_CHARA_ITEM_CODE"] = drawCharaInfo.ITEM_GROUP_CODE.ToString();
		lwfParam["RARE_RANK"] = drawCharaInfo.RARE_RANK.ToString();
		lwfParam["PAGE_DIV"] = param.selectGachaData.PAGE_DIV.ToString();
		lwfParam["RARE_RANK_MIN"] = param.selectGachaData.RARE_RANK_MIN.ToString();
		lwfParam["IS_MULTI"] = isMulti ? "1" : "0";
		//ガチャの結果を表示したいので、アニメーションから戻ってくる先を切り替える。
		lwfParam["CALLBACK_SCREEN_ID"] = "RES_ID_UIScreenGacha";
		lwfParam["CALLBACK_PAGE_ID"] = isMulti ? "RES_ID_UIPageGacha_ResultMulti" : "RES_ID_UIPageGacha_ResultSingle";
		// Stored under the key "lwfParam" before the movie page is opened.
		SAStackManager.set( "lwfParam", lwfParam );

		OwnerScreenManager.PageOpen( "RES_ID_UIPageGacha_Movie", true );
	}

	/// <summary>
	/// ガチャに使うチケット
	/// </summary>
	private API_gacha_getList2.ticketData FindTicketData( API_gacha_getList2.gachaData gachaData ) {
		if( _gacha_GetListAPIResult == null ) {
			return null;
		}
		// List.Find returns null when no ticket has the gacha's TICKET_ITEM_CODE.
		return _gacha_GetListAPIResult.ticketItemList.Find( info => info.ITEM_CODE == gachaData.TICKET_ITEM_CODE );
	}

	private void setFooterEnable( bool isEnable ) {
		// When the footer instance does not exist, nothing is enabled and an error is logged.
		if( UIOverPageFooterGNavi.Instance != null ) {
			UIOverPageFooterGNavi.Instance.SetButtonEnable( isEnable );
		} else {
			AppDebug.LogError( "UIOverPageFooterGNavi=NULL" );
		}
	}

	#endregion
}
