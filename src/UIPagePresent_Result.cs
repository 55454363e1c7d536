/*
 * Shows the list of items received from a present or MVP claim. UIInit requests the cell prefab,
 * and LoadEndWait marks the page ready once it has loaded. On the first page start, SetCellData
 * reads the shared ScreenMoveParam from SAStackManager and rebuilds the cells from either the MVP
 * result or the present result. It then writes the received count back to the stack and lays out
 * the grid. Every frame, UIUpdate shows only the cells near the visible part of the scroll view.
 */
using System.Collections;
using System.Collections.Generic;
using WeldaNex;
using UnityEngine;

/// <summary>
/// プレゼント受け取り結果ページクラス
/// </summary>
public class UIPagePresent_Result : UIPageAppBase
{
    //ページID
    public const string PAGE_ID = "31";

    //プレゼントリスト オブジェクトリソースID
    public const string LIST_OBJ_RES_ID = "RES_ID_UIOBJPRESENT_ITEMCELL_RESULT";

    //プレゼントリスト オブジェクト名
    public const string LIST_OBJ_NAME = "CellItem";

    //グリットオーバーサイズ上最大値
    public const float GRID_OVER_TOP_MAX = 330.0f;

    //グリットオーバーサイズ下最大値
    public const float GRID_OVER_UNDER_MAX = 110.0f;

    //グリット上位置
    public const float GRID_TOP = 170.0f;

    // リストを入れるGrid格納用
    [SerializeField]
    private UIGrid _gridRoot;
    // リストのスクロールビューを格納
    [SerializeField]
    private UIScrollView _scrollRoot;
    // リストのスコープを使っている領域を決めるためのウィジェット
    [SerializeField]
    private UIWidget _widget;
    // リストの説明文文章
    [SerializeField]
    private UILabel _labelInfo;


    // リストに生成したオブジェクトの格納場所
    private List<GameObject> _cellObjects = new List<GameObject>();

    //API取得フラグ
    private bool _apiLoadFlag = true;

    //プレイヤー遷移データ
    UIPagePresent_Top.ScreenMoveParam _screenMoveParam = new UIPagePresent_Top.ScreenMoveParam ();	

	/// <summary>
	/// UI初期化
	/// </summary>
	protected override void UIInit ()
	{		
        //セルの親オブジェクトのリクエスト
        SACB_GetObjectRequest(LIST_OBJ_RES_ID, typeof(GameObject));

        // Initialisation is finished only by this coroutine, after the prefab that SetCellData
        // instantiates is available.
        StartCoroutine(LoadEndWait());
    }
	/// <summary>
	/// リソース読み込み待ち
	/// </summary>
	/// <returns>The end wait.</returns>
	private IEnumerator LoadEndWait()
	{
		// リソースか完了するまでこのルーチンでウエイト
		while(!SACB_IsPrefabLoadEnd ())
		{
			// Polls once per frame until every requested prefab has loaded.
			yield return 0;
		}
        SetInitComplete();
        yield return 0;
    }

	/// <summary>
	/// ページが遷移した後に１度呼び出される関数
	/// </summary>
	protected override bool isPopPageOnStartPage()
	{
		// The flag makes the cells get built only on the first call, even if the page starts again
		// later.
		if (_apiLoadFlag)
		{
			_apiLoadFlag=false;
			//プレゼントリスト不可取得時初回起動
			SetCellData();
		}

		// Returning false leaves the page on the stack.
		return false;
	
	}

	/// <summary>
	/// 各セルに受け取り情報を割り当てる
	/// </summary>
	public  void  SetCellData()
	{
        //初期化
        foreach (GameObject obj in _cellObjects)
        {
            // Destroy is deferred to the end of the frame, so the old cell is detached first;
            // otherwise the Reposition later in this call would still lay it out.
            obj.transform.parent = null;
            Object.Destroy(obj);
        }

        _cellObjects = new List<GameObject>();

		// Without the transition data there is nothing to show, so the page logs an error and goes
		// back.
		if (SAStackManager.get<UIPagePresent_Top.ScreenMoveParam> () != null)
		{
            //プレイヤー遷移データ
            _screenMoveParam = SAStackManager.get<UIPagePresent_Top.ScreenMoveParam> ();
		}
        else
        {
            AppDebug.LogError("エラー : _screenMoveParam=NULL");
            OwnerScreenManager.BackPage();
            return;
        }

		// The tab chosen on the previous page decides which result list fills the grid.
		if(_screenMoveParam.tab == UIPagePresent_Top.TAB_LIST.MVP)
		{
			SetReceiveMvp();
		}
		else
		{
            SetReceivePresent();
		}


        // リストの要素はグリットで管理しているので、並びなおしてスクロールビューの再計算
        _gridRoot.Reposition();
        // The grid is positioned first, then the scroll view is reset, so its bounds cover the new
        // cells.
        _scrollRoot.ResetPosition();

        // スクロールビュー、グリット共に初期化
        Vector3 pos = _gridRoot.transform.localPosition;
        // Puts the list back at its fixed top offset whatever scroll position it had before.
        pos.y = GRID_TOP;
        _gridRoot.transform.localPosition = pos;
        _scrollRoot.transform.localPosition = Vector3.zero;

		//ボタンデリゲート更新
        updateButtonDelegate();

        // ビュー外のobjを非表示にする
        SetScrollViewCell(_cellObjects, true);
    }
			
	/// <summary>
	/// 受け取りプレゼント情報
	/// </summary>
	public  void  SetReceivePresent()
	{
        // Counts only the cells that were actually built, not the entries in the result.
        int cnt = 0;

        //受け取り送り申請リスト
        List<int> requestList = SAStackManager.get("STACK_RECEIVE_REQUEST_PRESENT_LIST") as List<int>;

		// プレゼントリスト要素の作成
		foreach (API_present_receivePresent.receivedPresentInfo data in _screenMoveParam.receivePresentResult.receivedPresentList)
		{
            cnt++;

            GameObject work = null;
            work = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID)
					, _gridRoot.transform);					
			work.name = LIST_OBJ_NAME;
			
			UIObjPresent_ItemCell_Result co = work.GetComponent<UIObjPresent_ItemCell_Result>();
			if(co)
			{
                AppDebug.Log(data.ITEM_NAME);

                co.SetData(data);
				_cellObjects.Add(work);
			}
			else
			{
				AppDebug.LogError("エラー : co == null");
				Object.Destroy(work);
                // A cell without the result component is dropped and not counted.
                cnt--;
            }

		}

        //今回受け取り数設定
        _screenMoveParam.receiveNum = cnt;

        // Writes the param back so the stored copy carries receiveNum.
        SAStackManager.set<UIPagePresent_Top.ScreenMoveParam>(_screenMoveParam);

        // Zero received means every item was blocked by the holding limit, so a dialog replaces
        // the summary text.
        if(cnt > 0)
        {

            string numText = "(" + cnt + "/" + requestList.Count + ")";

            // Example: 3 received of 5 requested gives "(3/5)" with the partial-receipt message in
            // yellow, while 5 of 5 gives the all-received message in white.
            if (cnt >= requestList.Count)
            {
                _labelInfo.text = "全てのアイテムを受け取りました。 " + numText;
                _labelInfo.color = Color.white;
            }
            else
            {
                _labelInfo.text = "一部アイテムが所持上限のため受け取れませんでした。 " + numText;
                _labelInfo.color = Color.yellow;
            }
        }
        else
        {
            // 所持上限
            UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "受け取り失敗", "所持上限を超えているため、\n受け取ることが出来ません。", true, null, string.Empty);
        }
    }
    /// <summary>
    /// 受け取りMVP情報
    /// </summary>
    public void SetReceiveMvp()
	{
        int cnt = 0;

        // プレゼントリスト要素の作成
        foreach (API_mvp_receivePresent.receivedPresentInfo data in _screenMoveParam.receiveMvpResult.receivedPresentList)
		{
            cnt++;

            GameObject work = null;
            work = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID)
					, _gridRoot.transform);					
			work.name = LIST_OBJ_NAME;

            UIObjPresent_ItemCell_Result co = work.GetComponent<UIObjPresent_ItemCell_Result>();
			if(co)
			{
                AppDebug.Log(data.ITEM_NAME);

                co.SetData(data);
				_cellObjects.Add(work);
			}
			else
			{
				AppDebug.LogError("エラー : co == null");
				Object.Destroy(work);
                cnt--;
            }

		}

        //結果情報初期化
        _screenMoveParam.receiveMvpResult = new API_mvp_receivePresent.result();

        //今回受け取り数設定
        _screenMoveParam.receiveNum = cnt;

        // The stored param now has an empty MVP result and this claim's count.
        SAStackManager.set<UIPagePresent_Top.ScreenMoveParam>(_screenMoveParam);
    }

	/// <summary>
	/// ボタンクリック
	/// </summary>
	/// <param name="btn">Btn.</param>
	protected override void UIButtonClicked(UIButton btn)
	{
        //決定ボタン
        if (btn.name == "btOk")
		{																				
			// The OK button only returns to the previous page.
			OwnerScreenManager.BackPage();	
		}
	}
	/// <summary>
	/// 毎フレーム処理
	/// </summary>
	protected override void UIUpdate()
	{
        // ベースの更新
        base.UIUpdate();

        // スクロールビューの更新
        SetScrollViewCell(_cellObjects, false);
	}

    /// <summary>
    /// スクロールビューに入っているかチェック
    /// </summary>
    /// <param name="cellObjList">セルGameObjectリスト</param>
    /// <param name="stertFlag">初回フラグ</param>
    private void SetScrollViewCell( List<GameObject> cellObjList, bool stertFlag = false)
    {
        // ビュー外の初期化
        float listH = _gridRoot.cellHeight * (cellObjList.Count / _gridRoot.maxPerLine);
        float listW = _gridRoot.cellWidth * _gridRoot.maxPerLine;
        // The panel's view size gives the visible height, and clipOffset.y gives how far the view
        // has scrolled.
        float viewH = _scrollRoot.GetComponent<UIPanel>().GetViewSize().y;
        float viewTop = _scrollRoot.GetComponent<UIPanel>().clipOffset.y;

        // 初回の時だけ
        if( stertFlag == true)
        {
            // Centres the widget on the list. Example: a list height of 500, a grid y of 170 and a
            // cell height of 100 give -250 + 170 + 50 = -30.
            float sEnd = -listH / 2f + _gridRoot.transform.localPosition.y + (_gridRoot.cellHeight / 2f);

            // The widget is sized to the whole list so it marks the area the list occupies.
            _widget.height = (int)listH;
            _widget.width =(int)listW;
            _widget.transform.localPosition = new Vector3(  0f,
                                                            sEnd,
                                                            0f);
            _widget.gameObject.SetActive(true);
        }

        // スクロールビュー内にcellが含まれるかチェックして表示・非表示をしていく
        foreach (GameObject obj in cellObjList)
        {
            // A cell stays active within a band from 330 above the view top to 110 below its
            // bottom. Example: with viewTop -200 and viewH 600, y must lie between -910 and 130.
            if(     obj.transform.localPosition.y <= viewTop + GRID_OVER_TOP_MAX 
                &&  obj.transform.localPosition.y >= viewTop - GRID_OVER_UNDER_MAX - viewH)
            {
                obj.SetActive(true);
            }
            else
            {
                obj.SetActive(false);
            }
        }
    }

}
