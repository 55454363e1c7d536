/*
 * Runs a scripted tutorial battle one command at a time. setBattleCommand reads a string array
 * whose first element names the command, stores a parsed CommandData in _nowCommand and starts a
 * coroutine for it. Each coroutine waits on battle standby, touch and input state, issues action
 * requests, then calls setComplete to null _nowCommand, which is what IsBattleCommandEnd reports.
 * _currentInputParam and _currentActionParam are shared with StandbyWait, so an open command input
 * or a running special attack holds back every waiting coroutine. FOCUS and GAUGE_MAX start no
 * coroutine and leave _nowCommand unchanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// SrvProjFortune2 : UIPageMainGame_Tutorial
/// チュートリアルバトルページ
/// </summary>
public class UIPageMainGame_Tutorial : UIPageCommon_Talk
{
	/// <summary>
	/// コマンド.
	/// </summary>
	enum COMMAND
	{
		ATTACK = 0,
		SPECIAL,
		SOULCHANGE,
		INPUT,
		TL_ALL,
		TL_MOVE,
		TL_CMD,
		TL_ACT,
		TL_ATK,
		SOUL_BURST,
		DEFEAT_WAIT,
		RAID_JOIN,
		POPUP,
		GAUGE_MAX,
		IMAGE,
	}
	/// <summary>
	/// コマンドデータ.
	/// </summary>
	class CommandData
	{
		/// <summary>
		/// prm holds the whole command array, so prm[0] is the command name, prm[1] the target and
		/// prm[2] the mode; a missing or non-numeric entry makes the indexer or int.Parse throw.
		/// </summary>
		public CommandData( COMMAND com, string[] prm )
		{
			Command = com;
			Param = 0;
			Mode  = 0;
			switch( com )
			{
				case COMMAND.ATTACK:
				case COMMAND.SPECIAL:
				case COMMAND.SOULCHANGE:
					Target = int.Parse( prm[1] );
					break;
				
				case COMMAND.INPUT:
				case COMMAND.TL_ALL:
				case COMMAND.TL_CMD:
				case COMMAND.TL_ACT:
				case COMMAND.TL_ATK:
					Target = int.Parse( prm[1] );
					Mode = int.Parse( prm[2] );
					break;

				case COMMAND.DEFEAT_WAIT:
					// DEFEAT_WAIT reads no target from prm; the timeline loop ends it when the
					// enemy team is dead, not by comparing Param with Target.
					Target = 10000;
					Mode = int.Parse( prm[2] );
					break;

				case COMMAND.TL_MOVE:
					Target = int.Parse( prm[1] );
					TargetDic = new Dictionary<MGChrParam, int>();
					// The entries after the target are read in pairs of character index and input
					// mode. For example, ["TL_MOVE","3","0","1","11","2"] gives Target 3,
					// Players[0] with mode 1 and Enemies[1] with mode 2. Listing the same
					// character twice makes Dictionary.Add throw.
					for( int i = 2; i < prm.Length; i += 2 )
					{
						MGChrParam chrParam = null;
						int playerNum = int.Parse( prm[i] );
						if( playerNum < 10 )		chrParam = MGManager.Battle.Players[playerNum];
						else						chrParam = MGManager.Battle.Enemies[playerNum%10];
						TargetDic.Add( chrParam, int.Parse( prm[i+1] ) );
					}
					break;

				case COMMAND.SOUL_BURST:
				case COMMAND.RAID_JOIN:
				case COMMAND.POPUP:
				case COMMAND.GAUGE_MAX:
				case COMMAND.IMAGE:
					break;
			}
		}
		public COMMAND Command { get; private set; }
		public int Target { get; private set; }
		/// <summary>
		/// Counts the requests issued by the timeline coroutine; TL_ALL and TL_MOVE stop once it
		/// reaches Target.
		/// </summary>
		public int Param { get; set; }
		public int Mode { get; private set; }
		/// <summary>
		/// Filled only for TL_MOVE; it is null for every other command.
		/// </summary>
		public Dictionary<MGChrParam, int> TargetDic { get; set; }

		public MGChrParam getTargetParam
		{
			get
			{
				// Indices below 10 pick a player and higher ones pick an enemy by their last
				// digit, so 12 resolves to Enemies[2].
				if( Target < 10 )		return MGManager.Battle.Players[Target];
				else					return MGManager.Battle.Enemies[Target%10];
			}
		}
	}
	
	UIObjectMainGame_CommandInput		_objCommandInput;	//!< コマンド入力オブジェクト.
	MGChrParam							_currentInputParam;	//!< コマンド入力中単位.
	/// <summary>
	/// While set, StandbyWait returns true, so the other coroutines wait until the special attack
	/// has been started.
	/// </summary>
	MGChrParam							_currentActionParam;//!< 動作再生中単位. 命令と同じタイミングで動作開始させるために退避
	CommandData 						_nowCommand;		//!< コマンド.
	UIObjCommon_FocusFrame				_focusFrame;		//!< フォーカスオブジェクト.
	UIObjCommon_imageFrame				_imageFrame;		//!< 画像.
	
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void UIInit()
	{
		base.UIInit();
	}
	/// <summary>
	/// 会話開始.
	/// </summary>
	void callTalk( CommandData com )
	{
		// 会話設定
		SAStackManager.set( STACK_KEY_TALK_JSON_RESID, "talk_tutorial_" + com.Target + "_battle_json" );
		MGManager.UI.PageOpenOverFrame( "RES_ID_UIPAGECOMMON_TALK" );
	}
	/// <summary>
	/// チュートリアルバトルコマンドを受け取ります.
	/// </summary>
	/// <param name="commands">Commands.</param>
	protected override void setBattleCommand( string[] commands )
	{
		// Any incoming command closes the image frame that was shown before.
		if( _imageFrame != null )
		{
			_imageFrame.Close();
		}
		switch( commands[0] )
		{
			case "FOCUS":
				// The focus frame is created once and reused; commands[1] and [2] give its
				// position, and [3] and [4] give its size.
				if( _focusFrame == null )
				{
					GameObject go = SACustomBehaviour.CreateWork( this.SACB_GetLoadedPrefab<GameObject>( "RES_ID_UIOBJCOMMON_FOCUSFRAME" ), CacheTransform );
					_focusFrame = go.GetComponent<UIObjCommon_FocusFrame>();
				}
				_focusFrame.Setup( new Vector3( int.Parse( commands[1] ), int.Parse( commands[2] ), 0.0f ), new Vector2( int.Parse( commands[3] ), int.Parse( commands[4] ) ) );
				break;
			case "ATTACK":
				_nowCommand = new CommandData( COMMAND.ATTACK, commands );
				MGManager.Action.setActiveRequest( -1, MGManager.Action.getAttackRequest( _nowCommand.getTargetParam ) );
				StartCoroutine( commandUpdate_NORMALATTACK() );
				break;
			case "MOVIE_PLAY":
			case "SOULCHANGE":
				_nowCommand = new CommandData( COMMAND.SOULCHANGE, commands );
				{
					// Picks the first phantom in the formation that is not the current master. If
					// there is no other phantom, list[0] throws.
					MGChrParam attackPlayer = _nowCommand.getTargetParam;
					List<API_maingame_startQuest.phantomInfo> list = new List<API_maingame_startQuest.phantomInfo>();
					foreach( API_maingame_startQuest.phantomInfo p in attackPlayer.Formation.phantomList )
					{
						if( attackPlayer.Master == p )	continue;
						list.Add( p );
					}
					MGManager.Action.setActiveRequest( -1, MGManager.Action.getShapeChangeRequest( _nowCommand.getTargetParam, list[0] ) );
					StartCoroutine( commandUpdate_NORMALATTACK() );
				}
				break;
			case "SPECIAL":
				_nowCommand = new CommandData( COMMAND.SPECIAL, commands );
				{
					MGChrParam attackPlayer = _nowCommand.getTargetParam;
					// The special request is only stored in the order here;
					// commandUpdate_SPECIALATTACK is what sends it.
					attackPlayer.Order.SetRequest( MGDef.ATTACKLOG.SPECIAL_ATTACK,  MGManager.Action.getSpecialRequest( attackPlayer ) );
					StartCoroutine( commandUpdate_SPECIALATTACK( attackPlayer ) );
				}
				break;
			case "INPUT":
				_nowCommand = new CommandData( COMMAND.INPUT, commands );
				StartCoroutine( commandUpdate_INPUT() );
				break;
			case "TL_ALL":
				_nowCommand = new CommandData( COMMAND.TL_ALL, commands );
				StartCoroutine( commandUpdate_TIMELINE() );
				break;
			case "DEFEAT_WAIT":
				_nowCommand = new CommandData( COMMAND.DEFEAT_WAIT, commands );
				StartCoroutine( commandUpdate_TIMELINE() );
				break;
			case "TL_MOVE":
				_nowCommand = new CommandData( COMMAND.TL_MOVE, commands );
				StartCoroutine( commandUpdate_TIMELINE() );
				break;
			case "TL_CMD":
				_nowCommand = new CommandData( COMMAND.TL_CMD, commands );
				StartCoroutine( commandUpdate_ACTION( _nowCommand.getTargetParam ) );
				break;
			case "TL_ACT":
				_nowCommand = new CommandData( COMMAND.TL_ACT, commands );
				StartCoroutine( commandUpdate_ACTION( _nowCommand.getTargetParam ) );
				break;
			case "TL_ATK":
				_nowCommand = new CommandData( COMMAND.TL_ATK, commands );
				StartCoroutine( commandUpdate_ACTION( _nowCommand.getTargetParam ) );
				break;
			case "SOUL_BURST":
				MGManager.SoulBurst.AddGaugeDebug( 10000 );
				_nowCommand = new CommandData( COMMAND.SOUL_BURST, commands );
				StartCoroutine( commandUpdate_SOULBURST() );
				break;

			case "RAID_JOIN":
				_nowCommand = new CommandData( COMMAND.RAID_JOIN, commands );
				StartCoroutine( commandUpdate_JOINWAIT( commands[1] ) );
				break;
			case "POPUP":
				_nowCommand = new CommandData( COMMAND.POPUP, commands );
				StartCoroutine( commandUpdate_POPUP_WAIT( commands[1], commands[2] ) );
				break;
			case "GAUGE_MAX":
				foreach( MGChrParam prm in MGManager.Battle.Players )
				{
					// Adds 100 to each player's special gauge straight away, with no coroutine and
					// no wait.
					prm.addSpGauge( 100 );
				}
				break;
			case "IMAGE":
				_nowCommand = new CommandData( COMMAND.IMAGE, commands );
				StartCoroutine( commandUpdate_ImageFrame( commands[1], new Vector2( int.Parse( commands[2] ), int.Parse( commands[3] ) ) ) );
				break;
		}
		
		// The focus frame lasts only until the next command that is not FOCUS.
		if( !commands[0].Equals( "FOCUS" ) && _focusFrame != null )
		{
			Destroy( _focusFrame.gameObject );
			_focusFrame = null;
		}
	}
	/// <summary>
	/// 画像フレームコマンドが届いた.
	/// </summary>
	IEnumerator commandUpdate_ImageFrame( string resID,  Vector2 pos )
	{
		GameObject go = SACustomBehaviour.CreateWork( this.SACB_GetLoadedPrefab<GameObject>( "RES_ID_UIOBJCOMMON_IMAGEFRAME" ), transform );
		UIObjCommon_imageFrame cp = go.GetComponent<UIObjCommon_imageFrame>();
		cp.Setup( resID, pos );
		// The frame is stored only after it reports IsInit, so the next command closes only a
		// frame that has finished setting up.
		while( cp.IsInit == false ){ yield return 0; }
		_imageFrame = cp;
		setComplete();
	}
	/// <summary>
	/// ゲストユーザーが戦闘に参加するコマンドが届いた.
	/// </summary>
	IEnumerator commandUpdate_JOINWAIT( string name )
	{
		MGManager.AddInfomationText( name+"さんが戦闘に参加！" );
		GameObject go = SACustomBehaviour.CreateWork( MGManager.Prefab.get<GameObject>("RES_ID_UIOBJECTMAINGAME_FRIENDJOININFO"), MGManager.UITransform, new Vector3( -320, -80, 0 ) );
		UIObjectMainGame_AnimateObjectCommon cp = go.GetComponent<UIObjectMainGame_AnimateObjectCommon>();
		cp.Setup( name+"さんが戦闘に参加！" );
		// This relies on Unity's overloaded null check: a destroyed component compares equal to
		// null, so the loop ends when the join notice destroys itself.
		while( cp != null )
		{
			yield return 0;
		}
		
		setComplete();
	}
	/// <summary>
	/// 通常攻撃コマンドが届いた.
	/// </summary>
	IEnumerator commandUpdate_NORMALATTACK()
	{
		// The coroutine begins in the same frame as the request it follows, so it skips that frame
		// before polling StandbyWait.
		yield return 0;
		while( StandbyWait() ) { yield return 0; }
		setComplete();
	}
	//! スペシャルアタック.
	IEnumerator commandUpdate_SPECIALATTACK( MGChrParam param )
	{
		_currentActionParam = param;
		// Setting _currentActionParam first makes StandbyWait block the other coroutines until the
		// request has been issued.
		_currentActionParam.Order.setNowActionMode();
		if( _currentActionParam.Order.ACTION_LOG == MGDef.ATTACKLOG.SPECIAL_ATTACK )
		{
			// Only a special attack resets the gauge, and only a player's special plays the
			// cut-in.
			_currentActionParam.ResetSpGauge();
			if( _currentActionParam.IsEnemy == false )
			{
				yield return StartCoroutine( CutinWait(_currentActionParam) );
			}
		}
		MGManager.Action.setActiveRequest( -1, _currentActionParam.Order.GetRequest );
		yield return 0;
		//! 発動単位リセット
		_currentActionParam = null;
		// Clearing the field lifts the block, and the normal-attack wait then holds until standby
		// before completing.
		StartCoroutine( commandUpdate_NORMALATTACK() );
	}
	/// <summary>
	/// キャラクターコマンド選択画面が届いた.
	/// </summary>
	IEnumerator commandUpdate_INPUT()
	{
		while( StandbyWait() ) { yield return 0; }
		yield return StartCoroutine( setCommandInput( _nowCommand.getTargetParam, _nowCommand.Mode ) );
		if( _nowCommand.getTargetParam.Order.ACTION_LOG == MGDef.ATTACKLOG.SPECIAL_ATTACK && _nowCommand.getTargetParam.IsEnemy == false )
		{
			yield return StartCoroutine( CutinWait(_nowCommand.getTargetParam) );
		}
		MGManager.Action.setActiveRequest( -1, _nowCommand.getTargetParam.Order.GetRequest );
		yield return 0;
		// Unlike StandbyWait, this final wait also requires Action.IsBusy to be false before the
		// command counts as done.
		while( IsTouchEnable == false || MGManager.Action.IsBusy || MGManager.Battle.IsStandby( MGDef.TEAM.ALL ) == false || _currentInputParam != null || _currentActionParam != null )
		{
			yield return 0;
		}
		setComplete();
	}
	/// <summary>
	///  説明コマンドが届いた.
	/// </summary>
	IEnumerator commandUpdate_POPUP_WAIT( string resID, string caption )
	{
		// The popup opens only once the whole battle is on standby. After it opens, one frame
		// passes before the coroutine waits for touch to be enabled again.
		while( IsTouchEnable == false || MGManager.Battle.IsStandby( MGDef.TEAM.ALL ) == false ) { yield return 0; }
		UIPageMainGame_PopUpTutorial.Sender sender = new UIPageMainGame_PopUpTutorial.Sender();
		sender.IconResourceID = resID;
		sender.Caption = caption;
		MGManager.UI.PageOpenOverFrame( "RES_ID_UIPAGEMAINGAME_POPUPTUTORIAL", sender );

		yield return 0;
		while( IsTouchEnable == false ){ yield return 0; }
		setComplete();
	}
	/// <summary>
	/// タイムライン実行
	/// </summary>
	IEnumerator commandUpdate_TIMELINE()
	{
		if( _nowCommand.Command == COMMAND.TL_MOVE )
		{
			// TL_MOVE runs the timeline for only the characters listed in TargetDic; the loop
			// after the main loop makes every character active again.
			foreach( MGChrParam prm in MGManager.Battle.AllParam )
			{
				prm.IsTimelineActive = false;
			}
			foreach( MGChrParam prm in _nowCommand.TargetDic.Keys )
			{
				prm.IsTimelineActive = true;
			}
		}
		while( true )
		{
			// The soul burst gauge moves 10 per frame while no command input is open and 1 per
			// frame while one is.
			if( _currentInputParam == null )	MGManager.SoulBurst.UpdateSoulBurstGauge(10);	else
												MGManager.SoulBurst.UpdateSoulBurstGauge(1);

			//! バトル中ならソウルバースト発動
			if( (MGManager.SoulBurst.IsActive && MGManager.SoulBurst.getSoulBurstActiveTime == 0) || MGManager.SoulBurst.IsReady )
			{
				yield return StartCoroutine( SoulburstLwfWait() );
			}
			//! LOOP抜ける条件
			if( _nowCommand.Command == COMMAND.DEFEAT_WAIT )
			{
				if( !MGManager.Battle.IsAlive( MGDef.TEAM.ENEMY ) )	{	break;	}
			}
			else	if( _nowCommand.Param >= _nowCommand.Target )	{	break;	}

			//! 処理
			if( StandbyWait() == false )
			{
				MGManager.Battle.UpdateOrderList();
				// When no character is requesting or awaiting an order, a frame passes before the
				// same step is checked again.
				if( ( MGManager.Battle.OrderRequestParam == null ) && ( MGManager.Battle.OrderCurrentParam == null ) )
				{	yield return 0;	}

				MGChrParam current = MGManager.Battle.OrderRequestParam;
				if( current != null )
				{
					//! スタンバイ解除して次に進む
					MGManager.Action.setActiveRequest( -1, current.Order.GetRequest );
					// Each issued request counts toward Target, and a frame passes before the loop
					// continues.
					_nowCommand.Param ++;
					yield return 0;
				}
				else
				{
					current = MGManager.Battle.OrderCurrentParam;
					// A character whose input is already open is not given a second input.
					if( _currentInputParam != current )
					{
						//! 入力開始！		＜ここが決定したら次の攻撃=>ActionDecide＞
						if( current.IsEnemy )
						{
							// Enemies get a normal attack at once, with no input.
							current.Order.SetRequest( MGDef.ATTACKLOG.NORMAL_ATTACK, MGManager.Action.getAttackRequest(current) );
						}
						else
						{
							// Under TL_MOVE, a listed player uses its own mode from TargetDic; any
							// other player uses the command's Mode.
							if( _nowCommand.Command == COMMAND.TL_MOVE && _nowCommand.TargetDic.ContainsKey( current ) )
							{
								yield return StartCoroutine( setCommandInput( current,_nowCommand.TargetDic[current] ) );
							}
							else
							{
								yield return StartCoroutine( setCommandInput( current, _nowCommand.Mode ) );
							}
						}
					}
				}
			}
			else	{	yield return 0;	}
		}
		//! ソウルバースト終了命令
		if( MGManager.SoulBurst.IsActive )
		{
			// A soul burst still running when the loop ends is shut down, and its page is played
			// before the wait for standby.
			MGManager.SoulBurst.setShatDownSoulBurst();
			yield return StartCoroutine( SoulburstLwfWait() );
		}

		//	終了
		yield return 0;	while( StandbyWait() ) { yield return 0; }
		if( _nowCommand.Command == COMMAND.TL_MOVE )
		{
			foreach( MGChrParam prm in MGManager.Battle.AllParam )
			{
				prm.IsTimelineActive = true;
			}
		}
		setComplete();
	}
	/// <summary>
	/// タイムライン実行
	/// </summary>
	IEnumerator commandUpdate_ACTION( MGChrParam prm )
	{
		// TL_CMD, TL_ACT and TL_ATK all drive a single character. They stop after the command
		// point, the action point and the finished attack respectively.
		while( IsTouchEnable == false || MGManager.Battle.IsStandby( MGDef.TEAM.ALL ) == false )
		{
			yield return 0;
		}

		// TL_CMD出すまで
		while( prm.Order.CommandCheck == false )
		{
			// The time step is one unit per 60 fps frame, capped at 3, and multiplied by 3 again
			// in this phase. At 30 fps, deltaTime*60 is 2, so a SpdBase of 10 adds 60 per frame.
			float stepSpeedf = Mathf.Min( 3.0f, Time.deltaTime * 60.0f );
			prm.UpdateTimeCount( (int)(prm.SpdBase * stepSpeedf * 3.0f ) );
			yield return 0;
		}

		if( _nowCommand.Command == COMMAND.TL_CMD )
		{
			setComplete();
			yield break;
		}

		//次の攻撃決める
		if( prm.Order.GetRequest == null )
		{
			if( prm.IsEnemy )
			{
				prm.Order.SetRequest( MGDef.ATTACKLOG.NORMAL_ATTACK, MGManager.Action.getAttackRequest(prm) );
			}
			else
			{
				yield return StartCoroutine( setCommandInput( prm, _nowCommand.Mode ) );
			}
		}
		
		// TL_ACT出すまで
		while( prm.Order.ActionCheck == false )
		{
			// The cap here is 2 and there is no extra factor, so at 30 fps a SpdBase of 10 adds 20
			// per frame. The cast to int drops any fraction.
			float stepSpeedf = Mathf.Min( 2.0f, Time.deltaTime * 60.0f );
			prm.UpdateTimeCount( (int)(prm.SpdBase*stepSpeedf) );
			yield return 0;
		}

		if( _nowCommand.Command == COMMAND.TL_ACT )
		{
			setComplete();
			yield break;
		}

		if( prm.Order.ACTION_LOG == MGDef.ATTACKLOG.SPECIAL_ATTACK )
		{
			if( prm.IsEnemy == false )
			{
				yield return StartCoroutine( CutinWait(prm) );
			}
		}
		MGManager.Action.setActiveRequest( -1, prm.Order.GetRequest );
		yield return 0;
			
		// 攻撃終了待ち
		while( IsTouchEnable == false || MGManager.Battle.IsStandby( MGDef.TEAM.ALL ) == false )
		{
			yield return 0;
		}
		setComplete();
	}
	/// <summary>
	/// ソウルバーストが届いた.
	/// </summary>
	IEnumerator commandUpdate_SOULBURST()
	{
		// Two frames pass before waiting for standby.
		yield return 0;
		yield return 0;
		while( StandbyWait() ) { yield return 0; }
		
		//! バトル中ならソウルバースト開始
		if( (MGManager.SoulBurst.IsActive && MGManager.SoulBurst.getSoulBurstActiveTime == 0) || MGManager.SoulBurst.IsReady )
		{
			yield return StartCoroutine( SoulburstLwfWait() );
		}
		setComplete();
	}
	
	/// <summary>
	/// コマンド完了.
	/// </summary>
	void setComplete()
	{
		_nowCommand = null;
	}
	/// <summary>
	/// バトル動作が最後か.
	/// </summary>
	protected override bool IsBattleCommandEnd()
	{
		// Returns true after any coroutine has called setComplete. Before the first parsed
		// command, _nowCommand is also null, so this is true then as well.
		return _nowCommand == null;
	}
	/// <summary>
	/// プレイヤーコマンド入力画面.
	/// </summary>
	IEnumerator setCommandInput( MGChrParam prm, int inputCtrlMode )
	{
		// Setting _currentInputParam makes StandbyWait block. The input object's completion
		// callback clears it, which ends the wait loop below.
		_currentInputParam = prm;
		GameObject go = SACustomBehaviour.CreateWork( MGManager.Prefab.get<GameObject>("RES_ID_UIOBJECTMAINGAME_COMMANDINPUT"), CacheTransform );
		_objCommandInput = go.GetComponent<UIObjectMainGame_CommandInput>();
		_objCommandInput.Setup( prm, inputCtrlMode );
		_objCommandInput._completeCB = delegate() { 
			_objCommandInput = null;
			_currentInputParam = null;
		};
		while( _currentInputParam != null) yield return 0;
	}
	
	// 入力完了.
	void InputComplete() {
		// Clears the same two fields as the completion callback set in setCommandInput.
		_objCommandInput = null;
		_currentInputParam = null;
		return;
	}
	
	/// <summary>
	/// アクティブ命令監視.
	/// ブロックする必要があるかを返します.
	/// </summary>
	bool StandbyWait()
	{
		// Returns true to keep the caller waiting: touch is disabled, some character is not on
		// standby, a command input is open, or a special attack is being started.
		if( !IsTouchEnable || !MGManager.Battle.IsStandby( MGDef.TEAM.ALL ) || _currentInputParam != null || _currentActionParam != null )	{	return true;	}
		return false;
	}
	/// <summary>
	/// カットインを入れます
	/// </summary>
	IEnumerator CutinWait( MGChrParam prm )
	{
		UIPageMainGame_CutIn.Sender sender = new UIPageMainGame_CutIn.Sender( prm );
		MGManager.UI.PageOpenOverFrame( "RES_ID_UIPAGEMAINGAME_CUTIN", sender );
		
		// The page opens first, then a frame passes, then the coroutine waits until touch is
		// enabled again; SoulburstLwfWait follows the same order.
		yield return 0;
		while( IsTouchEnable == false ){ yield return 0; }
	}
	/// <summary>
	/// ソウルバーストを入れます
	/// </summary>
	IEnumerator SoulburstLwfWait()
	{
		MGManager.UI.PageOpenOverFrame( "RES_ID_UIPAGEMAINGAME_SOULBURST" );
		yield return 0; while( IsTouchEnable == false ){ yield return 0; }
	}
}
