/*
 * Tutorial battle start. GameStartMain builds the background, wave data, players and enemies in
 * one pass, waits for standby, reveals the living players, starts the observer and completes init.
 * The observer waits for touch and an idle UI, stores in SAStackManager the talk JSON resource
 * chosen by the Sender's tutorial state, opens the tutorial page and sets _isPlayEnd. When the
 * page is later popped with that flag set, the tutorial step is advanced and the screen switches
 * to the tutorial screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/////////////////////////////////////////////////////////////////
//013 メイン開始
/////////////////////////////////////////////////////////////////
public class UIPageMainGame_StartTutorialBattle : UIPageMainGame_StartBattleBase
{
	/// <summary>
	/// Set only after the tutorial page has been opened; it gates step progression in
	/// isPopPageOnStartPage.
	/// </summary>
	private bool _isPlayEnd = false;
	/// <summary>
	/// Maps each of ten tutorial states to a talk JSON resource name; it is filled once in the
	/// constructor.
	/// </summary>
	readonly Dictionary<UIPageTutorial_Top.TUTORIAL_STATE, string> tutorialTalkData ;
    public UIPageMainGame_StartTutorialBattle ()
    {
        // Add throws on a duplicate key, so each state may appear only once.
        var d = new Dictionary<UIPageTutorial_Top.TUTORIAL_STATE, string>();
        d.Add(UIPageTutorial_Top.TUTORIAL_STATE.STEP_30_BATTLE,			"talk_tutorial_300_battle_json");
        d.Add(UIPageTutorial_Top.TUTORIAL_STATE.STEP_40_BATTLE,			"talk_tutorial_400_battle_json");
        d.Add(UIPageTutorial_Top.TUTORIAL_STATE.STEP_41_BATTLE,			"talk_tutorial_410_battle_json");
        d.Add(UIPageTutorial_Top.TUTORIAL_STATE.STEP_101_BATTLE,		"talk_tutorial_1010_battle_json");

        d.Add(UIPageTutorial_Top.TUTORIAL_STATE.STEP_111_BATTLE,		"talk_tutorial_1110_battle_json");
        d.Add(UIPageTutorial_Top.TUTORIAL_STATE.STEP_122_BATTLE, 		"talk_tutorial_1220_battle_json");
        d.Add(UIPageTutorial_Top.TUTORIAL_STATE.STEP_124_BATTLE, 		"talk_tutorial_1240_battle_json");
        d.Add(UIPageTutorial_Top.TUTORIAL_STATE.STEP_132_BATTLE, 		"talk_tutorial_1320_battle_json");
        d.Add(UIPageTutorial_Top.TUTORIAL_STATE.STEP_151_BATTLE, 		"talk_tutorial_1510_battle_json");
        d.Add(UIPageTutorial_Top.TUTORIAL_STATE.STEP_990_FINISHED, 		"talk_tutorial_101_battle_json");

        tutorialTalkData = d;
    }

    //=========================
	// メインゲームスタート
	//=========================
	protected override IEnumerator GameStartMain(){
        //Waveはがす
        MGManager.ResetWaveRoot();
		//MG背景系を生成
		MGManager.Wave.CreateBGObject();
        //Wave情報の構築
        MGManager.Wave.DecodeCurrentWaveEnemyParam();
		//プレイヤー系を生成
		MGManager.Wave.CreatePlayerWork();
		//Enemy系を生成
		MGManager.Wave.CreateEnemyWork();
		//すべてのチームが待機になるまで待つ
		while (!MGManager.Battle.IsStandby(MGDef.TEAM.ALL))
		{
		    yield return 0;
		}
		//生成メンバー表示
	    foreach(MGChrParam prm in MGManager.Battle.Players)
	    {
            if (prm.IsDead) {
                //既に死亡しているようなので表示だけ切る
                continue;
            }
            prm.Motion.setForceHide(false);
            //覚醒エフェクト
			((MGUnitMotionSS5)prm.Motion).setArousalEffectState(0 != prm.Master.IS_AROUSAL, prm.Master.ATTRIBUTE_CODE);
        }

		// The observer is started before init completes, but it first waits for touch.
		StartCoroutine(CheckOvserver());
        //チュートリアルはここで初期化完了としておく
        SetInitComplete();
	}

	//=========================
	// 開始後の監視
	//=========================
    private IEnumerator CheckOvserver()
    {
        //カメラ移動終了まで待つ
        while (!IsTouchEnable)
            yield return 0;

        yield return 0;
        //UIが待機状態になるまで待つ
        while (!MGManager.UI.IsStateIdle)
        {
            yield return 0;
        }
            
        // Without a Sender no talk key is stored, but the tutorial page is still opened.
        var sender = GetSenderObject<UIScreenMainGame.Sender>();
        if (sender != null)
        {
            // A state missing from the table makes the indexer throw KeyNotFoundException before
            // the page opens.
            SAStackManager.set("UIPageCommon_Talk::talkJsonResID", tutorialTalkData[sender.State]);
        }
        
        //「TutorialList_チュートリアル　バトル　説明」
        MGManager.UI.PageOpenOverFrame("RES_ID_UIPAGEMAINGAME_TUTORIAL");
        _isPlayEnd = true;
    }

    //=========================
	// ボタンが押された時
	//=========================
	protected override void UIButtonClicked(UIButton btn)
	{
	}
	
	//=========================
	// ページが終了する時
	//=========================
	protected override bool isPopPageOnStartPage(){
		//終了状態演出で終了したならここでステップを終了させておく
		if (_isPlayEnd) {
			// Step progress and the screen change need both _isPlayEnd and a Sender; the base
			// result is returned in every case.
			var sender = GetSenderObject<UIScreenMainGame.Sender>();
			if( sender != null ){
				//ステップを終了させる
				UIPageTutorial_Top.ProgressTutorialStep(sender.State);
				//スクリーンチェンジ
				SAUISystemManager.setScreenChange("RES_ID_UIScreenTutorial");
			}
		}
		return base.isPopPageOnStartPage();
	}
}
