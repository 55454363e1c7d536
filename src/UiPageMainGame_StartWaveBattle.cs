/*
 * Wave battle start. GameStartMain rebuilds the background, wave data and players, aims the camera
 * at an offset target, waits for standby, reveals the living players and completes init. The
 * observer then retargets the camera to the origin, waits for touch and an idle UI, creates the
 * enemies, plays a start or boss movie depending on the wave, and opens the main page.
 */
using UnityEngine;
using System.Collections;

/////////////////////////////////////////////////////////////////
//013 ウェーブ戦開始
/////////////////////////////////////////////////////////////////
public class UIPageMainGame_StartWaveBattle : UIPageMainGame_StartBattleBase
{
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
		//敵演出待ちへカメラ移動
		MGManager.Camera.setTarget(new Vector3(-200f,0,0), 0f, 0.1f);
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
		// Init completes after the players are revealed, and one frame passes before the observer
		// starts.
		SetInitComplete();
        //メインページ表示待つ
        yield return 0;
		StartCoroutine(CheckOvserver());
	}

	//=========================
	// 開始後の監視
	//=========================
    private IEnumerator CheckOvserver()
    {
      	//カメラ移動終了まで待つ
     	MGManager.Camera.setTarget(new Vector3(0,0,0), 1f, 1f);
        // Touch is awaited after the camera has been sent back from the offset target to the
        // origin.
        while (!IsTouchEnable)
            yield return 0;
            
        // After touch returns, a frame passes and the UI must be idle before enemies are created
        // and a movie is chosen. WaveCount 0 plays the start movie even if that wave is also the
        // last, a later last wave plays the boss movie, and middle waves play none.
        yield return 0;
        //UIが待機状態になるまで待つ
        while (!MGManager.UI.IsStateIdle) {
            yield return 0;
        }
        
        //敵チームGroup生成
        MGManager.Wave.CreateEnemyWork();
        //最初のウェーブ
        if (MGManager.Battle.WaveCount == 0)
        {
            //戦闘開始演出
            MGManager.UI.PageOpenOverFrame("RES_ID_UIPAGECOMMON_BATTLESTARTLWFMOVIE");
            yield return 0;
            while (!IsTouchEnable)
            {
                yield return 0;
            }
        }
        else if (MGManager.Battle.IsLastWave)
        {
            //ボス戦開始演出
            MGManager.UI.PageOpenOverFrame("RES_ID_UIPAGECOMMON_BOSSBATTLELWFMOVIE");
            yield return 0;
            while (!IsTouchEnable)
            {
                yield return 0;
            }
        }
        // Every path ends by opening the main page, which then drives the turns.
        OwnerScreenManager.PageOpen("RES_ID_UIPAGEMAINGAME_MAIN");
    }

    //=========================
    // ボタンが押された時
    //=========================
    protected override void UIButtonClicked(UIButton btn)
    {
    }
}
