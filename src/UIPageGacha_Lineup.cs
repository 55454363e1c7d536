/*
 * Displays one gacha's item lineup as a paged list of cards, with a row of pager dots and
 * left/right arrows. UIInit reads the gacha and ticket data from SAStackManager and starts loading
 * the card and pager prefabs. The first isPopPageOnStartPage call runs LoadData, which requests
 * the lineup from the web API. APISuccessCallback validates the reply, stores it back on the stack
 * and builds one card and one dot per item. After that, _nawPage is the shared current page: the
 * arrows and DragScroll change it, and SetScrollCenter centers that card and lights its dot. Every
 * error dialog closes through IsError, which goes back a page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using WeldaNex;
using static DRWwwBase;
using static COLOR_CODE_LIST;

/// <summary>
/// ガチャラインナップリストページ
/// </summary>
public class UIPageGacha_Lineup : UIPageAppBase {

	public const string PAGE_ID = "21";											//ページID

	#region このシーン固有

	/// <summary>
	/// オンページャースプライト
	/// </summary>
	public const string ON_PAGER_SPRITE_NAME = "Common_UI_deco_common_point_01";

	/// <summary>
	/// オフページャースプライト
	/// </summary>
	public const string OFF_PAGER_SPRITE_NAME = "Common_UI_deco_common_point_02";

	/// <summary>
	/// ページャーオブジェクト
	/// </summary>
	public const string PAGER_OBJ_RES_ID = "RES_ID_UIOBJ_PAGERCELL";

	/// <summary>
	/// リストオブジェクト
	/// </summary>
	public const string LIST_OBJ_RES_ID = "RES_ID_UIOBJGACHA_PICKUP";

	/// <summary>
	/// ラインナップリストページのMAX件数
	/// </summary>
	public const int LIST_PAGER_MAX = 15;

	/// <summary>
	/// リストオブジェクトの縦幅
	/// </summary>
	public const float LIST_OBJ_HEIGHT = 800;

	/// <summary>
	/// リストオブジェクトの横幅
	/// </summary>
	public const float LIST_OBJ_WIDTH = 600;

	#endregion

	#region UI field

	/// <summary>
	/// Shown while data is pending and hidden by LoadEnd. APISuccessCallback checks it for null so
	/// that it stops when the page object has been destroyed during a request.
	/// </summary>
	[UnityEngine.SerializeField]
	private GameObject _loadLabel;
	[UnityEngine.SerializeField]
	private UIScrollView	_scrollView;
	[UnityEngine.SerializeField]
	private UIPanel _scrollPanel;
	[UnityEngine.SerializeField]
	private UIGrid _grid;
	[UnityEngine.SerializeField]
	private UIGrid _pagerGridRoot;
	[UnityEngine.SerializeField]
	private UIButton _btLeftArrow;
	[UnityEngine.SerializeField]
	private UIButton _btRightArrow;

	#endregion

	#region privateメンバ

	/// <summary>
	/// Set in UIInit from the stack. LoadData needs its GACHA_NAME and GACHA_CODE.
	/// </summary>
	private API_gacha_getList.gachaData _gachaData = new API_gacha_getList.gachaData ();
	/// <summary>
	/// Cached by CheckErrorGachaItemLineup and read again in SetGachaLineupResult.
	/// </summary>
	API_gacha_itemLineup.result _gacha_ItemLineupAPIResult;
	/// <summary>
	/// One entry per successfully built card, in API order. Its Count sets the last page index used
	/// for clamping.
	/// </summary>
	private List<UIObjGacha_PickUp> _cellObject = new List<UIObjGacha_PickUp> ();
	/// <summary>
	/// Holds at most LIST_PAGER_MAX sprites, so SetScrollCenter guards each index against this
	/// Count.
	/// </summary>
	private List<UISprite> _pagerSprite = new List<UISprite>();
	/// <summary>
	/// Cleared on first use, so the lineup request is sent only once per page instance.
	/// </summary>
	private bool _apiLoadFlag = true;
	private bool _gachaBuyFlag = false;
	/// <summary>
	/// Static, so SetScrollViewOffsetID can set it before the page exists. It is consumed and reset
	/// to 0 by the next lineup build.
	/// </summary>
	private static int _offsetID = 0;//ラインナップリスト画面起動時のオフセット番号
	/// <summary>
	/// Set by SetScrollCenter while the panel slides to the chosen card, so DragScroll does not
	/// step pages again mid-animation.
	/// </summary>
	private bool _lockMoveFlag = false;
	/// <summary>
	/// Index of the centered card.
	/// </summary>
	private int _nawPage = 0;

	#endregion
	#region SAUISystemPageContentController オーバーライドメソッド
	
	protected override void UIInit() {
		StartCoroutine( LoadEndWait() );
		this._gachaData = SAStackManager.get <API_gacha_getList.gachaData>();
		API_gacha_getList.ticketData _ticketData = SAStackManager.get <API_gacha_getList.ticketData>();

		//エラーチェック用
		string isError = "NotCheckError";

		// CheckErrorGachaData returns either "NotError" or an error code, so the switch below
		// takes the default branch for any missing stack data.
		isError = CheckErrorGachaData ( _gachaData, _ticketData );

		_loadLabel.SetActive( true );
		// Also called at the end of LoadEndWait after the prefabs are ready.
		SetInitComplete ();

		switch( isError ) {
			case "NotError" :
				break;

			// 販売中のガチャなし
			case "NotSold" :
				UIPageCommon_OkDialog.OpenDialog( this.OwnerScreenManager,
												  string.Empty,
												  "販売中のアイテムは有りません",
				    								true,
												  IsError,
				    							  string.Empty );
				return;

			// 通信エラー
			default :
				AppDebug.Log( string.Format("通信エラー : データを取得できませんでした。\nエラーコード({0})",isError) );
				UIPageCommon_OkDialog.OpenDialog( this.OwnerScreenManager,
												"通信エラー",
												"データを取得できませんでした。\nエラーコード(" + isError + ")",
												true,
												IsError,
												string.Empty );
				return;
		}
	}

	/// <summary>
	/// プレハブロード待ちコルーチン
	/// </summary>
	/// <returns>The end wait.</returns>
	private IEnumerator LoadEndWait() {

		//リストアイテムプレハブ
		this.SACB_GetObjectRequest( LIST_OBJ_RES_ID, typeof( GameObject ));
		this.SACB_GetObjectRequest( PAGER_OBJ_RES_ID, typeof( GameObject ));
		// Polls once per frame until both prefab requests have finished. Cards cannot be
		// instantiated before this.
		while( !this.SACB_IsPrefabLoadEnd( ) ){
			yield return 0;
		}

		SetInitComplete ();

		yield return 0;
	}

	public string CheckErrorGachaData( API_gacha_getList.gachaData gachaData, API_gacha_getList.ticketData ticketData ){

		if( gachaData == null ){
			return "21_101";
		
		}
		if( ticketData == null ) {
			return "21_102";
		}
		return "NotError";
	}

	/// <summary>
	/// Returning false tells the base class not to pop this page.
	/// </summary>
	protected override bool isPopPageOnStartPage() {

		// If set, the gacha top data is reloaded and the page backs out.
		if( this._gachaBuyFlag ) {
			UIPageGacha_Top.APILoadData();
			OwnerScreenManager.BackPage();
		}

		if( _apiLoadFlag ){
			_apiLoadFlag = false;
			LoadData ();
		}

		return false;
	}

	/// <summary>
	/// リロードさせ、情報をＡＰＩから取得する時に呼ぶ
	/// LoadEnd内の_grid.Reposition()内処理で、
	/// Header、API_gacha_itemLineup.resultを呼んでしまうため、不具合対策。
	/// ）時間を置いてから処理を呼ぶ
	/// でもできるかもしれないが、それにはAPIのコールバック遅しなくてはならなかったのでここに記述。
	/// </summary>
	public void LoadData(){

		string errorMessage = string.Empty;

		bool _isError = false;
		// A null name is treated as a failed fetch, and the dialog shows code "67_101,".
		if( _gachaData.GACHA_NAME == null ) {
			_isError = true;
			errorMessage += "67_101,";
		}
		// エラー表示
		if( _isError ) {
			UIPageCommon_OkDialog.OpenDialog( this.OwnerScreenManager,
											  "通信エラー",
											  "データを取得できませんでした。\nエラーコード(" + errorMessage + ")",
											  true,
											  IsError,
											  string.Empty );
			return;
		}

		_loadLabel.SetActive( true );
		//商品ラインナップ情報の取得
		System.Collections.Generic.Dictionary<string,string> param = new System.Collections.Generic.Dictionary<string, string>();
		// The API selects the lineup by gacha_code, sent as a string.
		param.Add ("gacha_code", _gachaData.GACHA_CODE.ToString());
		DRWwwManager.Instance.callWebAPI2( DRWwwManager.API.GACHA_ITEMLINEUP, APICallbackFunc, param);
	}

	/// <summary>
	/// APIリプライコールバック
	/// </summary>
	/// <param name="header">Header.</param>
	protected override void APISuccessCallback( Header header ) {

		if(_loadLabel == null) {
			AppDebug.Log("ロード中に遷移 : _loadLabel == null");
			return;
		}
		
		string isAPIError = "NotCheckError";
		isAPIError = CheckErrorGachaItemLineup( header );

		// The result is stored on the stack only when validation passes. Either branch below then
		// hides the loading label.
		if( isAPIError.Equals ( "NotError" ) ){
			SAStackManager.set<API_gacha_itemLineup.result>( this._gacha_ItemLineupAPIResult );
			// ガチャラインナップ取得
			SetGachaLineupResult( header );
		}

		if( !isAPIError.Equals ( "NotError" ) ) {
			UIPageCommon_OkDialog.OpenDialog( this.OwnerScreenManager,
											  "通信エラー",
											  "データを取得できませんでした。\nエラーコード(" + isAPIError + ")",
											  true,
											  IsError,
											  string.Empty );
			LoadEnd ();
			return;
		} else {
			LoadEnd ();
		}
	}

	/// <summary>
	/// ガチャラインナップ情報コールバックエラーチェック
	/// </summary>
	/// <param name="header">Header.</param>
	public string CheckErrorGachaItemLineup( Header header ) {
		// Caches the result in the field for SetGachaLineupResult. Each later check returns at its
		// first failure.
		if( header.getResult<API_gacha_itemLineup.result>() != null ){
			_gacha_ItemLineupAPIResult = header.getResult<API_gacha_itemLineup.result>();
		}else{
			return "21_401";
		}
		//リストアイテム実行数
		int sum = 0;
		//battle_gachaItemLineupエラー
		// NULLの場合
		if( _gacha_ItemLineupAPIResult.gachaItemList == null ){
			return "21_402";
		}
		// アイテムのコードが不正な場合
		foreach( API_gacha_itemLineup.gachaItem item in _gacha_ItemLineupAPIResult.gachaItemList ){
			// Example: with item codes [3, -1], the first passes and the second returns "21_503"
			// before the count check.
			if( item.ITEM_CODE < 0 ){
				return "21_503";
			}
			sum++;
		}
		// カウントが0
		if( sum <= 0 ){
			// An empty list returns "21_404", so the build step always receives at least one item.
			return "21_404";
		}

		return "NotError";
	}
	
	/// <summary>
	/// ガチャラインナップ情報コールバック
	/// </summary>
	/// <param name="header">Header.</param>
	public void SetGachaLineupResult( Header header ){
	
		_gacha_ItemLineupAPIResult = header.getResult<API_gacha_itemLineup.result>();
		
		int cnt = 0;
		//ガチャラインナップ情報
		foreach( API_gacha_itemLineup.gachaItem carg in _gacha_ItemLineupAPIResult.gachaItemList ){
			// アイテム取得
			GameObject work = SACustomBehaviour.CreateWork( this.SACB_GetLoadedPrefab<GameObject>( LIST_OBJ_RES_ID ), this._grid.transform );
			// A dot is created for every item, but only the first LIST_PAGER_MAX are recorded
			// below.
			GameObject pagerwork = SACustomBehaviour.CreateWork( this.SACB_GetLoadedPrefab<GameObject>( PAGER_OBJ_RES_ID ), this._pagerGridRoot.transform );
			// モンスターのゲームオブジェクト取得
			var so = work.GetComponent<UIObjGacha_PickUp>();
			so.SetData( this.OwnerScreenManager , carg );
			
			// 作成成功
			if( so ) {
				this._cellObject.Add( so );
				// 最初にシーンに来たとき
				if( cnt < LIST_PAGER_MAX ){
					// cnt counts built cards, so cards 0–14 get tracked dots. Dots for any later
					// cards stay in the grid without being toggled.
					this._pagerSprite.Add( pagerwork.GetComponent<UISprite>() );
				}

				cnt++;

			} else {
				Destroy( work );
				Destroy( pagerwork );
			}
		}
		// rePosition
		this._grid.Reposition();
		this._pagerGridRoot.Reposition();

		// Reset after the grids reposition so that the scroll bounds match the new content.
		this._scrollView.ResetPosition();

		//offsetIDがセットされている場合
		if( _offsetID > 0){

			//移動
			Vector3 vec = this._scrollView.transform.localPosition;
			// Example: an offset of 2 gives y = 800 × 2 = 1600. The clip offset becomes -1600,
			// which cancels the panel move so the content shifts to that card.
			vec.y = LIST_OBJ_HEIGHT * _offsetID;
			this._scrollPanel.clipOffset = new Vector2( 0,  -vec.y );

			this._scrollView.gameObject.transform.localPosition = vec;

			//offsetIDを空にする
			_offsetID = 0;
		}

		updateButtonDelegate ();

		// Centers the current page (0 on first load), which also sets the arrow states and dots.
		SetScrollCenter( _cellObject , _nawPage );


	}

	/// <summary>
	/// ページ再表示用のオフセット番号を取得
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static void SetScrollViewOffsetID( int id ) {
		// The value is read only in SetGachaLineupResult, so it must be set before the lineup
		// loads.
		_offsetID = id;
	}

	/// <summary>
	/// ローディング後カット時に呼ぶメソッド
	/// </summary>
	private void LoadEnd() {
		_loadLabel.SetActive( false );
	}

	/// <summary>
	/// エラー時に呼ばれる
	/// </summary>
	public void IsError() {
		// Callback for every error dialog on this page.
		OwnerScreenManager.BackPage();
	}

	protected override void UIInitEnd() {
		base.UIInitEnd ();
	}
	
	protected override void UIUpdate() {
		base.UIUpdate ();

		// Runs page-change detection once per frame.
		this.DragScroll();
	}

	// 表示開始時
	protected override void UIShowContentTriggerd() {
		base.UIShowContentTriggerd();
	}

	// タッチ有効トリガ
	protected override bool UITouchEnableTriggerd() {
		return base.UITouchEnableTriggerd();
	}

	// タッチ無効トリガ
	protected override void UITouchDisableTriggerd() {
		base.UITouchDisableTriggerd();
	}

	// 表示隠蔽時
	protected override void UIHideContentTriggerd() {
		base.UIHideContentTriggerd();
	}
	
	public override void UIDeleteTriggerd() {
		base.UIDeleteTriggerd();
	}

	#endregion
	
	#region UIEventTrigger

	protected override void UIButtonClicked( UIButton btn ) {
		switch( btn.name ) {
		
		case "btBack":
			OwnerScreenManager.BackPage();
			break;

		case "btLeftArrow":
			// Clamped at 0. SetScrollCenter then disables the left arrow.
			this._nawPage--;
			if( this._nawPage < 0 ){
				this._nawPage = 0;
			}
			this.SetScrollCenter( this._cellObject , this._nawPage );
			break;

		case "btRightArrow":
			this._nawPage++;
			// Clamped to the last card index, e.g. 4 when there are 5 cards.
			if( this._nawPage >= this._cellObject.Count - 1 ){
				this._nawPage = this._cellObject.Count - 1;
			}
			this.SetScrollCenter( this._cellObject , this._nawPage );
			break;

		}
	}
	/// <summary>
	/// スクロール時の処理
	/// </summary>
	public void DragScroll(){
	
		//スクロールを止める
		if( this._lockMoveFlag ) {
			// While locked, the lock clears once clipOffset.x lies strictly within 200 of the
			// current page on either side. For page 1 that means between 200 and 1000.
			if( (  this._nawPage + 1) * LIST_OBJ_WIDTH  - 200f > this._scrollPanel.clipOffset.x
			   && (  this._nawPage - 1) * LIST_OBJ_WIDTH  + 200f < this._scrollPanel.clipOffset.x ){
				this._lockMoveFlag = false;
			}
		} else {
			// Unlocked, dragging past 200 short of the next card's position (1000 for page 1)
			// advances a page. Dragging below 200 past the previous card's position (200 for page
			// 1) goes back.
			if( this._scrollPanel.clipOffset.x > ( this._nawPage + 1) * LIST_OBJ_WIDTH  - 200f ){
				this._nawPage++;
				this.SetScrollCenter( this._cellObject , this._nawPage );
			} else if( this._scrollPanel.clipOffset.x < ( this._nawPage - 1) * LIST_OBJ_WIDTH  + 200f ){
				this._nawPage--;
				this.SetScrollCenter( this._cellObject , this._nawPage );
			}
		}
	
	}
	
	/// <summary>
	/// 引数で渡されていたページを、中心に持ってくる
	/// </summary>
	public void SetScrollCenter( List<UIObjGacha_PickUp> cellObjects ,int num ){

		//スクロールのストップをかける
		this._lockMoveFlag = true;

		int cnt = 0;
		
		// num is clamped here only on the local parameter. The arrow states follow the clamped
		// value.
		if( num <= 0 ){
			num = 0;
			this._btLeftArrow.isEnabled = false;
		} else  {
			this._btLeftArrow.isEnabled = true;
		}

		// Example: with 3 cards and num 5, num becomes 2 and the right arrow is disabled.
		if( num >= cellObjects.Count - 1 ){
			num =(cellObjects.Count - 1);
			this._btRightArrow.isEnabled = false;
		} else  {
			this._btRightArrow.isEnabled = true;
		}

		foreach( UIObjGacha_PickUp item in cellObjects ){
			GameObject obj = item.gameObject;
			
			// NumCell番目を出す
			if( cnt == num ){
				// Only the chosen card keeps UICenterOnChild enabled, so the panel centers on it.
				// Its dot gets the on sprite and all others get the off sprite.
				obj.GetComponent<UICenterOnChild>().enabled = true;
				if( cnt < this._pagerSprite.Count ) this._pagerSprite[ cnt ].spriteName = ON_PAGER_SPRITE_NAME;
			} else {
				obj.GetComponent<UICenterOnChild>().enabled = false;
				if( cnt < this._pagerSprite.Count ) this._pagerSprite[ cnt ].spriteName = OFF_PAGER_SPRITE_NAME;
			}
			
			cnt ++;
		}

		return;

	}



	#endregion
}
