/*
 * Sets up the main battle screen in a coroutine. It picks the first page and, for a tutorial step
 * that has one, loads a formation JSON and puts the parsed startQuest result on the stack. It then
 * reads that result, adds MGManager with the tutorial step and reports init complete once
 * MGManager.InitEnd is true. When the screen is deleted, the wave root is removed as well.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// SrvProjFortune2 : UIScreenMainGame
/// </summary>
public class UIScreenMainGame : SAUIScreenBase
{
	[SerializeField]
	private UILabel	_labelDebugSkillLog 	= null;	// デバッグ用 スキルログ.
	
	/// <summary>
	/// 送信パラメータ.
	/// </summary>
	public class Sender : SenderBase
	{
		public UIPageTutorial_Top.TUTORIAL_STATE State = UIPageTutorial_Top.TUTORIAL_STATE.STEP_00_INITIAL;
	}
	
	/// <summary>
	/// フェードの種類.
	/// </summary>
	public enum FADER : int
	{
		NORMAL = 0,
		NONE = 1,
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void UIInit()
	{
		// The screen starts with the NONE fader.
		_startFaderID = (int)FADER.NONE;
		
		StartCoroutine( LoadObject() );
	}
	
	/// <summary>
	/// オブジェクトロード.
	/// </summary>
	private IEnumerator LoadObject()
	{
		//チュートリアルバトルでは開始時の状態は外部から渡される.
		UIPageTutorial_Top.TUTORIAL_STATE tutorialStep = UIPageTutorial_Top.TUTORIAL_STATE.STEP_00_INITIAL;
		// Only a passed Sender marks a tutorial battle; without one, the step stays at
		// STEP_00_INITIAL.
		Sender sender = GetSenderObject<Sender>();
		if( sender != null )
		{
			setPageTarget( "RES_ID_UIPAGEMAINGAME_STARTTUTORIALBATTLE" );
			tutorialStep = sender.State;
			Dictionary<UIPageTutorial_Top.TUTORIAL_STATE, string> TutorialDummyDataDic = new Dictionary<UIPageTutorial_Top.TUTORIAL_STATE, string>(){
				{UIPageTutorial_Top.TUTORIAL_STATE.STEP_30_BATTLE, "RES_ID_FORMATION_TUTORIAL_300_JSON"},
				{UIPageTutorial_Top.TUTORIAL_STATE.STEP_40_BATTLE, "RES_ID_FORMATION_TUTORIAL_400_JSON"},
				{UIPageTutorial_Top.TUTORIAL_STATE.STEP_41_BATTLE, "RES_ID_FORMATION_TUTORIAL_410_JSON"},
				{UIPageTutorial_Top.TUTORIAL_STATE.STEP_101_BATTLE,"RES_ID_FORMATION_TUTORIAL_1010_JSON"},
				{UIPageTutorial_Top.TUTORIAL_STATE.STEP_111_BATTLE,"RES_ID_FORMATION_TUTORIAL_1110_JSON"},
				{UIPageTutorial_Top.TUTORIAL_STATE.STEP_122_BATTLE,"RES_ID_FORMATION_TUTORIAL_1220_JSON"},
				{UIPageTutorial_Top.TUTORIAL_STATE.STEP_124_BATTLE,"RES_ID_FORMATION_TUTORIAL_1240_JSON"},
				{UIPageTutorial_Top.TUTORIAL_STATE.STEP_132_BATTLE,"RES_ID_FORMATION_TUTORIAL_1320_JSON"},
				{UIPageTutorial_Top.TUTORIAL_STATE.STEP_151_BATTLE,"RES_ID_FORMATION_TUTORIAL_1510_JSON"},
			};

			// Steps missing from the table keep whatever startQuest result is already on the
			// stack.
			if( TutorialDummyDataDic.ContainsKey( tutorialStep ) )
			{
				SACB_GetObjectRequest( TutorialDummyDataDic[ tutorialStep ], typeof( TextAsset ) );
				while( !SACB_IsPrefabLoadEnd() ){ yield return 0; }
				SAStackManager.set( AppManager.getParsedData<API_maingame_startQuest.result>( this.SACB_GetLoadedPrefab<TextAsset>( TutorialDummyDataDic[ tutorialStep ] ).ToString() ) );
			}
		}
		API_maingame_startQuest.result apiData = SAStackManager.get<API_maingame_startQuest.result>();
		//進行する遷移に開始処理を差し替える
		if( tutorialStep == UIPageTutorial_Top.TUTORIAL_STATE.STEP_00_INITIAL )
		{
			if( apiData.questInfo.IS_RAID_BATTLE > 0 )
			{
				setPageTarget( "RES_ID_UIPAGEMAINGAME_STARTRAIDBATTLE" );
			}
			else
			{
				setPageTarget( "RES_ID_UIPAGEMAINGAME_STARTWAVEBATTLE" );
			}
		}

		MGManager manager = gameObject.AddComponent<MGManager>();
		manager.setTutorialState( tutorialStep );
		// One frame passes after adding the component, and then the loop waits until MGManager
		// reports InitEnd.
		yield return 0; while( !MGManager.InitEnd ){ yield return 0; }
		
		SetInitComplete();
		yield return 0;
	}
	
	/// <summary>
	/// UI破棄時に呼ばれるデリゲート
	/// </summary>
	public override void UIDeleteTriggerd()
	{
		base.UIDeleteTriggerd();
		MGManager.DeleteWaveRoot();
	}
}
