/*
 * Searches for a user by an entered ID and offers a friend request, or a cancel, for each result.
 * OnSubmit strips hyphens from the input into _searchId. btn_enter rejects an empty ID or the
 * player's own ID and otherwise calls FRIEND_SEARCH with friends_div 0. Each search response
 * destroys the rows in _currentObject and builds new ones, and a row's dialog answer is turned by
 * Confirmationg into FRIEND_REQUEST or FRIEND_UPDATESTATUS, depending on the row's status.
 * AppPageBaseAPIPopOnStartPage reports the outcome and removes the selected row, and
 * UITouchEnableTriggerd reruns the last search while rows are shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WeldaNex;

public class UIPageFriend_Search : UIPageFriendBase
{
    private const int MAX_ID_LENGTH = 8;

    API_friends_request.result _requestResult;

    /// <summary>
    /// Stays empty until OnSubmit runs; btn_enter and the refresh in UITouchEnableTriggerd both
    /// require it to be non-empty.
    /// </summary>
    string _searchId = string.Empty;

    /// <summary>
    /// Status of the row whose dialog was opened last; Confirmationg picks the API from it.
    /// </summary>
    int _currentType;

    /// <summary>
    /// Rows from the latest search, destroyed before the next search response is turned into rows.
    /// </summary>
    List<GameObject> _currentObject = new List<GameObject>();

    protected override void UIInit()
    {
        _selectTabButton.isEnabled = false;

        StartCoroutine(setup());
    }

    IEnumerator setup()
    {
        SACB_GetObjectRequest("RES_ID_UIUSERLISTOBJECT", typeof(GameObject));
        while (!SACB_IsPrefabLoadEnd())
        {
            yield return 0;
        }

        SetInitComplete();

        yield return 0;
    }

    protected override void UIInitEnd()
    {
        base.UIInitEnd();
    }

    protected override void UIUpdate()
    {
        base.UIUpdate();
    }

    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
            case "btn_friend":
                OwnerScreenManager.PageOpen("RES_ID_UIPAGEFRIEND");
                break;
            case "btn_wait":
                OwnerScreenManager.PageOpen("RES_ID_UIPAGEFRIEND_REQUEST");
                break;
            case "btn_app":
                OwnerScreenManager.PageOpen("RES_ID_UIPAGEFRIEND_CONFIRM");
                break;
            case "btn_search":
                OwnerScreenManager.PageOpen("RES_ID_UIPAGEFRIEND_SEARCH");
                break;
            case "btn_back":
                WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UISCREENMYPAGE");
                break;
            case "btTips":
                SAStackManager.set("UIPageOther_Manual::ManualCode", "10007");
                OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual", true);
                break;
            case "btn_enter":
                // Only an exactly empty string is refused here; any other text is sent as the
                // search_uid.
                if (_searchId != string.Empty)
                {
                    // Compared as text after OnSubmit has removed hyphens, so with an own ID of
                    // 12345 the input 123-45 becomes 12345 and is refused.
                    if (_searchId == UserInfoManager.Instance.GetUserId().ToString())
                    {
                        UIPageCommon_OkDialog.OpenDialog(
                            OwnerScreenManager,
                            "エラー",
                            "自分自身のIDでは検索できません",
                            true
                            );
                    }
                    else
                    {
                        Dictionary<string, string> args = new Dictionary<string, string>();
                        args.Add("friends_div", 0.ToString());
                        args.Add("search_uid", _searchId);
                        AppPageBaseCallWebAPI(DRWwwManager.API.FRIEND_SEARCH, args);
                    }
                }
                else
                {
                    UIPageCommon_OkDialog.OpenDialog(
                            OwnerScreenManager,
                            "エラー",
                            "IDを入力して下さい",
                            true
                            );
                }
                break;
        }
    }

    protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
    {
        switch (handle.APICode)
        {
            case DRWwwManager.API.FRIEND_SEARCH:
                {
                    //生成オブジェクトの破棄
                    if (_currentObject.Count > 0)
                    {
                        foreach (GameObject obj in _currentObject)
                        {
                            Destroy(obj);
                        }
                        _currentObject = new List<GameObject>();
                    }
                    API_friends_search.result result = header.getResult<API_friends_search.result>();
                    foreach (API_friends_search.friendInfo friend in result.friendList)
                    {
                        GameObject obj = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIUSERLISTOBJECT"), _grid.transform);
                        obj.name = "UIUserListObject";
                        UIUserListObject ulo = obj.GetComponent<UIUserListObject>();
                        ulo.SetUserData(friend);
                        // Only a status of 0 gets the request button; for any other status no
                        // callback is stored, so the row's Start registers no handler for button
                        // 1.
                        switch (friend.STATUS)
                        {
                            case 0:
                                ulo.SetButtonData1(OpenYesNoDialog, "申請", COLOR_CODE_LIST.COLOR.BLUE);
                                break;
                            default:
                                break;
                        }
                        ulo.Manager = (SAUIContentManager)OwnerScreenManager;
                        _currentObject.Add(obj);
                    }
                    //検索結果が空ならエラーダイアログ表示
                    if (result.friendList.Count <= 0)
                    {
                        UIPageCommon_OkDialog.OpenDialog(
                            OwnerScreenManager,
                            "エラー",
                            "該当のユーザーが見つかりません",
                            true
                            );
                    }
                }
                break;
            case DRWwwManager.API.FRIEND_REQUEST:
                {
                    // Kept for AppPageBaseAPIPopOnStartPage, which decides what to show.
                    _requestResult = header.getResult<API_friends_request.result>();
                }
                break;
        }
    }

    protected override bool AppPageBaseAPIPopOnStartPage()
    {
        switch (APILastCallhandler.APICode)
        {
            case DRWwwManager.API.FRIEND_UPDATESTATUS:
                // This path removes the row without reading any response.
                Destroy(_selectObject.gameObject);
                break;
            case DRWwwManager.API.FRIEND_REQUEST:
                // A negative ERR_CODE goes to FrindUpdateError and the row stays; otherwise a
                // completion dialog is shown and the row is destroyed.
                if (_requestResult.ERR_CODE < 0)
                {
                    FrindUpdateError(OwnerScreenManager, _requestResult.ERR_CODE);
                }
                else
                {
                    UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "申請完了", "フレンド申請を送信しました", false);
                    Destroy(_selectObject.gameObject);
                }
                break;
        }
        // Runs for every API code, so the grid is laid out again even when nothing was removed.
        _grid.repositionNow = true;
        return false;
    }

    void OpenYesNoDialog(UIUserListObject ulo)
    {
        _selectObject = ulo;
        string text = string.Empty;
        // Status 0 asks whether to send a request and 1 whether to cancel it; any other status
        // leaves the dialog text empty.
        switch (ulo.Status)
        {
            case 0:
                text = "フレンドの申請をしますか？";
                break;
            case 1:
                text = "申請を取り消しますか？";
                break;
        }
        _currentType = ulo.Status;
        UIPageCommon_YesNoDialog.OpenDialog(
            OwnerScreenManager,
            "確認",
            text,
            string.Empty,
            Confirmationg
            );
    }

    /// <summary>
    /// A No answer sends nothing. For Yes, a stored status above 0 sends FRIEND_UPDATESTATUS with
    /// friends_status 0, and 0 or less sends FRIEND_REQUEST for one ID; a row with status 1, for
    /// example, takes the update path.
    /// </summary>
    void Confirmationg(bool dialogResult)
    {
        Dictionary<string, string> args = new Dictionary<string, string>();
        if (dialogResult)
        {
            if (_currentType > 0)
            {
                args.Add("friends_status", "0");
                args.Add("friends_id1", _selectObject.Id.ToString());
                AppPageBaseCallWebAPI(DRWwwManager.API.FRIEND_UPDATESTATUS, args);
            }
            else
            {
                args.Add("friends_count", "1");
                //フレンドIDは1からビルトインする
                args.Add("friends_id1", _selectObject.Id.ToString());

                AppPageBaseCallWebAPI(DRWwwManager.API.FRIEND_REQUEST, args);
            }
        }
    }
    protected override void UIShowContentTriggerd()
    {
        base.UIShowContentTriggerd();
    }

    protected override bool UITouchEnableTriggerd()
    {
        base.UITouchEnableTriggerd();

        //レスポンスの更新
        if (_searchId != string.Empty && _currentObject.Count > 0)
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("friends_div", 0.ToString());
            args.Add("search_uid", _searchId);
            DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.FRIEND_SEARCH, this.APICallbackFunc, args);
        }

        return true;
    }

    protected override void UITouchDisableTriggerd()
    {
        base.UITouchDisableTriggerd();
    }

    protected override void UIHideContentTriggerd()
    {
        base.UIHideContentTriggerd();
    }

    public override void UIDeleteTriggerd()
    {
        base.UIDeleteTriggerd();
    }

    /// <summary>
    /// Works on NGUI's UIInput.current, the field that raised the event; for example 1234-5678 is
    /// written back to the field as 12345678 and stored in _searchId.
    /// </summary>
    public void OnSubmit()
    {
        UIInput script = UIInput.current;
        script.value = script.value.Replace("-", string.Empty);
        _searchId = script.value;
    }
}
