/*
 * Shared start sequence for battle pages. UIInit launches a coroutine that polls MGManager.InitEnd
 * once per frame and only then hands control to the subclass's GameStartMain, so subclasses can
 * assume the manager is initialized. When the page content is shown, one of three BGM resources is
 * chosen from the battle type before the base handler runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/////////////////////////////////////////////////////////////////
//戦闘開始ページ管理
/////////////////////////////////////////////////////////////////
public abstract class UIPageMainGame_StartBattleBase : UIPageAppBase
{
    //=========================
    // 初期化
    //=========================
	protected override void UIInit(){
		StartCoroutine(GameStartBase());
	}

	//=========================
	protected abstract IEnumerator GameStartMain();

	//=========================
	// 戦闘開始前処理
	//=========================
	IEnumerator GameStartBase(){
		//MGManager初期化待ち
		while(!MGManager.InitEnd)
			yield return 0;
		StartCoroutine(GameStartMain());
	}

	//=========================
	// リクエスト表示
	//=========================
	protected override void UIShowContentTriggerd(){
		// Raid is tested first, so a raid battle gets its own track even when it is also the last
		// wave; only the last-wave track is played with true and 2f.
		if (MGManager.Battle.IsRaidBattle) {
			//レイド
            SAAudioManager.Play("RES_ID_BGM_0009", false, 0f);
		} else if (MGManager.Battle.IsLastWave) {
			//最終ウェーブ
            SAAudioManager.Play("RES_ID_BGM_0007", true, 2f);
		} else {
			//通常ウェーブ
            SAAudioManager.Play("RES_ID_BGM_0006", false, 0f);
		}
		base.UIShowContentTriggerd();
	}
}
