/*
 * On the ranking screen, UIInit clears the stacked result, requests entries with offset 0 and
 * limit 50, and starts a coroutine. Setup completes only after the frame manager is idle and the
 * success callback has stored the result. The callback also publishes that result on the stack
 * under "STACK_RANKING_INFO_RESULT" for other code.
 */
using UnityEngine;
using System.Collections;
using DeviceKit.MiniJSONLib;
using System.Collections.Generic;

using WeldaNex;
using P31RestKit;

public class UIScreenRanking : UIScreenAppBase
{
    private API_ranking_getRankingInfo.result _rankingInfoResult;
    

    //===============================================================
    //  Init
    //===============================================================

    protected override void UIInit()
    {
        // Cleared first, so readers never see a result from an earlier visit before the new reply
        // arrives.
        SAStackManager.set("STACK_RANKING_INFO_RESULT", null);

        //APIリクエスト
        //メッセージを作成
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {"rank_div", "-1"},
            {"offset", "0"},
            {"limit", "50"}
        };

        // Sent without waiting; the coroutine below polls for the reply.
        DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.RANKING_INFO, APICallbackFunc, parameters);

        // 初期化終了
        base.StartCoroutine(LoadEndWait());
    }

    private IEnumerator LoadEndWait()
    {
        while (!GetComponent<SAUIOverFrameManager>().IsStateIdle)
        {
            yield return 0;
        }

        // リクエスト応答待ち
        while (_rankingInfoResult == null)
        {
            yield return 0;
        }

        // セットアップ終了
        SetInitComplete();
        yield return 0;
    }

    protected override void APISuccessCallback(DRWwwBase.Header header)
    {
        // The field ends the wait loop, and the stack copy shares the result with other code.
        _rankingInfoResult = header.getResult<API_ranking_getRankingInfo.result>();
        SAStackManager.set("STACK_RANKING_INFO_RESULT", _rankingInfoResult);
    }
}
