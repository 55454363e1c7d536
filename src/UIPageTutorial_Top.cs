/*
 * Runs the tutorial as a step machine. The current step is stored as an enum member name in
 * AccountManager.TutorialStep. This start page reports that step to a tracking API, waits for the
 * reply, opens the page or screen for the step, and advances the step when that child page
 * returns. UIUpdate drives curState through these phases only while no open request is pending and
 * the screen manager is idle. On success, replies for gacha and formation steps are unpacked into
 * stack entries; on error, the report is sent again. ProgressTutorialStep and
 * GetCurrentTutorialStep are static and are also called from the map pages.
 */
using UnityEngine;
using System.Collections.Generic;
using DeckData = API_formation_getList.deckInfo;
using FolderData = API_formation_getList.folderInfo;
using CharaData = API_deck_create.cardInfo;

public class UIPageTutorial_Top : UIPageAppBase
{
    /// <summary>
    /// Phases of this page, changed by UIUpdate, APISuccessCallback, Error and
    /// isPopPageOnStartPage.
    /// </summary>
    public enum STATE
    {
        WAIT_FOR_SEND_KPI,
        WAIT_FOR_SEND_KPI_FINISHED,
        WAIT_FOR_MOVE_PAGE,
        WAIT_FOR_BACK_CHILD_PAGE,
        WAIT_FOR_MOVE_NEXT_TUTORIAL_STEP,
    }

    /// <summary>
    /// The numeric values are the step codes sent in the report and used in talk JSON IDs. Play
    /// order comes from getNextStep, not from this declaration order. Member names are stored as
    /// text and parsed back, and their _BATTLE, _MAP and _TALK parts select the page type, so
    /// renaming a member changes both.
    /// </summary>
    public enum TUTORIAL_STATE
    {
        STEP_00_INITIAL = 1,            //最初
        STEP_10_TALK1 = 100,
        STEP_10_TALK2 = 110,
        STEP_21_TALK = 210,
        STEP_30_BATTLE = 300,           //バトル1
        STEP_31_TALK = 310,
        STEP_40_BATTLE = 400,           //バトル2(赤成功)
        STEP_41_BATTLE = 410,           //バトル2(赤失敗)
        STEP_50_GACHA = 500,
        STEP_60_FORMATION = 600,
        STEP_70_TALK = 700,
        STEP_100_MAP = 1000,
        STEP_101_BATTLE = 1010,         //バトル3
        STEP_110_MAP = 1100,
        STEP_111_BATTLE = 1110,
        STEP_120_MAP = 1200,
        STEP_121_TALK = 1210,
        STEP_122_BATTLE = 1220,
        STEP_124_BATTLE = 1240,
        STEP_130_TALK = 1300,
        STEP_131_MAP = 1310,
        STEP_132_BATTLE = 1320,         //バトル10
        STEP_150_MAP = 1500,
        STEP_151_BATTLE = 1510,
        STEP_152_TALK = 1520,
        STEP_160_GACHA = 1600,          //無料ガチャ(ツバサチケット)
        STEP_161_TALK = 1610,
        STEP_10_TALK3 = 120,
        STEP_20_BATTLE = 200,
        STEP_71_TALK = 710,
        STEP_72_TALK = 720,
        STEP_990_FINISHED = 9900,       //完了
    }

    /// <summary>
    /// Keys for handing tutorial data to other screens through the stack manager.
    /// </summary>
    public const string STACK_KEY_FORMATION_DATA = "UIPageTutorsialTop::TutorialFormation";
    public const string STACK_KEY_FORMATION_CHARA_DATA = "UIPageTutorsialTop::TutorialFormation_Chara";
    public const string STACK_KEY_FORMATION_EQUIP_DATA = "UIPageTutorsialTop::TutorialFormation_Equip";
    public const string STACK_KEY_GACHA_DATA = "UIPageTutorsialTop::TutorialGacha";
    public const string STACK_KEY_GACHA_RESULT_DATA = "UIPageTutorsialTop::TutorialGachaResult";
    public const string STACK_KEY_QUEST_DATA = "UIPageTutorsialTop::TutorialQuest";
    public const string STACK_KEY_QUEST_NO = "UIPageTutorsialTop::TutorialQuestNo";
    public const string STACK_KEY_GACHA_MULTI_RESULT_DATA = "UIPageTutorsialTop::TutorialGachaResultMulti";


    public const TUTORIAL_STATE START_STEP = TUTORIAL_STATE.STEP_00_INITIAL;
    public const TUTORIAL_STATE FINAL_STEP = TUTORIAL_STATE.STEP_990_FINISHED;

    [SerializeField, WeldaNex.Disable]
    private STATE curState = STATE.WAIT_FOR_SEND_KPI;

    /// <summary>
    /// UIの初期化
    /// </summary>
    protected override void UIInit () 
    {
        SetInitComplete();

        curState = STATE.WAIT_FOR_SEND_KPI;

        TUTORIAL_STATE currentStep = GetCurrentTutorialStep();
        // These steps are advanced at once, before the first report. The four extra steps all map
        // to STEP_10_TALK1 in getNextStep, and STEP_00_INITIAL's successor in the list is also
        // STEP_10_TALK1.
        switch (currentStep)
        {
            case UIPageTutorial_Top.TUTORIAL_STATE.STEP_00_INITIAL:
            case UIPageTutorial_Top.TUTORIAL_STATE.STEP_10_TALK3:
            case UIPageTutorial_Top.TUTORIAL_STATE.STEP_20_BATTLE:
            case UIPageTutorial_Top.TUTORIAL_STATE.STEP_71_TALK:
            case UIPageTutorial_Top.TUTORIAL_STATE.STEP_72_TALK:
                ProgressTutorialStep(currentStep);
                break;
        }
    }

    /// <summary>
    /// スタックページがあるかどうか
    /// </summary>
    /// <returns>スタックページがあるならTrue</returns>
    protected override bool isPopPageOnStartPage()
    {
        // A resume while a child page was open means that step is done, so the next UIUpdate
        // advances the step.
        if (curState == STATE.WAIT_FOR_BACK_CHILD_PAGE)
            curState = STATE.WAIT_FOR_MOVE_NEXT_TUTORIAL_STEP;
        return false;
    }

    /// <summary>
    /// UIの更新処理
    /// </summary>
    protected override void UIUpdate() 
    {
        base.UIUpdate();
        // Every state change waits until no open request is pending and the screen manager is
        // idle.
        if (WeldaNex.SAUISystemManager.IsExecOpenReqest || OwnerScreenManager.IsStateIdle == false)
            return;

        switch (curState)
        {
            case STATE.WAIT_FOR_SEND_KPI:
                // The report is sent once. The state then waits for APISuccessCallback or Error to
                // change it.
                SendTutorialProgress((int)GetCurrentTutorialStep(), 0);
                curState = STATE.WAIT_FOR_SEND_KPI_FINISHED;
                break;
            case STATE.WAIT_FOR_SEND_KPI_FINISHED:
                break;
            case STATE.WAIT_FOR_MOVE_PAGE:
                // Opens the step's page or screen once, then waits for isPopPageOnStartPage to
                // record the return.
                _MoveNextTutorialPage();
                curState = STATE.WAIT_FOR_BACK_CHILD_PAGE;
                break;
            case STATE.WAIT_FOR_BACK_CHILD_PAGE:
                break;
            case STATE.WAIT_FOR_MOVE_NEXT_TUTORIAL_STEP:
                ProgressTutorialStep(GetCurrentTutorialStep());
                // After advancing, the cycle starts over by reporting the new step.
                curState = STATE.WAIT_FOR_SEND_KPI; 
                break;
        }
    }

    /// <summary>
    /// Returns the step that follows curState in play order. The four extra steps return
    /// STEP_10_TALK1. Any other step is found by a linear search: STEP_31_TALK sits at index 5, so
    /// the result is STEP_40_BATTLE at index 6. If a step is absent, index ends equal to Length.
    /// </summary>
    private static TUTORIAL_STATE getNextStep(TUTORIAL_STATE curState)
    {
        TUTORIAL_STATE[] stateList = new TUTORIAL_STATE[]
        {
            TUTORIAL_STATE.STEP_00_INITIAL,
            TUTORIAL_STATE.STEP_10_TALK1,
            TUTORIAL_STATE.STEP_10_TALK2,
            TUTORIAL_STATE.STEP_21_TALK,
            TUTORIAL_STATE.STEP_30_BATTLE,
            TUTORIAL_STATE.STEP_31_TALK,
            TUTORIAL_STATE.STEP_40_BATTLE,
            TUTORIAL_STATE.STEP_41_BATTLE,
            TUTORIAL_STATE.STEP_50_GACHA,
            TUTORIAL_STATE.STEP_60_FORMATION,
            TUTORIAL_STATE.STEP_70_TALK,
            TUTORIAL_STATE.STEP_100_MAP,
            TUTORIAL_STATE.STEP_101_BATTLE,
            TUTORIAL_STATE.STEP_110_MAP,
            TUTORIAL_STATE.STEP_111_BATTLE,
            TUTORIAL_STATE.STEP_120_MAP,
            TUTORIAL_STATE.STEP_121_TALK,
            TUTORIAL_STATE.STEP_122_BATTLE,
            TUTORIAL_STATE.STEP_124_BATTLE,
            TUTORIAL_STATE.STEP_130_TALK,
            TUTORIAL_STATE.STEP_131_MAP,
            TUTORIAL_STATE.STEP_132_BATTLE,
            TUTORIAL_STATE.STEP_150_MAP,
            TUTORIAL_STATE.STEP_151_BATTLE,
            TUTORIAL_STATE.STEP_160_GACHA,
            TUTORIAL_STATE.STEP_161_TALK,
            TUTORIAL_STATE.STEP_990_FINISHED
        };

        switch (curState)
        {
            case TUTORIAL_STATE.STEP_10_TALK3:
            case TUTORIAL_STATE.STEP_20_BATTLE:
            case TUTORIAL_STATE.STEP_71_TALK:
            case TUTORIAL_STATE.STEP_72_TALK:
                return TUTORIAL_STATE.STEP_10_TALK1;
        }

        int index = 0;
        foreach (TUTORIAL_STATE state in stateList)
        {
            if (curState == state) break;
            index++;
        }

        // index + 1 must be a valid position. This covers both the last entry and a step that was
        // not found, and both cases log an error and return STEP_990_FINISHED.
        if (stateList.Length <= index + 1)
        {
            AppDebug.LogError("想定外のステップを取得しました step="+ curState+", "+curState.ToString() + " (len="+stateList.Length+", offset="+index+")");
            return TUTORIAL_STATE.STEP_990_FINISHED;
        }
        return stateList[index + 1];
    }

    /// <summary>
    /// KPI送信
    /// </summary>
    /// <param name="pos">チュートリアルステップ</param>
    public void SendTutorialProgress(int pos, int subPos)
    {
        // The step code goes in cda1 and subPos goes in cdb1; the other entries are fixed values.
        Dictionary<string, string> scetchParams = new Dictionary<string, string>()
        {
            {"anum","1"},
            {"adiv1","10"},
            {"cda1",pos.ToString()},
            {"cdb1",subPos.ToString()},
            {"o1","0"}
        };
        // The reply arrives in APISuccessCallback or Error, and each of them moves curState on.
        CallWebAPI(DRWwwManager.API.TRACKING_ACT, scetchParams);
    }

    /// <summary>
    /// 通信成功を受けて(通信時はStatus::Sending)
    /// </summary>
	protected override void APISuccessCallback(DRWwwBase.Header header)
    {
        // For gacha and formation steps the reply also carries tutorial data. It is stored on the
        // stack here, before the next UIUpdate opens that step's screen.
        switch (GetCurrentTutorialStep())
        {
            case TUTORIAL_STATE.STEP_50_GACHA:
                {
                    API_gacha_getList.result gachaData;
                    API_item_getList.charaInfo resultData;
                    GetTutorialGachaInfo(header, out gachaData, out resultData);
                    WeldaNex.SAStackManager.set(STACK_KEY_GACHA_DATA, gachaData);
                    WeldaNex.SAStackManager.set(STACK_KEY_GACHA_RESULT_DATA, resultData);
                }   
                break;
            case TUTORIAL_STATE.STEP_60_FORMATION:
                {
                    API_formation_getList.result formationData = GetTutorialFormationInfo(header);
                    WeldaNex.SAStackManager.set(STACK_KEY_FORMATION_DATA, formationData);
                }
                break;
            case TUTORIAL_STATE.STEP_160_GACHA:
                {
                    API_gacha_getList.result gachaData;
                    API_item_getList.charaInfo resultData;
                    GetTutorialGachaInfo(header, out gachaData, out resultData);
                    // Both gacha steps read tutorial_gachaData and tutorial_gachaResultItem.
                    // STEP_160_GACHA also reads tutorial_gachaResultData, binds it into a gacha
                    // execute result, and stores its gachaResult by type rather than under a named
                    // key.
                    if (!header._result.ContainsKey("tutorial_gachaResultItem"))
                        AppDebug.LogError(" 応答データが不正です[11]");
                    WeldaNex.SAStackManager.set(STACK_KEY_GACHA_DATA, gachaData);
                    WeldaNex.SAStackManager.set(STACK_KEY_GACHA_RESULT_DATA, resultData);

                    Dictionary<string, object> responseData = header._result["tutorial_gachaResultData"] as Dictionary<string, object>;
                    API_gacha_execute.result executeData = new API_gacha_execute.result();
                    DRWwwBase.bindData(responseData, executeData);
                    WeldaNex.SAStackManager.set<API_gacha_execute.gachaResult>(executeData.gachaResult);
                }
                break;
        }
        AppDebug.Log("KPI報告が完了しました Tutorial_Top");
        // Any success, including steps with no extra data, lets UIUpdate open the next page.
        curState = STATE.WAIT_FOR_MOVE_PAGE;
    }

    /// <summary>
    ///失敗後復帰
    /// </summary>
    protected override void Error()
    {
        // Going back to WAIT_FOR_SEND_KPI makes UIUpdate send the same report again once the
        // screen is idle.
        curState = STATE.WAIT_FOR_SEND_KPI;
    }

    /// <summary>
    /// チュートリアル遷移制御
    /// </summary>
    /// <param name="baseState">推移するステート</param>
    public static TUTORIAL_STATE ProgressTutorialStep(TUTORIAL_STATE baseState)
    {
        // Only writes the next step's name and returns that step; it opens no page. For
        // STEP_30_BATTLE the stored text becomes STEP_31_TALK.
        TUTORIAL_STATE curTutorialState = getNextStep(baseState);

        AppDebug.Log("*********** チュートリアル 画面遷移制御 prevState=" + baseState + "(" + (int)baseState + ")  -> curTutorialState=" + curTutorialState.ToString());

        // Stored as the member name rather than the number, because GetCurrentTutorialStep parses
        // the name back.
        AccountManager.TutorialStep = curTutorialState.ToString();
        return curTutorialState;
    }

    /// <summary>
    /// 現在のチュートリアルステップを返す
    /// </summary>
    public static TUTORIAL_STATE GetCurrentTutorialStep()
    {
        // Enum.Parse throws if the stored text is not a member name of TUTORIAL_STATE.
        return (TUTORIAL_STATE)System.Enum.Parse(typeof(TUTORIAL_STATE), AccountManager.TutorialStep);
    }


    /// <summary>
    /// Clears the three tutorial flags and hides the talk skip button first, so only the branch
    /// taken below sets a flag or shows the button. Steps with their own case open fixed pages or
    /// screens. The rest are routed by their name: _BATTLE opens the main game screen with the step
    /// as sender state, _MAP opens the tutorial map screen, and _TALK opens the talk page with an
    /// ID built from the step number, so STEP_21_TALK gives talk_tutorial_210_talk_json.
    /// </summary>
    private void _MoveNextTutorialPage()
    {
        //チュートリアルガチャは一回しか引けないのでスタックを破壊してfalseにしておく
        WeldaNex.SAStackManager.set("UIPageTutorialTop::isGachaTutorial", false);
        WeldaNex.SAStackManager.set("UIPageTutorialTop::isFormationTutorial", false);
        WeldaNex.SAStackManager.set("UIPageTutorialTop::isCharaEquipmentTutorial", false);
        WeldaNex.SAStackManager.set("UIPageCommon_Talk::isHideSkipButton", true);

        TUTORIAL_STATE curState = GetCurrentTutorialStep();

        switch (curState)
        {
            case TUTORIAL_STATE.STEP_10_TALK1:
                OwnerScreenManager.PageOpen("RES_ID_UIPAGETUTORIAL_PROLOGUE");
                break;
            case TUTORIAL_STATE.STEP_50_GACHA:
                WeldaNex.SAStackManager.set("UIPageTutorialTop::isGachaTutorial", true);
                WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UIScreenGacha");
                break;
            case TUTORIAL_STATE.STEP_160_GACHA:
                WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UIScreenTutorialGacha");
                break;
            case TUTORIAL_STATE.STEP_60_FORMATION:   
                WeldaNex.SAStackManager.set("UIPageTutorialTop::isFormationTutorial", true);
                
                WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UIScreenCharaFormation");
                break;
            case TUTORIAL_STATE.STEP_990_FINISHED:
                // The final step leaves the tutorial for the my page screen.
                WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UIScreenMyPage");
                break;
            default:
                // _BATTLE is tested first, so a name containing more than one of these parts is
                // routed as a battle.
                if (curState.ToString().Contains("_BATTLE"))//バトル系ステップ
                {
                    UIScreenMainGame.Sender sender = new UIScreenMainGame.Sender();
                    sender.State = GetCurrentTutorialStep();
                    WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UISCREENMAINGAME", sender);
                }
                else if (curState.ToString().Contains("_MAP"))//マップ(フロントページ系)ステップ
                {
                    WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UISCREENTUTORIALMAP");
                }
                else if (curState.ToString().Contains("_TALK"))//会話系ステップ
                {
                    WeldaNex.SAStackManager.set("UIPageCommon_Talk::isHideSkipButton", false);//スキップボタンはここからだしちゃおう
                    WeldaNex.SAStackManager.set("UIPageCommon_Talk::talkJsonResID", "talk_tutorial_" + (int)curState + "_talk_json");
                    OwnerScreenManager.PageOpen("RES_ID_UIPageCommon_Talk");
                }
                else
                {
                    AppDebug.LogError("想定外の状態です state=" + GetCurrentTutorialStep());
                }
                break;
        }
    }

    /// <summary>
    /// ガチャレスポンスの取得
    /// </summary>
    private void GetTutorialGachaInfo(DRWwwBase.Header header, out API_gacha_getList.result gachaInfo, out API_item_getList.charaInfo gachaResultItem)
    {
        // Binds tutorial_gachaData into a gacha list result and tutorial_gachaResultItem into a
        // character info. The checks here only log errors and do not stop the binding that
        // follows.
        if (header._result == null)
            AppDebug.LogError(" 応答データにresultが有りません");

        if (!header._result.ContainsKey("tutorial_gachaData"))
            AppDebug.LogError(" 応答データが不正です[10]");

        Dictionary<string, object> responseData = header._result["tutorial_gachaData"] as Dictionary<string, object>;
        gachaInfo = new API_gacha_getList.result();
        DRWwwBase.bindData(responseData, gachaInfo);
        if (gachaInfo.gachaList.Count <= 0)
            AppDebug.LogError(" チュートリアル用ガチャの数が不正です[1]" + gachaInfo.gachaList.Count);
        if (gachaInfo.ticketItemList.Count <= 0)
            AppDebug.LogError(" チュートリアル用ガチャチケットの数が不正です[2]" + gachaInfo.ticketItemList.Count);

        if (!header._result.ContainsKey("tutorial_gachaResultItem"))
            AppDebug.LogError(" 応答データが不正です[11]");

        responseData = header._result["tutorial_gachaResultItem"] as Dictionary<string, object>;
        gachaResultItem = new API_item_getList.charaInfo();
        DRWwwBase.bindData(responseData, gachaResultItem);
        // When the item carries ITEM_GROUP_CODE, that text is parsed as an integer and copied into
        // FOLDER_CODE after binding.
        if (responseData.ContainsKey("ITEM_GROUP_CODE"))
        {
            gachaResultItem.FOLDER_CODE = int.Parse(responseData["ITEM_GROUP_CODE"] as string);
        }
    }

    private API_formation_getList.result GetTutorialFormationInfo(DRWwwBase.Header header)
    {
        // Binds tutorial_formationData into a formation list result. Empty deck or folder lists
        // are logged but the result is still returned.
        if (!header._result.ContainsKey("tutorial_formationData"))
            AppDebug.LogError(" 応答データが不正です[20]");

        Dictionary<string, object> responseData = header._result["tutorial_formationData"] as Dictionary<string, object>;

        API_formation_getList.result formationInfo = new API_formation_getList.result();
        DRWwwBase.bindData(responseData, formationInfo);

        if (formationInfo.deckInfoList.Count <= 0)
            AppDebug.LogError(" チュートリアル用編成の数が不正です[1]" + formationInfo.deckInfoList.Count);

        if (formationInfo.folderInfoList.Count <= 0)
            AppDebug.LogError(" チュートリアル用編成の数が不正です[2]" + formationInfo.folderInfoList.Count);

        return formationInfo;
    }

	/// <summary>
	/// ボタンが押された時の処理
	/// </summary>
	/// <param name="btn">Button.</param>
	protected override void UIButtonClicked ( UIButton btn ) 
    {

	}
}
