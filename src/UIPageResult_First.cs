/*
 * Decides what follows a finished quest. For either clear state it turns on the result background,
 * plays the result music and requests the reward, sending the quest ID and play statistics. For
 * any other state it requests only the quest details. AppPageBaseAPICallback stores the decoded
 * response both on this page and on the shared sender object. When the page returns to its start,
 * the last API code picks the rank info page or the lose page. That next page reads its data from
 * the sender, so the response must already be stored there.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;
using static DRWwwManager;

public class UIPageResult_First : UIPageAppBase
{
    #region Action
    protected override void UIInit()
    {
        UIScreenResult.Sender sender = GetSenderObject<UIScreenResult.Sender>();
        // Only the two clear states take the reward path; every other quest state is treated as
        // not cleared and takes the quest detail path.
        if (sender.CurrentQuestState == QuestState.QS_CLEAR_FRIEND || QuestState.QS_CLEAR_BATTLE == sender.CurrentQuestState)
        {
            UIScreenResult screenResult = UnityEngine.Object.FindObjectOfType<UIScreenResult>();
            screenResult.setBgEnable(true);
            SAAudioManager.Play("RES_ID_BGM_0008", false, 2f);
            Dictionary<string,string> dic = new Dictionary<string, string>();
            dic.Add("quest_id", sender.CurrentQuestID.ToString());
            // Sends a flag rather than the count: a resign count of 3 becomes "1", and 0 stays
            // "0".
            dic.Add("resign_flg", (AccountManager.QuestResignCnt > 0 ? 1 : 0).ToString());
            dic.Add("combo_cnt", AccountManager.QuestComboCnt.ToString());
            dic.Add("cancel_cnt", AccountManager.QuestCancelCnt.ToString());
            dic.Add("survival_chara_cnt", sender.SurvivalCharaCnt.ToString());
            // The matching response is handled in AppPageBaseAPICallback, which switches on this
            // same API code.
            AppPageBaseCallWebAPI(API.MAINGAME_GET_REWARD, dic);
            
        }
        else
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("quest_id", sender.CurrentQuestID.ToString());
            AppPageBaseCallWebAPI(API.MAINGAME_GET_QUESTDETAIL, dic);
        }
        // Init is marked complete as soon as the request is issued; it does not wait for the
        // response.
        SetInitComplete();
    }

    private API_maingame_getReward.result _rewardAPIResult = null;
    private API_maingame_getQuestDetail.result _rewardAPIResultLose = null;
    /// <summary>
    /// The sender is null-checked here but not in UIInit, so a missing sender only skips the
    /// hand-off in this method.
    /// </summary>
    protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
    {
        AppDebug.Log("AppPageBaseAPICallback() : " + handle.APICode + " <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
        UIScreenResult.Sender sender = GetSenderObject<UIScreenResult.Sender>();
        switch (handle.APICode)
        {
            case API.MAINGAME_GET_REWARD:
                _rewardAPIResult = header.getResult<API_maingame_getReward.result>();
                if (sender != null) { sender.APIResult = _rewardAPIResult; }
                break;
            case API.MAINGAME_GET_QUESTDETAIL:
                _rewardAPIResultLose = header.getResult<API_maingame_getQuestDetail.result>();
                if (sender != null) { sender.APIResultLose = _rewardAPIResultLose; }
                break;
        }
        AppDebug.Log("AppPageBaseAPICallback()_ : " + handle.APICode + " <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
    }

    protected override bool AppPageBaseAPIPopOnStartPage()
    {
        AppDebug.Log("AppPageBaseAPIPopOnStartPage()");
        UIScreenResult.Sender sender = GetSenderObject<UIScreenResult.Sender>();
        // The code of the last request decides the next page; any other code opens nothing. Every
        // path returns false.
        switch (APILastCallhandler.APICode)
        {
            case API.MAINGAME_GET_REWARD:
                OwnerScreenManager.PageOpen("RES_ID_UIPAGERESULT_RANKINFO", GetSenderObject<UIScreenResult.Sender>());
                break;
            case API.MAINGAME_GET_QUESTDETAIL:
                OwnerScreenManager.PageOpen("RES_ID_UIPAGERESULT_LOSE", GetSenderObject<UIScreenResult.Sender>());
                break;
        }

        return false;
    }

    protected override bool isPopPageOnStartPage()
    {
        return base.isPopPageOnStartPage();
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
    }
    #endregion
}
