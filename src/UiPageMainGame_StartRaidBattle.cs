/*
 * Raid battle start. GameStartMain rebuilds the wave, players and background, waits for standby,
 * reveals the living players and completes init, then waitAnimationEnd runs the opening. That
 * coroutine waits for an idle UI, opens the raid start animation with the boss file path and fades
 * the UI in with the alpha tween. For trigger battles it also opens the rescue menu, and only then
 * does it create the enemies and open the main page.
 */
using UnityEngine;
using System.Collections;

/////////////////////////////////////////////////////////////////
//013 レイド戦開始
/////////////////////////////////////////////////////////////////
public class UIPageMainGame_StartRaidBattle : UIPageMainGame_StartBattleBase
{
    //=========================
    //編集情報
    //=========================
    [SerializeField]private TweenAlpha  _twAlpha;

    //
    //初期化
    private bool _isAlphaEnd;

	//=========================
	// アルファ演出終了
	//=========================
	private void onAlphaEnd(){
		// Set by the tween's finished callback; waitAnimationEnd polls it.
		_isAlphaEnd = true;
	}

    //=========================
	// メインゲームスタート
	//=========================
	protected override IEnumerator GameStartMain(){
        //Waveはがす
        MGManager.ResetWaveRoot();
        //Wave情報の構築
        MGManager.Wave.DecodeCurrentWaveEnemyParam();
		//プレイヤー系を生成
		MGManager.Wave.CreatePlayerWork();

		//MG背景系
		MGManager.Wave.CreateBGObject();
		//すべてのチームが待機になるまで待つ
		while (!MGManager.Battle.IsStandby(MGDef.TEAM.ALL))
		{
		    yield return 0;
		}
		//生成メンバー表示
	    foreach(MGChrParam prm in MGManager.Battle.Players)
	    {
            // Dead players are skipped, so only living players are un-hidden and get the arousal
            // effect.
            if (prm.IsDead)
            {
                //既に死亡しているようなので表示だけ切る
                continue;
            }
            // setArousalEffectState receives true when IS_AROUSAL is non-zero, along with the
            // unit's attribute code; Motion must be an MGUnitMotionSS5 or the cast throws.
            prm.Motion.setForceHide(false);
            //覚醒エフェクト
            ((MGUnitMotionSS5)prm.Motion).setArousalEffectState(0 != prm.Master.IS_AROUSAL, prm.Master.ATTRIBUTE_CODE);
        }

        //初期化完了
    	SetInitComplete();
		//開始演出実行
    	StartCoroutine(waitAnimationEnd());
	}


    //=========================
    // アニメ終了待ち
    //=========================
    private IEnumerator waitAnimationEnd()
    {
        //メインページ表示準備
        while (!MGManager.UI.IsStateIdle)
        {
            yield return null;
        }
        //敵情報を開始用に取得
        var sender = new UIPageMainGame_StartRaidAnime.Sender();
        // The boss's EnemyInfo.FILE_PATH supplies the enemy image for the start animation.
        sender.FilePath = MGManager.Battle.BossParam.EnemyInfo.FILE_PATH;
        //ポップアップ
        MGManager.UI.PageOpenOverFrame("RES_ID_UIPAGEMAINGAME_STARTRAIDANIME", sender);
		while (!IsTouchEnable){
			yield return 0;
		}
		//開始演出終了後にUI全体を表示
		_twAlpha.AddOnFinished(onAlphaEnd);
		_twAlpha.enabled = true;
		while (!_isAlphaEnd)
		{
			yield return 0;
		}
	    // Only raid battles flagged as trigger battles open the rescue menu, with each overlay
	    // followed by a frame yield and a touch wait.
	    if (MGManager.Battle.IsRaidBattle && MGManager.Battle.IsTriggerBattle)
	    {
	    	//開始演出の余韻
			yield return 0;
	        while (!IsTouchEnable)
	        {
	            yield return 0;
	        }
	    
	        MGManager.UI.PageOpenOverFrame("RES_ID_UIPAGEMAINGAME_CALLRESCUEMENU");
	        yield return 0;
	        while (!IsTouchEnable)
	        {
	            yield return 0;
	        }
	    }
    	//Wave敵キャラを再度Worker構築（開始演出の為、出来なかったので）
		MGManager.Wave.CreateEnemyWork();
        //メイン画面表示
        OwnerScreenManager.PageOpen("RES_ID_UIPAGEMAINGAME_MAIN");
    }

    //=========================
    // ボタンが押された時
    //=========================
    protected override void UIButtonClicked(UIButton btn)
    {
    }
}
