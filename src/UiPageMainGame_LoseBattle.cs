/*
 * Runs the defeat flow. On init it reports an escape-battle fix message and starts a coroutine
 * that waits for the network and for touch, then decides between time-over and loss from the
 * battle end time. It plays the matching movie over the frame, and after touch returns and all
 * teams are on standby it switches to the result screen with the chosen quest status.
 */
using UnityEngine;
using WeldaNex;

/////////////////////////////////////////////////////////////////
//015 戦闘敗北
/////////////////////////////////////////////////////////////////
public class UIPageMainGame_LoseBattle : UIPageAppBase
{
    //=========================
    // 初期化
    //=========================
    protected override void UIInit()
    {
        SetInitComplete();
        StartCoroutine(CallNextSequence());
        MGManager.SoulBurst.SendFixMessage(AppDef.FIX_MESSAGE.ESCAPE_BATTLE, string.Empty);
    }

    //=========================
    // 更新
    //=========================
    protected override void UIUpdate()
    {
    }

    //=========================
    // 次のシーケンスの呼出
    //=========================
    private System.Collections.IEnumerator CallNextSequence()
    {
        while (MGManager.Network.IsBusy)
        {
            yield return 0;
        }
        while (!IsTouchEnable)
        {
            yield return 0;
        }
        //現在有効なタイムアップを取得
        System.TimeSpan span = MGManager.Battle.getBattleEndTime - System.DateTime.Now;
        // Only a negative remaining span counts as time over: an end time 1500 ms before now gives
        // -1500 and TIME_OVER, while exactly 0 ms still counts as a plain loss.
        bool isTimeOver = (span.TotalMilliseconds < 0);
        //時間切れまたは敗北の演出を表示
        if (isTimeOver)
        {
            MGManager.UI.PageOpenOverFrame("RES_ID_UIPAGECOMMON_TIMEOVERLWFMOVIE");
        }
        else
        {
            MGManager.UI.PageOpenOverFrame("RES_ID_UIPAGECOMMON_LOSELWFMOVIE");
        }
        // One frame passes after the movie is opened before IsTouchEnable is polled again, so the
        // check does not run in the same frame the overlay was opened.
        yield return 0;
        while (!IsTouchEnable)
        {
            yield return 0;
        }
        while (!MGManager.Battle.IsStandby(MGDef.TEAM.ALL))
        {
            yield return 0;
        }
        var questState = (isTimeOver ? AppDef.QUEST_STATUS.TIME_OVER : AppDef.QUEST_STATUS.LOSE);
        // The status enum is sent as an int together with the quest ID; the remaining arguments
        // are null and 0.
        SAUISystemManager.setScreenChange(
            "RES_ID_UISCREENRESULT",
            new UIScreenResult.Sender(MGManager.Battle.API_QuestID, (int) questState, null, 0));
    }

    //=========================
    // ボタンが押された時
    //=========================
    protected override void UIButtonClicked(UIButton btn)
    {
    }
}
