/*
 * Runs the page shown after a battle wave is won, choosing one of two coroutine flows at init by
 * whether the current wave is the last. A non-final wave waits for touch and all teams to stand
 * by, plays the win motion for living players, shows an overlay movie, then opens the next wave's
 * start page. The final wave sends a fix message, stops API retries, submits the result (skipped
 * in tutorial) and waits for the completion flag before the clear movie and the switch to the
 * result screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// SrvProjFortune2 : UIPageMainGame_WinBattle
/// 終了ページ
/// </summary>
public class UIPageMainGame_WinBattle : UIPageAppBase
{
	/// <summary>
	/// Set by the API callback, or directly in tutorial; Win polls it before showing the clear
	/// movie.
	/// </summary>
	bool _sendResultComplete;
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void UIInit()
	{
		if( !MGManager.Battle.IsLastWave )	StartCoroutine( Next() );
		else								StartCoroutine( Win() );

		// The coroutines run on their own, so init completes at once rather than after the flow.
		SetInitComplete();
	}
	
	/// <summary>
	/// 毎フレーム処理
	/// </summary>
	protected override void UIUpdate()
	{
	}
	
	/// <summary>
	/// 次のWAVE移行の処理です
	/// </summary>
	IEnumerator Next()
	{	// Next
		while( IsTouchEnable == false ){ yield return 0; }

		while( MGManager.Battle.IsStandby( MGDef.TEAM.ALL ) == false ) { yield return 0; }
		List<MGChrParam> activeList = MGManager.Battle.AlivalParamList( MGDef.TEAM.PLAYER );
		foreach( MGChrParam prm in activeList ){ prm.Motion.Request( MGDef.UNIT_MOTION.WIN ); }

		//ステート待ち
		while( MGManager.UI.IsStateIdle == false ){ yield return 0; }
		
		MGManager.UI.PageOpenOverFrame( "RES_ID_UIPAGECOMMON_WINLWFMOVIE" );
		// The single frame yield makes the touch poll start on the frame after the overlay opens.
		yield return 0; while( IsTouchEnable == false ){ yield return 0; }
		
		yield return new WaitForSeconds(1.0f);
		if( MGManager.isTutorial )	MGManager.UI.PageOpen( "RES_ID_UIPAGEMAINGAME_STARTTUTORIALBATTLE", 2 );
		else						MGManager.UI.PageOpen( "RES_ID_UIPAGEMAINGAME_STARTWAVEBATTLE", 2 );
	}
	
	// Win
	IEnumerator Win()
	{
		MGManager.SoulBurst.SendFixMessage( AppDef.FIX_MESSAGE.WIN_BATTLE, string.Empty );
		MGManager.Network.setAPIRetryStop();

		while( MGManager.Network.IsBusy ){ yield return 0; }
		while( IsTouchEnable == false ){ yield return 0; }
		while( MGManager.Battle.IsStandby( MGDef.TEAM.ALL ) == false ) { yield return 0; }
		yield return 0;

		List<MGChrParam> activeList = MGManager.Battle.AlivalParamList( MGDef.TEAM.PLAYER );
		foreach( MGChrParam prm in activeList ){ prm.Motion.Request( MGDef.UNIT_MOTION.WIN ); }
		
		if( MGManager.isTutorial == false )
		{
			Dictionary<string,string> apiParam = MGManager.Network.getSendAPIParam();
			AppPageBaseCallWebAPI( DRWwwManager.API.MAINGAME_UPDATE_QUEST, apiParam );
		}
		else
		{
			_sendResultComplete = true;
		}
		
		// In tutorial no API call is made, so only the direct flag set above lets this loop end.
		while( _sendResultComplete == false ){ yield return 0; }
		while( IsTouchEnable == false ){ yield return 0; }
		
		MGManager.UI.PageOpenOverFrame( "RES_ID_UIPAGECOMMON_QUESTCLEARLWFMOVIE" );
		yield return 0; while( IsTouchEnable == false ){ yield return 0; }
		while( MGManager.Network.IsBusy ){ yield return 0; }
		// activeList.Count is the number of living player characters taken before the win motions.
		SAUISystemManager.setScreenChange( "RES_ID_UISCREENRESULT", new UIScreenResult.Sender( MGManager.Battle.API_QuestID, UIScreenResult.eFromScreen.MAINGAME, null, activeList.Count ) );
	}
	
	/// <summary>
	/// API - コールバック
	/// </summary>
	protected override void AppPageBaseAPICallback( APICallHandler handle, DRWwwBase.Header header )
	{
		// Sets the flag whatever the header holds, so any callback releases Win's wait.
		_sendResultComplete = true;
	}
	
	/// <summary>
	/// ボタン - 入力
	/// </summary>
	protected override void UIButtonClicked( UIButton btn )
	{
	}
}
