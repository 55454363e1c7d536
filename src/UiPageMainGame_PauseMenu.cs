/*
 * Pause menu during battle. The quit label and the confirmation dialog text differ between raid
 * and normal battles, and both dialogs route into Confirmationg. A yes counts a resignation, saves
 * the evaluation state and returns to the map screen; a no, like the resume button, closes the
 * page. The evaluation button stores its settings in SAStackManager before opening the evaluation
 * list.
 */
using UnityEngine;
using WeldaNex;

/////////////////////////////////////////////////////////////////
//015 ポーズメニュー
/////////////////////////////////////////////////////////////////
public class UIPageMainGame_PauseMenu : UIPageAppBase
{
    //=========================
    // 編集情報
    //=========================
    [SerializeField]private UILabel _labelQuitButton;
    
    //=========================
    // 初期化
    //=========================
    protected override void UIInit()
    {
        // The label text is fixed once at init, chosen by IsRaidBattle.
        _labelQuitButton.text = MGManager.Battle.IsRaidBattle ? "一時撤退" : "ギブアップ";
        SetInitComplete();
    }

    //=========================
	// ボタンが押された
	//=========================
	protected override void UIButtonClicked(UIButton btn)
    {
        // Buttons are matched by GameObject name using separate ifs, so a name that matches none
        // of them does nothing.
        if (btn.name == "btResumeBattle")
        {
            //戦闘再開
        	MGManager.UI.BackPage();
        }
        if (btn.name == "btEndBattle")
        {
            if (!MGManager.Battle.IsRaidBattle)
            {
                UIPageCommon_YesNoDialog.OpenDialog(MGManager.UI,
                    "ギブアップの確認",
                    "戦闘状況はリセットされます　ギブアップしますか？",
                    string.Empty,
                    Confirmationg,
                    string.Empty,
                    string.Empty);
            }
            else
            {
                //戦闘終了、APは戻らないが再度戦闘可能
                string message = "一時撤退しますか？\n(戦闘に復帰するには再度ＡＰが必要になります)";
                // The appended note is wrapped in a color tag that closes with [-].
                message += "\n\n[aaaaaa]※こちらから「一時撤退」を行うと\nバトル評価「あきらめない」は未達成となります[-]";
                UIPageCommon_YesNoDialog.OpenDialog(MGManager.UI,
                    "一時撤退の確認",
                    message,
                    string.Empty,
                    Confirmationg,
                    string.Empty,
                    string.Empty);
            }
        }
        if (btn.name == "btEvaluation")
        {
            //バトル評価一覧を表示
            var infoType = MGManager.Battle.IsRaidBattle ? UIPageCommon_EvaluationList.INFO_TYPE.RAID : UIPageCommon_EvaluationList.INFO_TYPE.NORMAL;
            // The info type follows the battle kind and the button flag is stored as false; both
            // are set before the list page is opened.
            SAStackManager.set("STACK_EVALUATION_INFO_TYPE", infoType);
            SAStackManager.set("STACK_EVALUATION_BTN_ENABLE", false);
            OwnerScreenManager.PageOpen("RES_ID_UIPAGECOMMON_EVALUATIONLIST", true);
        }
    }

    //=========================
    // 撤退確認
    //=========================
    void Confirmationg(bool dialogResult)
    {
        // On yes, the resignation count is incremented before the evaluation state is saved and
        // the screen changes.
        if (dialogResult)
        {
            //撤退用のクエスト情報を登録
            AccountManager.QuestResignCnt++;
            //クエスト評価情報を保存
            MGManager.saveQuestEvaluationState();
            //マップに戻る
            SAUISystemManager.setScreenChange("RES_ID_UISCREENMAP");
        }
        else
        {
            //戦闘再開
            MGManager.UI.BackPage();
        }
    }

    protected override void UIUpdate()
    {
        base.UIUpdate();
    }
}
