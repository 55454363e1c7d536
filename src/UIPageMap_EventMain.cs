/*
 * Lists event banners on the event map page and runs the AP recovery flow. UIInit registers the
 * page on SAStackManager, loads the banner cell prefab and requests the event map info. The
 * callback builds one banner cell per area record and then requests the player's own user info.
 * After the map response, AppPageBaseAPIPopOnStartPage passes an EncountInfo built from the result
 * to CheckCurrentStatus. A banner click opens either a web view or the area select page, and the
 * AP button spends gems through USER_USEGEM after a yes/no dialog.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;
using UnityEngine;

public class UIPageMap_EventMain : UIPageMap_Base
{
  public const string RES_ID = "RES_ID_UIPageMap_EventMain";

  private API_maingame_getEventAreaInfo.result _eventAreaInfoResult = new API_maingame_getEventAreaInfo.result();
  private API_user_useGem.result _apResult = new API_user_useGem.result();

  /// <summary>
  /// Holds only banner cells whose SetData succeeded; failed cells are destroyed and never added.
  /// </summary>
  private List<GameObject> cellList = new List<GameObject>();

  [SerializeField]
  private UITable _tableRoot;

  [SerializeField]
  private UIScrollView _scrollView;

  [SerializeField]
  private UIButton _modeSelectBtn;

  private int mode = 0;

  protected override void UIInit()
  {
    base.UIInit();

    // Registers this page on the stack under its base type.
    SAStackManager.set<UIPageMap_Base>(this);

    StartCoroutine(setup());

    Dictionary<string, string> paramList = new Dictionary<string, string>();
    AppPageBaseCallWebAPI(DRWwwManager.API.MAINGAME_GET_EVENTMAPINFO, paramList);

  }

  private IEnumerator setup()
  {
    SACB_GetObjectRequest("RES_ID_UIMAPEVENTBANNERCELL", typeof(GameObject));
    while (!SACB_IsPrefabLoadEnd()) yield return 0;

    AppGPGSHandler.Instance.incrementEvent("GPGS_EVENT_ID_PLACEHOLDER", 1);

    SetInitComplete();

    yield return 0;
  }

  protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
  {
    switch (handle.APICode)
    {
      case DRWwwManager.API.MAINGAME_GET_EVENTMAPINFO:
        _eventAreaInfoResult = header.getResult<API_maingame_getEventAreaInfo.result>();

        // Each area record gets a banner cell. A missing object or component is logged and
        // skipped, and SetData returning true counts as a failure, so that cell is destroyed.
        foreach (API_maingame_getEventAreaInfo.areaDict dict in _eventAreaInfoResult.areaDict)
        {
          GameObject go = CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIMAPEVENTBANNERCELL"), _tableRoot.transform);
          if (go == null) { AppDebug.LogError("GameObject=NULL"); continue; }

          UIMapEventBannerCell cell = go.GetComponent<UIMapEventBannerCell>();
          if (cell == null) { AppDebug.LogError("UIMapEventBannerCell=NULL"); go.SetActive(false); Destroy(go); continue; }

          if (cell.SetData(dict))
          {
            AppDebug.LogError("info=Error");
            go.SetActive(false); Destroy(go);
            continue;
          }

          cellList.Add(go);
        }


        // Runs after all cells exist, so the table and scroll view are laid out once for all of
        // them.
        updateButtonDelegate();
        _tableRoot.Reposition();
        _scrollView.ResetPosition();

        //プレイヤー情報取得
        Dictionary<string, string> paramList = new Dictionary<string, string>(){
          { "target_user_id", UserInfoManager.Instance.GetUserId().ToString() }
        };
        // Sent directly through DRWwwManager with this page's APICallbackFunc, targeting the
        // current user's own ID.
        DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.USER_GET_INFO, this.APICallbackFunc, paramList);
        break;

      case DRWwwManager.API.USER_USEGEM:
        _apResult = header.getResult<API_user_useGem.result>();
        break;
    }
  }


  /// <summary>
  /// Handles results once this page is on top. The map info result moves the flow on through
  /// CheckCurrentStatus, and a gem use reports success or a shortage. It returns false in every
  /// case.
  /// </summary>
  protected override bool AppPageBaseAPIPopOnStartPage()
  {
    switch (APILastCallhandler.APICode)
    {
      case DRWwwManager.API.MAINGAME_GET_EVENTMAPINFO:
        // 現在の状態を見て次に進める
        CheckCurrentStatus(new UIPageMap_Encount.EncountInfo(_eventAreaInfoResult));
        break;

      case DRWwwManager.API.USER_USEGEM:
        // A negative ERR_CODE is a failure. Only -108 opens a dialog, which offers the shop
        // screen; other negative codes show nothing.
        if (_apResult.ERR_CODE < 0)
        {
          switch (_apResult.ERR_CODE)
          {
            case -108:
              UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "回復できません", "ソウルジェムが足りません\n購入しますか？",
              "", new Action<bool>((bool dialogResult) =>
              {
                if (dialogResult) SAUISystemManager.setScreenChange("RES_ID_UIScreenShop".ToUpper());
              }), "");
              break;
          }
        }
        else
        {
          UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "確認", "APを回復しました！", true);
          // Updates the AP display with the values from the response.
          SetAPInfo(_apResult.AP, _apResult.MAX_AP, _apResult.apRecoveryTime, _apResult.AP_MAX_RECOVERY_TIME, _apResult.GEM);
        }
        break;
    }

    return false;
  }

  protected override void UIButtonClicked(UIButton btn)
  {

    // The checks run in order and most return after handling. The banner branch falls through to
    // the bt_Ap check, which a banner name never matches.
    if (btn.name == "btEvent")
    {
      OwnerScreenManager.PageOpen("RES_ID_UIPAGEMAP_MAIN");
      return;
    }

    if (btn.name == "btRanking")
    {
      SAUISystemManager.setScreenChange("RES_ID_UISCREENRANKING");
      return;
    }
    if (btn.name == "btReceipt")
    {
      // The receipt button sits two levels below its banner cell, so the cell is reached through
      // the parent's parent.
      GameObject panel = btn.gameObject.transform.parent.gameObject;
      if (panel == null) return;
      GameObject cell = panel.transform.parent.gameObject;
      if (cell == null) return;
      if (cell.GetComponent<UIMapEventBannerCell>() == null) return;
      UIPageCommon_WebViewDialog.openDialog(OwnerScreenManager, string.Empty, cell.GetComponent<UIMapEventBannerCell>().EventInfo.TRANSITION_URL);
      return;
    }

    if (btn.name.Contains("UIMapEventBannerCell"))
    {
      UIMapEventBannerCell cell = btn.gameObject.GetComponent<UIMapEventBannerCell>();
      if (cell == null) { AppDebug.LogError("UIMapEventBannerCell=NULL"); return; }
      if (cell.BrowserFlg)
      {
        UIPageCommon_WebViewDialog.openDialog(OwnerScreenManager, string.Empty, cell.EventInfo.TRANSITION_URL);
      }
      else
      {
        // エンカウント情報を保存
        UIPageMap_Encount.EncountInfo encountInfo = new UIPageMap_Encount.EncountInfo(_eventAreaInfoResult);
        // The EncountInfo built from the event result leaves the selected quest ID at 0. Storing a
        // null map area record makes UIPageMap_Encount skip its once-per-day check.
        SAStackManager.set<UIPageMap_Encount.EncountInfo>(encountInfo);
        SAStackManager.set<API_maingame_getEventAreaInfo.areaDict>(cell.EventInfo);
        SAStackManager.set<API_maingame_getMapInfo.areaDict>(null);
        OwnerScreenManager.PageOpen("RES_ID_UIPageMap_AreaSelect", true);
      }
    }

    if (btn.name == "bt_Ap")
    {
      // APの回復
      if (_isApFull == false)
      {
        // Runs only while AP is not full. The same _apRecoverGemCount is shown and sent, and the
        // request is made only after a yes answer. The USER_USEGEM cases above handle the
        // response.
        StringBuilder mes = new StringBuilder();
        mes.Append("ソウルジェムを").Append(_apRecoverGemCount.ToString()).Append("個使って\nAPを回復しますか？");

        UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager,
                                             "AP回復",
                                             mes.ToString(),
                                             "",
                                             new Action<bool>((bool dialogResult) =>
                                             {
                                               if (dialogResult == true)
                                               {
                                                 Dictionary<string, string> apParamList = new Dictionary<string, string>(){
                      { "device_model_name", UIPageMypage_Top.getDeviceModelName() },
                      { "use_div", "1" },           //AP回復
                      { "use_cnt", _apRecoverGemCount.ToString() },
                    };
                                                 AppPageBaseCallWebAPI(DRWwwManager.API.USER_USEGEM, apParamList);
                                               }
                                             })
                                             );
      }
      return;
    }

  }

}
