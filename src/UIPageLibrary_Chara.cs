/*
 * Shows a character library grid filtered by one of four attributes. UIInit disables the footer
 * navigation and loads the thumbnail prefab. The first pop-page check requests the library list,
 * and the success callback caches the result and builds the grid. Thumbnails for an attribute are
 * created the first time that attribute is chosen and kept in _cellObjectsAll. _cellObjects holds
 * only the current attribute's cells, and the sort menu, the owned count and the per-update
 * culling all work on it. The chosen sort goes onto the stack in UIShowContentTriggerd and is
 * reapplied on each rebuild, and a thumbnail tap passes its data to the detail page through the
 * stack.
 */
using System.Collections;
using System.Collections.Generic;
using WeldaNex;
using UnityEngine;

/// <summary>
/// 図鑑トップページ
/// </summary>
public class UIPageLibrary_Chara : UIPageAppBase
{
	//スクロール上端
	public const float GRID_OVER_TOP_MAX = 220;
	//スクロール下端
	public const float GRID_OVER_UNDER_MAX = 220;
//	//グリッド上端
	public const float GRID_TOP = 390;
//	//スクロールビュー上端のギャップ
	public const float SCROLL_GAP = 85f;
//	//値の取得用
	public const int DIV_CODE_MAX = 100;
//	//崩壊時の文字の数
	public const int NAME_CUT_NUM = 7;
//	//デフォルト
	public const string DEFAULT_ITEM_CATEGORY_DIV = "1";
	//他の画面で使用しているプレハブ
	public const string LIST_OBJ_RES_ID = "RES_ID_UIOBJ_CHARACTERTHUMBNAIL";
//// ===========================================

	//UIオブジェクトへの参照
	//ラベル色
	[SerializeField]
	private Color _labelColor_On;
	//ラベル色
	[SerializeField]
	private Color _labelColor_Off;

	//グリッドウィジェット
	[SerializeField]
	private UIGrid _gridRoot;

	//スクロウルビューウィジェット
	[SerializeField]
	private UIScrollView _scrollRoot;

	//ウィジェット
	[SerializeField]
	private UIWidget _widget;

	//所持キャラ並び替え
	[SerializeField]
	private UIObjCommon_SortMenu _sortMenu;

	//火ボタン
	[SerializeField]
	private UIButton _btFire;

	//水ボタン
	[SerializeField]
	private UIButton _btWater;

	//土ボタン
	[SerializeField]
	private UIButton _btSoil;

	//風ボタン
	[SerializeField]
	private UIButton _btWind;

	//ローディング
	[SerializeField]
	private GameObject _loadObj;
	
//	//フラグ
	////情報が正常に表示された場合に有効にするフラグ
	private bool _lbraryCharaDataInit;
	////ソートがされているかのフラグ
	private bool _sortSetFlag = false;
	
//	//リスト
	//透明度を変更する対象になるオブジェクトのリスト
	private List<GameObject> _cellObjects = new List<GameObject>();
	//惑石の一覧
	private List<UIObj_CharacterThumbnail>	_cellObjectsAll		= new List<UIObj_CharacterThumbnail>();
//	//レスポンス
	//キャラ一覧情報取得リクエスト結果
	private API_library_getList.result _libraryAPIResult = new API_library_getList.result();
//	//受け渡し情報
	//詳細画面へ渡す情報
	private ScreenMoveParam _screenMoveParam = new ScreenMoveParam();
//	//ローカルフラグ
	//キャラ属性を絞り込む識別子
	private ATTRIBUTE_DIV _nawAttributeDiv = ATTRIBUTE_DIV.FIRE;
	////API呼び出しが必要かのフラグ
	private bool _apiLoadFlag = true;
// ===========================================

	/// <summary>
	/// 画面生成処理
	/// </summary>
	protected override void UIInit()
	{
			////Gナビ表示を無効にする
			if(UIOverPageFooterGNavi.Instance != null) {
				// Footer navigation stays disabled while the data loads; LbraryCharaDataInit
				// enables it again once the grid is built.
				UIOverPageFooterGNavi.Instance.SetButtonEnable( false );
			} else {
				AppDebug.LogError( "UIOverPageFooterGNavi=NULL" );
			}
//			//ローディングオブジェクトを表示
			_loadObj.SetActive(true);

		//リソース読み込み
		SACB_GetObjectRequest(LIST_OBJ_RES_ID, typeof(GameObject));
		// Initialization completes only after the thumbnail prefab has loaded, because SetSellObj
		// instantiates it through SACB_GetLoadedPrefab.
		StartCoroutine(LoadEndWait());
	}

	/// <summary>
    /// UIのロード処理が終わったら初期化完了
	/// </summary>
	private IEnumerator LoadEndWait() {
		while( SACB_IsPrefabLoadEnd() == false ) { yield return 0; }
		AppDebug.Log("通信完了");
		SetInitComplete();
		yield return 0;
	}

	/// <summary>
    /// ポップページ受け入れ処理
	/// </summary>
	protected override bool isPopPageOnStartPage() {

		// The flag is cleared before the request, so the library list is fetched at most once per
		// page instance however often this check is called.
		if (_apiLoadFlag) {
			_apiLoadFlag = false;
			LoadData();
		}
		return false;
	}

	/// <summary>
	/// 通信開始
	/// </summary>
	public void LoadData(Dictionary<string, string> param = null)
	{
		// Any dictionary passed in is discarded, so the request always sends item_category_div set
		// to DEFAULT_ITEM_CATEGORY_DIV.
		param = new Dictionary<string, string>();
		param.Add("item_category_div", DEFAULT_ITEM_CATEGORY_DIV);
		DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.LIBRARY_GETLIST, APICallbackFunc, param);
	}

	/// <summary>
	/// 通信成功時処理
	/// </summary>
	protected override void APISuccessCallback(DRWwwBase.Header header)
	{
		if (header.getResult<API_library_getList.result>() != null)
		{
			// The result is kept in a field because attribute switches rebuild from it without
			// another request.
			_libraryAPIResult = header.getResult<API_library_getList.result>();
			//スタック
			SAStackManager.set<API_library_getList.result>(_libraryAPIResult);
			LbraryCharaDataInit(_libraryAPIResult);
		}
		else
		{
			AppDebug.LogError("エラー : API_library_getList.result=NULL");
		}
	}

	/// <summary>
	/// エラー時はマイページへ戻る
	/// </summary>
	public void IsError()
	{
		SAUISystemManager.setScreenChange("RES_ID_UIScreenMypage");
	}

	/// <summary>
	/// グリッドの並び替え
	/// </summary>
	public void SetSellObj (API_library_getList.result libraryAPIResult)
	{
		//属性で振り分ける
		//表示リストの初期化
		_cellObjects = new List<GameObject>();
		//持っているキャラの数
		int hasItemNum = 0;
		//番号
		int i = 0;
		//現在のキャラ属性のオブジェクトリストが無ければ再生成
		//オブジェクトのリスト再生成フラグ
		//現在のキャラ属性のオブジェクトリストが生成されているか
		bool createFlag = false;
		// Each attribute's flag starts true and is cleared on its first build, so thumbnails for
		// an attribute are created at most once; later switches only change which existing cells
		// are visible.
		switch(_nawAttributeDiv)
		{
		case ATTRIBUTE_DIV.FIRE:
			if (_fireCellObjinitFlag == true)
			{
				_fireCellObjinitFlag = false;
				createFlag = true;
			}
			break;
		case ATTRIBUTE_DIV.WATER:
			if (_waterCellObjinitFlag == true)
			{
				_waterCellObjinitFlag = false;
				createFlag = true;
			}
			break;
		case ATTRIBUTE_DIV.SOIL:
			if (_soilCellObjinitFlag == true)
			{
				_soilCellObjinitFlag = false;
				createFlag = true;
			}
			break;
		case ATTRIBUTE_DIV.WIND:
			if (_windCellObjinitFlag == true)
			{
				_windCellObjinitFlag = false;
				createFlag = true;
			}
			break;
		}
		if (createFlag == true)
		{
			// Only characters whose ATTRIBUTE_CODE equals the current enum value get a thumbnail,
			// and i numbers the thumbnails created in this batch from 0.
			foreach (API_library_getList.libraryCharaInfo cha in libraryAPIResult.charaList)
			{
				//属性が異なっていたら生成をスキップ
				if (cha.ATTRIBUTE_CODE != (int)_nawAttributeDiv)
					continue;

				// The last NAME_CUT_NUM characters of the new object's name are then removed. The
				// result must read UIObj_CharacterThumbnail, because UIButtonClicked routes
				// thumbnail taps by that name. A name shorter than 7 characters would make
				// Substring throw.
				GameObject obj = SACustomBehaviour.CreateWork(
					SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID)
					, _gridRoot.transform
					);
				//プレハブ特有の文字数分は捨てる
				obj.name = obj.name.Substring(0, obj.name.Length - NAME_CUT_NUM);

				UIObj_CharacterThumbnail characterThumbnail
						= obj.GetComponent<UIObj_CharacterThumbnail>();
				if (characterThumbnail)
				{
					characterThumbnail.SetData(OwnerScreenManager, cha, i);
					//図鑑ではランクとレベルは非表示
					characterThumbnail.SetRankAndLevelDraw(false);
					//アイテムを持っていなかったら黒塗り画像にする
					if (cha.HAS_ITEM != 1)
					{
						// A character is drawn dark unless HAS_ITEM is exactly 1; the detail page
						// likewise restores the icon color only for a value of 1.
						characterThumbnail.SetDerkFlag(true);
					}
					_cellObjectsAll.Add(characterThumbnail);
					i++;
				}
				else
				{
					GameObject.Destroy (obj);
					AppDebug.LogError ("UIObj_CharacterThumbnail=NULL");
				}
			}
		}
		//属性に応じて構築
		foreach (UIObj_CharacterThumbnail cha in _cellObjectsAll)
		{
			// Cells of earlier attributes stay in _cellObjectsAll, so this pass hides them and
			// refills _cellObjects and hasItemNum with the current attribute only.
			SetDrawCell(cha, ref hasItemNum);
		}

		_sortMenu.SetLibraryFlag (true);
		//カスタムソートにリストを設定する
		_sortMenu.SetListItem(OwnerScreenManager, _cellObjects, _scrollRoot, _gridRoot);
		//持ち物数表示
		_sortMenu.SetNumLabelText(hasItemNum, _cellObjects.Count);
		//ソートの生成－＞ソート状態を保持
		_sortSetFlag = true;

		//ソート
		if (SAStackManager.get<SortParam>() != null)
		{
			// A sort saved by UIShowContentTriggerd takes priority; with none stored, RARE_ASC is
			// used rather than SortParam's RARE_DESC default.
			SortParam sortParam = SAStackManager.get<SortParam>();
			_sortMenu.ListSort(sortParam.sortDiv);
		}
		else
		{
			_sortMenu.ListSort(UIPageCommon_SortMenuDialog.SORT_DIV_LIST.RARE_ASC);
		}

		// Order matters here. The grid is laid out and the scroll reset first, then ReSetScrollGap
		// overrides those positions, and only after that is the culling widget sized from the
		// final grid.
		_gridRoot.Reposition();
		_scrollRoot.ResetPosition();
		ReSetScrollGap();
		updateButtonDelegate();
		SetScrollViewCell(_cellObjects, true);
		//ローディングオブジェクトを非表示
		_loadObj.SetActive(false);
	}
				
	/// <summary>
	/// 属性で描写するセル
	/// </summary>
	public void SetDrawCell(UIObj_CharacterThumbnail cellObj, ref int hasItemNum)
	{
		//属性が異なっていたら非表示
		if (cellObj.ATTRIBUTE_CODE != (int)_nawAttributeDiv)
		{
			// Cells of another attribute are hidden and left out of _cellObjects, so sorting and
			// culling never reach them.
			cellObj.gameObject.SetActive(false);
			return;
		}
		cellObj.gameObject.SetActive(true);
		//表示リストに追加
		_cellObjects.Add(cellObj.gameObject);
		//持ち物の数をリストに格納
		if (cellObj.GetLibraryInfo().HAS_ITEM > 0)
		{
			hasItemNum++;
		}
	}

	/// <summary>
	/// キャラ属性を7桁のコードから判断
	/// </summary>
	public bool DivCodeEquals(API_library_getList.libraryCharaInfo gd, int divCode)
	{
		// Returns true when ITEM_DIV_CODE lies outside [divCode, divCode + DIV_CODE_MAX). For
		// example, divCode 200 gives true for 199 and 300, and false for 200 through 299.
		if ((gd.ITEM_DIV_CODE < divCode) || (gd.ITEM_DIV_CODE >= divCode + DIV_CODE_MAX))	
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 属性ボタンを押して色を変える
	/// </summary>
	public void SetButtonColor(ATTRIBUTE_DIV attributeDiv)
	{
		//ボタンの色を元に戻す
		_btFire.defaultColor = _labelColor_Off;
		_btWater.defaultColor = _labelColor_Off;
		_btSoil.defaultColor = _labelColor_Off;
		_btWind.defaultColor = _labelColor_Off;

		//押した属性によって色を変える
		switch (attributeDiv)
		{
		case ATTRIBUTE_DIV.FIRE:
			_btFire.defaultColor = _labelColor_On;
			break;
		case ATTRIBUTE_DIV.WATER:
			_btWater.defaultColor = _labelColor_On;
			break;
		case ATTRIBUTE_DIV.SOIL:
			_btSoil.defaultColor = _labelColor_On;
			break;
		case ATTRIBUTE_DIV.WIND:
			_btWind.defaultColor = _labelColor_On;
			break;
		}
	}

	/// <summary>
	/// ボタンが押された時の処理
	/// </summary>
	protected override void UIButtonClicked(UIButton btn)
	{
		//ボタンの名前
		switch (btn.name)
		{
			//戻る
		case "btBack":
			SAUISystemManager.setScreenChange("RES_ID_UIScreenOther");
			break;
			//以下キャラ属性を変更
		case "btFire":
			// Switching attribute rebuilds from the cached _libraryAPIResult instead of requesting
			// the list again.
			_nawAttributeDiv = ATTRIBUTE_DIV.FIRE;
			SetSellObj (_libraryAPIResult);
			break;
		case "btWater":
			_nawAttributeDiv = ATTRIBUTE_DIV.WATER;
			SetSellObj (_libraryAPIResult);
			break;
		case "btSoil":
			_nawAttributeDiv = ATTRIBUTE_DIV.SOIL;
			SetSellObj (_libraryAPIResult);
			break;
		case "btWind":
			_nawAttributeDiv = ATTRIBUTE_DIV.WIND;
			SetSellObj (_libraryAPIResult);
			break;
			//キャラのボタンを押したらキャラ詳細を表示
		case "UIObj_CharacterThumbnail":
			//ボタンからキャラオブジェクトを逆取得
			UIObj_CharacterThumbnail characterThumbnail = btn.gameObject.GetComponent<UIObj_CharacterThumbnail>();
			// The thumbnail's library data is handed to UIPageLibrary_Detail through the stack;
			// itemCharaInfo is never assigned in this class, so it stays null.
			_screenMoveParam.libraryCharaInfo = characterThumbnail.GetLibraryInfo();
			SAStackManager.set<ScreenMoveParam>(_screenMoveParam);
			OwnerScreenManager.PageOpen("RES_ID_UIPageLibrary_Detail", true);
			break;
		default:
			break;
		}

		// This runs after every click, including back and thumbnail taps, so the highlighted
		// button always follows _nawAttributeDiv.
		SetButtonColor(_nawAttributeDiv);
	}

	/// <summary>
	/// ページ表示時の動作処理
	/// </summary>
	protected override void UIUpdate()
	{
		base.UIUpdate();
		SetScrollViewCell(_cellObjects);
	}

	/// <summary>
	/// ユニットリストのドラッグによるセル調整処理
	/// </summary>
	private void SetScrollViewCell(List<GameObject> cellObjList, bool stertFlag = false)
	{
		//スクロールビューのクリップオフセット情報
		float gridHight = _gridRoot.cellHeight * (cellObjList.Count / _gridRoot.maxPerLine);
		float gridWidth = _gridRoot.cellWidth * _gridRoot.maxPerLine;
		float scrollViewSize =_scrollRoot.GetComponent<UIPanel>().GetViewSize().y;
		float scrollViewClipY = _scrollRoot.GetComponent<UIPanel>().clipOffset.y;

		//セル数が端数なら、表示領域分追加
		if (cellObjList.Count % _gridRoot.maxPerLine > 0)
		{
			// The row count is an integer division plus this extra row for a remainder. For
			// example, 10 cells at 4 per line with cellHeight 100 give 2 × 100 = 200, then 300.
			// maxPerLine must be non-zero.
			gridHight += _gridRoot.cellHeight;
		}

		//スタート時にウィジェットの大きさを一表示領域に設定
		if (stertFlag == true)
		{
			//ウィジェットの位置を一番下の行に移動
			float widgetY = -gridHight / 2 + _gridRoot.transform.localPosition.y + _gridRoot.cellHeight / 2;
			// On the first pass the widget is sized to the whole grid. For example, gridHight 300,
			// grid y 390 and cellHeight 100 give widgetY = -150 + 390 + 50 = 290.
			_widget.height = (int)gridHight;
			_widget.width = (int)gridWidth;
			_widget.transform.localPosition = new Vector3(0, widgetY, 0);
			_widget.gameObject.SetActive (true);
		}

		foreach (GameObject gameObject in cellObjList)
		{
			// A cell stays active only while its local y is within [clipY - GRID_OVER_UNDER_MAX -
			// viewSize, clipY + GRID_OVER_TOP_MAX]. With clipY 85 and a view height of 800, that
			// range is -935 to 305.
			if (gameObject.transform.localPosition.y <= scrollViewClipY + GRID_OVER_TOP_MAX)
			{
				if (gameObject.transform.localPosition.y >= scrollViewClipY - GRID_OVER_UNDER_MAX - scrollViewSize)
				{
					//collider範囲内にオブジェクトがあるなら
					gameObject.SetActive(true);
					continue;

				}
			}
			//ウィジェット高さの範囲外なら非表示
			gameObject.SetActive(false);
		}
	}
				
	/// <summary>
	/// 画面表示後に実行
	/// </summary>
	protected override void UIShowContentTriggerd()
	{
		base.UIShowContentTriggerd();
		//ソートのスタックには更新がかかればデータを入れているため
		//一度ソートを使えばスタックを初期化する
		//ソートの状態を記憶
		if (_sortSetFlag == true)
		{
			// The sort is saved only once SetSellObj has configured the sort menu, and the stored
			// sortDiv is what the next SetSellObj applies.
			SortParam sortParam = new SortParam();
            sortParam.sortDiv = _sortMenu.GetNowSortDiv();
			SAStackManager.set<SortParam>(sortParam);
		}
	}

	/// <summary>
	/// ギャップを設定した状態で上下のスクロールを再調整
	/// </summary>
	public void ReSetScrollGap()
	{
		//グリッドをY軸に並行移動して調整
		Vector3 gridPos = _gridRoot.transform.localPosition;
		// The grid is pinned at GRID_TOP, and the panel is lowered by SCROLL_GAP while its
		// clipOffset is raised by the same 85. This keeps the visible clip area in place while the
		// content moves down by the gap.
		gridPos.y = GRID_TOP;
		_gridRoot.transform.localPosition = gridPos;
		_scrollRoot.transform.localPosition = new Vector3 (0, -SCROLL_GAP, 0);
		//スクロールビューを調整
		UIPanel scrollViewPanel = _scrollRoot.GetComponent<UIPanel>();
		scrollViewPanel.clipOffset = new Vector2 (0, SCROLL_GAP);
	}

	/// <summary>
	/// ライブラリのデータが正常な時の処理
	/// </summary>
	public void LbraryCharaDataInit(API_library_getList.result setLbraryAPIResult)
	{
		//グリッドの並び替え
		SetSellObj(setLbraryAPIResult);
		//ボタンの色を設定
		SetButtonColor(_nawAttributeDiv);
		//ローディングオブジェクトを非表示
		_loadObj.SetActive(false);
		//ローディング終了後にGナビを有効化して、画面起動の途中でリソースが必要になって
		//フリーズになるのを防止する
		if(UIOverPageFooterGNavi.Instance != null)
		{
			UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
		}
		else
		{
			AppDebug.LogError("UIOverPageFooterGNavi=NULL");
		}
	}

	/// <summary>
    /// タッチ再開と同時に順次開始する処理
    /// タッチ可能時コール
    /// </summary>
	protected override bool UITouchEnableTriggerd()
	{
		//バグ防止にタッチ可能になった時にリストを再生成する
		if (_lbraryCharaDataInit == true)
		{
			// The flag is cleared first, so each time it is set this triggers one rebuild from the
			// cached result.
			_lbraryCharaDataInit = false;
			//データをセット
			LbraryCharaDataInit(_libraryAPIResult);
		}
		return base.UITouchEnableTriggerd();
	}

	/// <summary>
	/// The detail page reads this from the stack; a null itemCharaInfo there means rank -1 and not
	/// awakened.
	/// </summary>
	public class ScreenMoveParam
	{
        public API_library_getList.libraryCharaInfo libraryCharaInfo = new API_library_getList.libraryCharaInfo();
        public API_item_getList.charaInfo itemCharaInfo = null;
	}

    public class SortParam
    {
        public UIPageCommon_SortMenuDialog.SORT_DIV_LIST sortDiv = UIPageCommon_SortMenuDialog.SORT_DIV_LIST.RARE_DESC;
    }

	public enum ATTRIBUTE_DIV
	{
		FIRE	= 1,
		WIND	= 2,
		WATER	= 8,
		SOIL	= 4,
	}
	////火属性が押されたか判定するフラグ
	private bool _fireCellObjinitFlag = true;
	////水属性が押されたか判定するフラグ
	private bool _waterCellObjinitFlag = true;
	////土属性が押されたか判定するフラグ
	private bool _soilCellObjinitFlag = true;
	////風属性が押されたか判定するフラグ
	private bool _windCellObjinitFlag = true;
}
