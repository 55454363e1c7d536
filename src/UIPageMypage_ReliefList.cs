/*
 * Lists relief requests fetched from the server, one cell per request, and lets the player join
 * one. LoadEndWait waits for the cell prefab, marks init complete and only then calls the API, so
 * AppPageBaseAPICallback can instantiate cells from the loaded prefab. The callback fills the grid
 * and sets _openFlag when nothing could be shown. UIUpdate turns that flag into a one-time "no
 * requests" dialog once touch is enabled. The join button copies the chosen cell's request into
 * the stacked encounter info and then opens the battle detail page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WeldaNex;

public class UIPageMypage_ReliefList : UIPageAppBase
{
    ///////////////////////////////////////////////////////////////////////////////////////
    // 定数、列挙体

    public const string LIST_OBJ_RES_ID = "RES_ID_UIMYPAGEOBJ_RELIEFLISTCELL";

    ///////////////////////////////////////////////////////////////////////////////////////
    // メンバ変数

    [SerializeField] private UIGrid      _grid;
    [SerializeField] private UIScrollView _scrollView; // スクロールビュー
    /// <summary>
    /// Set by the callback when there is no result or no cell was filled. UIUpdate shows the dialog
    /// on the first frame where touch is enabled and clears the flag.
    /// </summary>
    private bool _openFlag;  //一度データのロードを読んだかどうか、処理用

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void UIInit()
    {
        StartCoroutine(LoadEndWait());
    }

    /// <summary>
    /// リソースのロード待ち
    /// </summary>
    //--------------------------------------------------------------------------------
    System.Collections.IEnumerator LoadEndWait()
    {
        // The prefab must be loaded before LoadData, because the API callback instantiates cells
        // from it.
        SACB_GetObjectRequest(LIST_OBJ_RES_ID, typeof(GameObject));
        while (!SACB_IsPrefabLoadEnd())
        {
            yield return 0;
        }

        // 初期化完了
        SetInitComplete();

        // データのロード
        LoadData();

        yield return 0;
    }

    /// <summary>
    /// データのロード
    /// </summary>
    //--------------------------------------------------------------------------------
    public void LoadData()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        // The request carries no parameters; results arrive in AppPageBaseAPICallback.
        AppPageBaseCallWebAPI(DRWwwManager.API.MAINGAME_GET_REQUEST, param);
    }

    /// <summary>
    /// APIのコールバック
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="header"></param>
    //--------------------------------------------------------------------------------
    protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
    {
        // A missing result is treated like an empty list: nothing is built and only the empty-list
        // dialog is queued.
        if (header.getResult<API_maingame_getRequest.result>() == null)
        {
            // データがロードできなければ通信が終了したくらいで終わる
            _openFlag = true;
            return;
        }

        // 召喚要請リクエストの一覧取得
        API_maingame_getRequest.result result = header.getResult<API_maingame_getRequest.result>();

        int count = 0;
        foreach (API_maingame_getRequest.reqInfo info in result.req_list)
        {
            // 召喚要請ラベルの作成
            GameObject next = CreateWork<GameObject>(SACB_GetLoadedPrefab<GameObject>(LIST_OBJ_RES_ID), _grid.transform);

            // スクリプトが見つからなかった時
            if (next.GetComponent<UIMypageObj_ReliefListCell>() == null)
            {
                AppDebug.LogError("UIMypageObj_ReliefListCell=NULL");
                // An instance without the cell component is destroyed and not counted, so it
                // neither shows nor prevents the empty dialog.
                Destroy(next);
                continue;
            }

            UIMypageObj_ReliefListCell cell = next.GetComponent<UIMypageObj_ReliefListCell>();
            // ギルドIDの取得
            int myGuildID = -1;
            // The guild ID is read from the stack for each request. When absent it stays -1, and
            // since the cell needs a value above 0 to mark a guild match, no guild marker is
            // shown.
            if (SAStackManager.get("GUILD_ID") != null)
            {
                myGuildID = (int)SAStackManager.get("GUILD_ID");
            }

            // 召喚要請の情報セット
            cell.SetData(info, myGuildID);
            // Counts every cell that was handed data, whether or not SetData reported failure.
            ++count;
        }

        if (count <=0 )
        {
            // データが表示できなかったときはポップアップまで終了
            _openFlag = true;
        }

        // Repositioning after all cells are added lays them out in order, and resetting the scroll
        // view brings the new content back to its start.
        _grid.Reposition();
        _scrollView.ResetPosition();

        // ボタンに表示される処理を追加
        updateButtonDelegate();
    }

    /// <summary>
    /// ボタン押下
    /// </summary>
    /// <param name="btn"></param>
    //--------------------------------------------------------------------------------
    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
            case "btBack" : OwnerScreenManager.BackPage(); break;

            case "btParticipation" :
                {
                    // The cell component is looked up on the button's direct parent, so the join
                    // button must sit directly under the cell's root object.
                    GameObject listCell = btn.gameObject.transform.parent.gameObject;
                    UIMypageObj_ReliefListCell cell = listCell.GetComponent<UIMypageObj_ReliefListCell>();
                    if (cell == null)
                    {
                        AppDebug.LogError("UIMypageObj_ReliefListCell=NULL");
                        return;
                    }
                    if (cell.RequestInfo == null)
                    {
                        AppDebug.LogError("RequestInfo=NULL");
                        return;
                    }

                    // An encounter info already on the stack is updated in place; otherwise a new
                    // one is built from the request. Either way it is stored back before the
                    // battle detail page opens.
                    UIPageMap_Encount.EncountInfo info = SAStackManager.get<UIPageMap_Encount.EncountInfo>();
                    if (info == null)
                    {
                        // 互助要請リストからの入室情報作成
                        info = new UIPageMap_Encount.EncountInfo(cell.RequestInfo); 
                    }
                    else
                    {
                        // 互助要請リストからの入室情報切り替え
                        info.UpdateEncountInfo(cell.RequestInfo);
                    }
                    SAStackManager.set<UIPageMap_Encount.EncountInfo>(info);

                    // バトル詳細へ
                    OwnerScreenManager.PageOpen("RES_ID_UIPageMap_BattleDetail", true);
                }
                break;
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <returns></returns>
    ///--------------------------------------------------------------------------------
    protected override void UIUpdate()
    {
        base.UIUpdate();

        if (IsTouchEnable && _openFlag)
        {
            // Clearing the flag first makes the dialog open only once each time the flag is set.
            _openFlag = false;
            // ポップアップを表示
            // フレンド救援がないお知らせ
            // 定型文
            UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "救援要請", "救援要請はありません。", true, null, string.Empty);
        }
        
    }

}
