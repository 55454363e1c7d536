/*
 * Lists the users returned by a friend search sent with friends_div 4 and lets the user answer
 * each entry with a register or a delete button. UIInit starts the prefab-loading coroutine and
 * the search at once, and the search response builds one row per entry and records _listCount.
 * Either button stores its row in _selectObject and opens a yes/no dialog whose Yes sends
 * FRIEND_UPDATESTATUS for that row's Id. The update result is kept in _updateStatusResult and
 * handled in AppPageBaseAPIPopOnStartPage, which removes the row and shows _noteText once no rows
 * remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WeldaNex;

public class UIPageFriend_Request : UIPageFriendBase
{
    /// <summary>
    /// Set to true by the register button and to false by the delete button before their dialogs
    /// open; the answer handlers read it.
    /// </summary>
    bool _requestAnswer = false;
    
    /// <summary>
    /// Rows still shown: set from the search response and lowered once per successful update, so
    /// _noteText appears when it reaches zero.
    /// </summary>
    int _listCount;

    /// <summary>
    /// Last FRIEND_UPDATESTATUS response, stored in the callback and read later in
    /// AppPageBaseAPIPopOnStartPage.
    /// </summary>
    API_friends_UpdateStatus.result _updateStatusResult;

    protected override void UIInit()
    {
        _selectTabButton.isEnabled = false;

        StartCoroutine(setup());

        Dictionary<string, string> args = new Dictionary<string, string>();
        // The Search page calls the same endpoint with friends_div 0 and a search_uid; here
        // friends_div 4 is sent with no user id.
        args.Add("friends_div", 4.ToString());
        AppPageBaseCallWebAPI(DRWwwManager.API.FRIEND_SEARCH, args);
    }

    protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
    {
        switch (handle.APICode)
        {
            case DRWwwManager.API.FRIEND_SEARCH:
                {
                    _result = header.getResult<API_friends_search.result>();
                    for (int i = 0; i < _result.friendList.Count; i++)
                    {
                        GameObject obj = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIUSERLISTOBJECT"), _grid.transform);
                        UIUserListObject ulo = obj.GetComponent<UIUserListObject>();
                        ulo.SetUserData(_result.friendList[i]);
                        // The row's Start hooks up these callbacks, and each one receives the row
                        // itself, so the dialog knows which user Id to send.
                        ulo.SetButtonData1(OpenYesNoDialog1, "登録", COLOR_CODE_LIST.COLOR.BLUE);
                        ulo.SetButtonData2(OpenYesNoDialog2, "削除", COLOR_CODE_LIST.COLOR.PINK);
                        // Set before the row's Start runs, where a null manager removes the status
                        // button; the cast throws if OwnerScreenManager is not an
                        // SAUIContentManager.
                        ulo.Manager = (SAUIContentManager)OwnerScreenManager;
                    }
                    _listCount = _result.friendList.Count;
                    // An empty response creates no rows and shows the note text straight away.
                    if (_listCount == 0)
                    {
                        _noteText.SetActive(true);
                    }
                    _grid.repositionNow = true;
                }
                break;
            case DRWwwManager.API.FRIEND_UPDATESTATUS:
                {
                    _updateStatusResult = header.getResult<API_friends_UpdateStatus.result>();
                }
                break;
        }
    }

    protected override bool AppPageBaseAPIPopOnStartPage()
    {
        switch (APILastCallhandler.APICode)
        {
            case DRWwwManager.API.FRIEND_UPDATESTATUS:
                // A negative ERR_CODE goes to FrindUpdateError and the row stays. Otherwise the
                // row from the last dialog is removed; with three rows, three successful updates
                // take _listCount through 3, 2, 1, 0 and the note text appears after the last.
                if (_updateStatusResult.ERR_CODE < 0)
                {
                    FrindUpdateError(OwnerScreenManager, _updateStatusResult.ERR_CODE);
                }
                else
                {
                    Destroy(_selectObject.gameObject);
                    _listCount--;
                    _grid.repositionNow = true;

                    if (_listCount == 0)
                    {
                        _noteText.SetActive(true);
                    }
                }
                break;
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// Requests the list-row prefab, yields one frame at a time until the load finishes, and only
    /// then calls SetInitComplete.
    /// </summary>
    IEnumerator setup()
    {
        //ユーザーリストオブジェクトリクエスト
        SACB_GetObjectRequest("RES_ID_UIUSERLISTOBJECT", typeof(GameObject));
        while (!SACB_IsPrefabLoadEnd())
        {
            yield return 0;
        }

        SetInitComplete();

        yield return 0;
    }

    void OpenYesNoDialog1(UIUserListObject ulo)
    {
        _selectObject = ulo;
        _requestAnswer = true;

        // The answer handler reads _selectObject when the user answers, not the ulo passed in, so
        // it acts on whichever row was selected last.
        UIPageCommon_YesNoDialog.OpenDialog(
        OwnerScreenManager,
        "確認",
        "フレンド登録をしますか？",
        string.Empty,
        (dialogResult) =>
        {
            if (dialogResult == true)
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("status", 3.ToString());
                if (_requestAnswer)
                {
                    args.Add("target_user_id", _selectObject.Id.ToString());
                }
                else
                {
                    args.Add("target_user_id", _selectObject.Id.ToString());
                }
                AppPageBaseCallWebAPI(DRWwwManager.API.FRIEND_UPDATESTATUS, args);
            }
        });
    }

    void OpenYesNoDialog2(UIUserListObject ulo)
    {
        _selectObject = ulo;
        _requestAnswer = false;

        UIPageCommon_YesNoDialog.OpenDialog(
        OwnerScreenManager,
        "確認",
        "フレンド申請を削除しますか？",
        string.Empty,
        (dialogResult) =>
        {
            if (dialogResult == true)
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                // Delete sends status 0 where register sends status 3; both send the row's Id as
                // target_user_id.
                args.Add("status", 0.ToString());
                if (_requestAnswer)
                {
                    args.Add("target_user_id", _selectObject.Id.ToString());
                }
                else
                {
                    args.Add("target_user_id", _selectObject.Id.ToString());
                }
                AppPageBaseCallWebAPI(DRWwwManager.API.FRIEND_UPDATESTATUS, args);
            }
        });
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
        // Buttons are told apart by their GameObject name; btn_wait opens this same page's
        // resource.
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
                // The manual code is pushed onto SAStackManager before the manual page opens.
                SAStackManager.set("UIPageOther_Manual::ManualCode", "10007");
                OwnerScreenManager.PageOpen("RES_ID_UIPageOther_Manual", true);
                break;
        }
    }

    protected override void UIShowContentTriggerd()
    {
        base.UIShowContentTriggerd();
    }

    protected override bool UITouchEnableTriggerd()
    {
        base.UITouchEnableTriggerd();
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
}
