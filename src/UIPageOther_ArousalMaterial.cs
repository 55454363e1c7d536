/*
 * Page listing the items of category 4 from the item list API, grouped into rows of three. UIInit
 * hides the empty and loading objects, sets the load flag and starts a coroutine that loads the
 * row and item prefabs before marking init complete. The first isPopPageOnStartPage call then
 * requests the list. The API callback builds one item cell per item under the grid and groups the
 * cells into row cells through SetListObj; when no items return, it shows the empty-state object
 * instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

public class UIPageOther_ArousalMaterial : UIPageAppBase {
	public const string ITEM_OBJ_RES_ID = "RES_ID_UIOBJOTHER_AROUSALMATERIALITEMCELL";
	public const string LIST_OBJ_RES_ID = "RES_ID_UIOBJOTHER_AROUSALMATERIALCELL";

	[SerializeField]
	private UIGrid _grid = null;
	[SerializeField]
	private UIScrollView _scrollView = null;
	[SerializeField]
	private GameObject _loadObj = null; 
	[SerializeField]
	private GameObject _nullMaterialObj = null; 

	private List<UIObjOther_ArousalMaterialCell> _cellObjects = new List<UIObjOther_ArousalMaterialCell>();
	private List<UIObjOther_ArousalMaterialItemCell> _itemCellObjects = new List<UIObjOther_ArousalMaterialItemCell>();
	/// <summary>
	/// Set in UIInit so that only the first isPopPageOnStartPage after init sends the list request.
	/// </summary>
	private bool _apiLoadFlag = false;

	protected override void UIInit () {
		_nullMaterialObj.SetActive (false);
		_loadObj.SetActive (false);
		_apiLoadFlag = true;
		StartCoroutine (LoadEndWait ());
	}

	private IEnumerator LoadEndWait() {
		// プレハブのロード
		this.SACB_GetObjectRequest (LIST_OBJ_RES_ID, typeof(GameObject));
		this.SACB_GetObjectRequest (ITEM_OBJ_RES_ID, typeof(GameObject));

		// これがロード中を表すもの
		while (!this.SACB_IsPrefabLoadEnd()) {
			yield return 0;
		}

		SetInitComplete ();

		yield return 0;
	}

	protected override bool isPopPageOnStartPage() {
		if (_apiLoadFlag) {
			// Cleared before LoadData so later returns to this page do not request the list again.
			_apiLoadFlag = false;
			LoadData ();
		}

		// return が true だと、setScreenPopで前のページへ戻ることが出来るが、
		// trueの場合は処理を実行しない
		return false;
	}

	public void LoadData () {
		AppDebug.Log ("ロード開始");
		// ロード
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("item_category_div", "4");
		AppPageBaseCallWebAPI( DRWwwManager.API.ITEM_GETLIST, param );
	}

	protected override void APISuccessCallback(DRWwwBase.Header header) {
	}

	protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header) {
		AppDebug.Log ("ロード完了");
		// A null result leaves the page as it is, with no cells and no empty-state object shown.
		if (header.getResult<API_item_getList.result> () != null) {
			API_item_getList.result res = header.getResult<API_item_getList.result> ();

			if (res.itemList == null || res.itemList.Count <= 0) {
				// 素材を持っていない
				_nullMaterialObj.SetActive (true);
			} else {
				// カテゴリーのカウント
				int categoryCount = 0;

				// 素材を持っている
				foreach (API_item_getList.itemInfo item in res.itemList) {
					GameObject setObj = SACustomBehaviour.CreateWork (this.SACB_GetLoadedPrefab<GameObject> (ITEM_OBJ_RES_ID), _grid.transform);
					UIObjOther_ArousalMaterialItemCell setObjCell = setObj.GetComponent<UIObjOther_ArousalMaterialItemCell> ();
					if (setObjCell != null) {
						// Counts only cells whose component was found, so destroyed objects don't
						// shift the row start indexes.
						categoryCount++;
						setObjCell.SetData (item);

						// リストの中に入っているか
						_itemCellObjects.Add (setObjCell);

						// 3個入ったら
						if (_itemCellObjects.Count % 3 == 0) {
							// After every third kept cell, the last three cells form a row; the
							// sixth cell gives start 6-3=3, which covers indexes 3 to 5.
							SetListObj (_itemCellObjects, categoryCount-3);
						} 
					} else {
						// キャスト出来ない場合は消滅させる
						Destroy (setObj);
					}
				}

				// Leftover cells form a shorter last row: with 7 cells, rows start at 0 and 3
				// during the loop, and here 7%3=1 gives one cell starting at 7-1=6.
				if (_itemCellObjects.Count % 3 != 0) {
					// 3未満になったときも、処理する
					SetListObj (_itemCellObjects, categoryCount - (_itemCellObjects.Count % 3), _itemCellObjects.Count % 3);
				}

				// Rows are laid out and the scroll view is reset only after all rows exist.
				_grid.Reposition ();
				_scrollView.ResetPosition ();
			}
		}
	}

	/// <summary>
	///  スクロール用のセル作成
	/// </summary>
	/// <param name="stertNum">Stert number.</param>
	/// <param name="itemCellObjects">Item cell objects.</param>
	public void SetListObj(List<UIObjOther_ArousalMaterialItemCell> itemCellObjects, int stertNum, int setNum = 3) {
		// セル入力用のセットをtransformに設定する
		if (setNum <= 0) {
			AppDebug.LogError ("エラー : 設定数が小さすぎます");
			return;
		}
		// セルオブジェクトを作成する
		GameObject setObj = SACustomBehaviour.CreateWork (this.SACB_GetLoadedPrefab<GameObject> (LIST_OBJ_RES_ID), _grid.transform);
		UIObjOther_ArousalMaterialCell setObjCell = setObj.GetComponent<UIObjOther_ArousalMaterialCell> ();
		if (setObjCell == null) {
			AppDebug.LogError ("エラー : コンポーネントがありません");
			return;
		}

		// 作成したセルオブジェクトに中身を入れる
		if ((itemCellObjects.Count - 1) < stertNum) {
			// エラーコード
			AppDebug.LogError ("エラー : オブジェクトがありません Count=" + itemCellObjects.Count);
			return;
		}

		// Takes setNum consecutive item cells from stertNum and hands each GameObject to the row
		// cell through SetObj.
		for(int i = 0; i < setNum; i++) {
			setObjCell.SetObj (itemCellObjects[stertNum + i].gameObject);
		}

		setObjCell.Reposition ();
	}

	protected override void UIButtonClicked(UIButton btn) {
		switch (btn.name) {
		case "btBack":
		// Both buttons return to the previous page.
		case "btOk" :
			OwnerScreenManager.BackPage();
			break;
		}
	}

}
