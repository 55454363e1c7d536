/*
 * Plays a gacha reveal animation in LWF and chooses which rank visuals it shows. Start reads the
 * parameter dictionary from SAStackManager and derives a rarity code, a final movie rank and a
 * randomly drawn first movie rank. It then has loadImage request every replacement texture.
 * LoadEndWait polls _dicSwitchInfo until each request has delivered an object, and only then
 * initializes the LWF, whose ready callback OnStartLWF swaps the images, registers the timeline
 * event handlers and starts playback at frame 1. The state field is then shared by those handlers,
 * the touch-driven state machine in Update and skipMovie, while updateEnterFrame plays or stops
 * sounds keyed by the current root frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml.Schema;
using LWF;
using WeldaNex;
using System.Collections.Generic;

[ExecuteInEditMode]
public class LwfObject_Gacha : LWFObjectBase {
	public class SoundData {
		public enum STATE {PLAY, STOP}
		public string	resName;
		public STATE	state;
		/// <summary>
		/// Stores the full resource ID by prefixing the name, so SoundData("SE_1602") holds
		/// "RES_ID_SE_1602"; the state decides whether updateEnterFrame plays or stops that sound.
		/// </summary>
		public SoundData(string name, STATE sts = STATE.PLAY) {
			resName	= "RES_ID_" + name;
			state	= sts;
		}
	}

	//--------------------------------------
	public class SwitchInfo {
		/// <summary>
		/// One queued texture swap: baseImgName is the LWF image path, resID the resource to load,
		/// and objRes the loaded object, which stays null until the SAResourceManager callback in
		/// getObject fills it.
		/// </summary>
		public	string	baseImgName;
		public	string	resID;
		public	Type	type;
		public	object	objRes;

		
		public SwitchInfo (string imgName, string resourceID, Type objtype = null,object obj = null) {
			baseImgName = imgName;
			resID		= resourceID;
			type		= objtype;
			objRes		= obj;
		}
	}
	
	/// <summary>
	/// The RARITY_CD constants are compared with rarityCD, while the RARE_RANK constants are
	/// compared with movie ranks 1 to 4; a rarity code of GACHA_MAX_RARITY_CD or more always counts
	/// as a rank change in isShowChangeEffect.
	/// </summary>
	public const int GACHA_MAX_RARITY_CD = 6;
	public const int EFFECT_RARITY_CD_A = 4;
	public const int EFFECT_RARE_RANK_A = 3;
	public const int EFFECT_RARITY_CD_B = 6;
	public const int EFFECT_RARE_RANK_B = 4;

	/// <summary>
	/// Movie clips that setRareRankInfo sends to a "rarity_N" label, so the LWF data needs one such
	/// label for each rarity code in use.
	/// </summary>
	public const string	RARE_STAR_MC_NAME					= "_root.lwf_gacha_rare_star_set";
	public const string	RARE_TEXT_MC_NAME					= "_root.lwf_gacha_rare_text_set";

	const string		RARE_TEXT_HIT_SE_1					= "RES_ID_SE_0012";
	const string		RARE_TEXT_HIT_SE_2					= "RES_ID_SE_0009";
	const string		RARE_TEXT_HIT_SE_3					= "RES_ID_SE_0003";
	const string		RARE_TEXT_HIT_SE_4_1				= "RES_ID_SE_0031";
	const string		RARE_TEXT_HIT_SE_4_2				= "RES_ID_SE_1204";

	/// <summary>
	/// Keys are root-movie frame numbers as strings, because updateEnterFrame looks them up with
	/// currentFrame.ToString(); entries marked STOP halt a sound started by an earlier frame.
	/// </summary>
	Dictionary<string, SoundData>	DIC_FRAME_SOUND		= new Dictionary<string, SoundData>{
		{"1"	, new SoundData("SE_1602")},
		{"2"	, new SoundData("SE_0107")},
		{"60"	, new SoundData("SE_0202")},
		{"70"	, new SoundData("SE_0041")},
		{"118"	, new SoundData("SE_0203")},
		{"278"	, new SoundData("SE_0208")},
		{"280"	, new SoundData("SE_1405")},
		{"300"	, new SoundData("SE_0203", SoundData.STATE.STOP)},
		{"306"	, new SoundData("SE_0202", SoundData.STATE.STOP)},
		{"360"	, new SoundData("SE_0107")},
		{"453"	, new SoundData("SE_0203")},
		{"587"	, new SoundData("SE_0204")},
		{"609"	, new SoundData("SE_0030")},
		{"610"	, new SoundData("SE_0203", SoundData.STATE.STOP)},
		{"715"	, new SoundData("SE_0210")},
		{"756"	, new SoundData("SE_0208")},
		{"760"	, new SoundData("SE_1405")},
		{"793"	, new SoundData("SE_0202",SoundData.STATE.STOP)},
		{"850"	, new SoundData("SE_0107")},
	};
	
	/// <summary>
	/// Root frame numbers for skipMovie: it uses skip1_2 when no rank change is shown and skip2_3
	/// when one is, or when skipping from the tap-wait states.
	/// </summary>
	Dictionary<string, int>	DIC_SKIP_LABEL		= new Dictionary<string, int> {
		{"skip1_1"			, 108},
		{"skip1_2"			, 441},
		{"skip2_1"			, 444},
		{"skip2_2"			, 715},
		{"skip2_3"			, 930},
	};
	
	/// <summary>
	/// Weights for drawing the first movie rank. The outer key is the page division (1 to 3, with
	/// -1 for any other value), the list index is rarityCD - 1, and each dictionary maps a
	/// candidate rank to its weight. Each dictionary sums to 100, so for page 1 and rarity 2 the
	/// draw yields rank 1 a quarter of the time and rank 2 otherwise.
	/// </summary>
	static readonly Dictionary<int, List<Dictionary<int, int>>> MOVIE_RANK_TABLE = new Dictionary<int, List<Dictionary<int, int>>> {
		{
			1, new List<Dictionary<int, int>>(){
				new Dictionary<int, int> {
					{1, 100}
				},
				new Dictionary<int, int> {
					{1, 25}, {2, 75}
				},
				new Dictionary<int, int>{
					{1, 0}, {2, 0}, {3, 100}
				},
				new Dictionary<int, int> {
					{1, 0}, {2, 0}, {3, 100}
				},
				new Dictionary<int, int> {
					{1, 0}, {2, 0}, {3, 30}, {4, 70}
				},
				new Dictionary<int, int> {
					{1, 0}, {2, 0}, {3, 0}, {4, 100}
				},
			}
		},
		{
			2, new List<Dictionary<int, int>>(){
				new Dictionary<int, int> {
					{1, 100}
				},
				new Dictionary<int, int> {
					{1, 25}, {2, 75}
				},
				new Dictionary<int, int>{
					{1, 0}, {2, 0}, {3, 100}
				},
				new Dictionary<int, int> {
					{1, 0}, {2, 0}, {3, 100}
				},
				new Dictionary<int, int> {
					{1, 0}, {2, 0}, {3, 30}, {4, 70}
				},
				new Dictionary<int, int> {
					{1, 0}, {2, 0}, {3, 0}, {4, 100}
				}
			}
		},
		{
			3, new List<Dictionary<int, int>>(){
				new Dictionary<int, int> {
					{1, 100}
				},
				new Dictionary<int, int> {
					{1, 25}, {2, 75}
				},
				new Dictionary<int, int>{
					{1, 0}, {2, 75}, {3, 25}
				},
				new Dictionary<int, int> {
					{1, 0}, {2, 0}, {3, 100}
				},
				new Dictionary<int, int> {
					{1, 0}, {2, 0}, {3, 0}, {4, 100}
				},
				new Dictionary<int, int> {
					{1, 0}, {2, 0}, {3, 0}, {4, 100}
				}	
			}
		},
		{
			-1, new List<Dictionary<int, int>>(){
				new Dictionary<int, int> {
					{1, 100}
				},//レア度1つ目
				new Dictionary<int, int> {
					{1, 0}, {2, 100}
				},//レア度2つ目
				new Dictionary<int, int>{
					{1, 0}, {2, 0}, {3, 100}
				},//レア度3つ目 
				new Dictionary<int, int> {
					{1, 0}, {2, 0}, {3, 100}
				},//レア度4つ目 
				new Dictionary<int, int> {
					{1, 0}, {2, 0}, {3, 0}, {4, 100}
				}, // レア度5つ目
				new Dictionary<int, int> {
					{1, 0}, {2, 0}, {3, 0}, {4, 100}
				} 
			}
		}
	};
	
	[SerializeField] List<LwfParticleDef>	particleInfo;
	[SerializeField]public Camera			lwfCamera;
	/// <summary>
	/// Current step of the reveal; every change goes through switchState so it is logged.
	/// </summary>
	[SerializeField] MOVIE_STATE			state		= MOVIE_STATE.PRE_MOTION;
	[SerializeField] UIButton				_btSkip;
	[SerializeField] GameObject				_objParticle3_Star;
	[SerializeField] GameObject				_objParticle3_Light;
	[SerializeField] GameObject				_objParticle4_Star;
	[SerializeField] GameObject				_objParticle4_Light;
	[SerializeField] GameObject				_objParticleBookLight;

	/// <summary>
	/// Keyed by LWF image name. loadImage fills it through getObject, LoadEndWait waits on its
	/// objRes values, and replaceImage applies it.
	/// </summary>
	Dictionary<string, SwitchInfo>			_dicSwitchInfo = new Dictionary<string, SwitchInfo>();

	string									_beforeBGMResId	= string.Empty;
	/// <summary>
	/// Only advanced in MOVIE_FINISHED, where it paces a repeated stop of one sound effect.
	/// </summary>
	float									_seStopTimer	= 0;
	
	//ガチャで排出した装備品のレア度
	int										rarityCD		= 0;
	//レア度下限値
	int										lowestRareRank	= 1;	//デフォルト値
	//演出の区分
	int										pageDiv			= 0;

	//演出で最初に演出されるムービーランク設定
	int										firstMovieRank	= 1;
	//演出で最後に演出されるムービーランク設定
	int										movieRank		= 1;

	//はなして完了しているかどうか
	bool									isReleased		= false;

	//サーバから取得したLWFデータファイル名
	string									_bytesFileName	= "LWF_GACHA_";
	
	//サーバから取得した設定情報の保存用dictionary
	Dictionary<string,string>				_lwfParam;

	// --------------------------------------------------
	//  画像置換用情報

	void Start () {
		// The skip button stays hidden until the FinishPreAction event shows it.
		_btSkip.gameObject.SetActive( false );		//デバッグのため ※リソースが読み込み出来たら、これをONにする。

		// Start indexes RARE_RANK and PAGE_DIV directly, so both keys must exist and hold integer
		// strings, or the lookup or int.Parse throws.
		_lwfParam							= SAStackManager.get( "lwfParam" ) as Dictionary<string, string>;
		// The server rank is ten times the rarity code, e.g. "50" gives rarityCD 5; integer
		// division drops any remainder.
		rarityCD							= int.Parse( _lwfParam["RARE_RANK"] ) / 10;

		// An optional floor for the draw, mapped through _GetMovieRank; "30" gives rarity 3 and so
		// rank 3, which removes ranks 1 and 2 from the draw.
		if (_lwfParam.ContainsKey ("RARE_RANK_MIN")) {
			AppDebug.Log("_lwfParam[\"RARE_RANK_MIN\"] = " + _lwfParam["RARE_RANK_MIN"]);
			//指定があった場合は再設定。
			lowestRareRank = _GetMovieRank(int.Parse(_lwfParam["RARE_RANK_MIN"]) / 10);	
		}

		AppDebug.Log("lowestRareRank = " + lowestRareRank);

		// Selects the MOVIE_RANK_TABLE row; values outside 1 to 3 fall back to the -1 table.
		pageDiv				= int.Parse( _lwfParam["PAGE_DIV"] );				//1:10連目 2:11～20連目 3:21～30連目

		// movieRank must be computed before the draw, which uses it as a fallback, and both must
		// be ready before loadImage, whose resource names embed them.
		movieRank			= _GetMovieRank (rarityCD);
		firstMovieRank		= GetFirstMovieRank (rarityCD, movieRank, pageDiv, lowestRareRank);

		//いっきにやる
		//--------------------------------
		loadImage( _lwfParam );

		// LWF initialization is deferred to the coroutine so every replacement texture is loaded
		// first.
		StartCoroutine( LoadEndWait() );
	}

	/// <summary>
	/// サーバーから受け取ったデータを画像に展開
	/// </summary>
	/// <returns>The end wait.</returns>
	IEnumerator LoadEndWait() {
		// Counts entries whose callback has already stored an object and leaves the loop once all
		// have, checking again on the next frame otherwise; an empty dictionary exits at once
		// because 0 >= 0.
		while( true ) {
			int cnt = 0;
			foreach( string key in _dicSwitchInfo.Keys ) {
				if( _dicSwitchInfo[key].objRes != null )	cnt ++;
			}
			if( cnt >= _dicSwitchInfo.Count )	break;
			yield return 0;
		}

		//LWFロード
		InitializeLwf (_bytesFileName, OnStartLWF);
		yield return 0;
	}
	
	/// <summary>
	/// ●スタートLWF
	/// </summary>
	void OnStartLWF (){
		// Resolves the same "RES_ID_" resource name that InitializeLwf was given, so lwfName
		// matches the loaded data.
		lwfName			= SAResourceManager.makeLoadInfo ("RES_ID_" + _bytesFileName)._resourceName;
		
		switchState( MOVIE_STATE.PRE_MOTION );
		
		// Falls back to a scene object found by name when no camera was assigned in the inspector.
		if (lwfCamera == null) {
			lwfCamera	= GameObject.Find ("Camera(LWF)").GetComponent<Camera>();
		}
		
		if (lwfCamera == null) {
			AppDebug.Log ("LWF描画用のcameraが取得できませんでした。");
		}
		
		
		// Six movie callbacks for _root; the fourth runs updateEnterFrame, which is what drives
		// the frame-keyed sounds.
		SetMovieEventHandler ("_root", 
		                      //Loadが走った時点で作られ[_root.Load]を走らせている。
		                      (Movie movie) => {
			AppDebug.Log("●load : " + lwf.rootMovie.currentFrame);
		}, 
			//UpdateFrameが止まった後に呼ばれる
			(Movie movie) => {
			AppDebug.Log("●postLoad : " + lwf.rootMovie.currentFrame);
		}, 
			//Destroyが走った時点で作られ[_root.Unload]を走らせている。
			(Movie movie) => {
			AppDebug.Log("●unload" + lwf.rootMovie.currentFrame);
		}, 
			//UpdateFrameで作られ[_root.EnterFrame]を毎フレーム走らせている。
			(Movie movie) => {
			updateEnterFrame();
		},
			(Movie movie) => {
		}, 
			(Movie movie)=>{
		});
		
		AppDebug.Log ("LwfObject_Gachaがスタートしました lwfファイル名=" + lwfName);
		
		//LWFロード
		LoadLWF(lwfCamera);

		//①URL情報
		//②IMGリソース読み込みに必要な情報
		//	②－１ サーバから取得したラクンアイテムコード
		//	②－２ サーバから取得したシナリオキャラITEM_CODE

		Dictionary<string,string> paramList = _lwfParam;

		// If any required value is missing or empty, the method returns before replaceImage, the
		// event handlers and GotoAndPlayMovie. The state is left at MOVIE_FINISHED, so the next
		// tap in Update closes the page.
		string[] needParamList = new string[]{ "GACHA_ITEM_FILE_PATH", "SENARIO_CHARA_ITEM_CODE","RARE_RANK" }; //必須パラメータ

		foreach( string paramName in needParamList ) {
			if(paramList.ContainsKey( paramName ) == false || paramList[paramName].Length <= 0 ) {
				AppDebug.LogError( "必須パラメータが未指定です paramName=" + paramName );
				_btSkip.gameObject.SetActive( false );		//デバッグのため ※リソースが読み込み出来たら、これをONにする。
				switchState(MOVIE_STATE.MOVIE_FINISHED);
				return;
			}
		}
		
		//サーバから受け取ったデータを元に画像置き換え処理
		//---------------------------------
		replaceImage( _lwfParam );

		//ここからlwfに設定した処理をはじめる
		//---------------------------------------------
		SetEventHandler ("FADE_IN", (Movie movie, Button button) => {
			AppDebug.Log ("event:FADE_INがコールされました");
		});
		
		SetEventHandler ("BOOK_1", (Movie movie, Button button) => {
			AppDebug.Log ("event:BOOK_1がコールされました");
		});
		
		SetEventHandler ("BOOK_2", (Movie movie, Button button) => {
			AppDebug.Log ("event:BOOK_2がコールされました");
			
			
			// Shows the book light again only when the drawn first rank is 3 and the rarity is 5,
			// or 4 with a final rank of 3.
			if (firstMovieRank == EFFECT_RARE_RANK_A) {
				//AA、AAA
				if (rarityCD == 5 || (rarityCD == EFFECT_RARITY_CD_A && movieRank == EFFECT_RARE_RANK_A))
				{
					_objParticleBookLight.SetActive( true );		//二度目の虹色パーティクルON
				}
			}
		});
		
		SetEventHandler ("TOUCH", (Movie movie, Button button) => {
			AppDebug.Log ("event:TOUCHがコールされました");
		});
		
		SetEventHandler ("BOOK_CHARGE", (Movie movie, Button button) => {
			AppDebug.Log ("event:BOOK_CHARGEがコールされました");

		});
		
		SetEventHandler ("SPARK", (Movie movie, Button button) => {
			AppDebug.Log ("event:SPARKがコールされました");

		});
		
		SetEventHandler ("FACE", (Movie movie, Button button) => {
			AppDebug.Log ("event:FACEがコールされました");

			// Until the player releases the touch, this event jumps back to frame 537, so the same
			// stretch keeps looping.
			if(!isReleased){
				GotoAndPlayMovie ("_root", 537, true);
			}
		});
		
		SetEventHandler ("BOOK_SHINE", (Movie movie, Button button) => {
			AppDebug.Log ("event:BOOK_SHINEがコールされました");

			// With a rank change, this event neither loops nor ends the tap wait, leaving Update's
			// rank_up path in control; otherwise it loops to frame 228 until release and then
			// shows the result. The book light is turned off in every branch.
			if (isShowChangeEffect()) {
				//キャラが変わるので、タップで進むのを邪魔しない
			}else if(!isReleased){
				GotoAndPlayMovie ("_root", 228, true);
			}else{
				switchState( MOVIE_STATE.SHOW_RESULT );
			}
			
			_objParticleBookLight.SetActive( false );		//二度目の虹色パーティクルOFF
		});
		
		SetEventHandler ("FIRE", (Movie movie, Button button) => {
			AppDebug.Log ("event:FIREがコールされました");

			// Only rarity codes 4 and 6 turn on the book light here.
			if (rarityCD == EFFECT_RARITY_CD_A || rarityCD == EFFECT_RARITY_CD_B) {
				_objParticleBookLight.SetActive( true );		//二度目の虹色パーティクルON`
			}
		});

		SetEventHandler ("PHANTOM_1", (Movie movie, Button button) => {
			AppDebug.Log ("event:PHANTOM_1がコールされました");
			
			_objParticleBookLight.SetActive( false );		//二度目の虹色パーティクルOFF
		});
		
		SetEventHandler ("PHANTOM_2", (Movie movie, Button button) => {
			AppDebug.Log ("event:PHANTOM_2がコールされました");

			// Shows the light particle that matches movieRank; setFinalState repeats this when
			// skipping.
			setParticle_Light();
		});

		SetEventHandler ("STAR", (Movie movie, Button button) => {
			AppDebug.Log ("event:PHANTOM_2がコールされました");

		});

		SetEventHandler ("FinishPreAction", (Movie movie, Button button) => {
			AppDebug.Log ("event:FinishPreActionがコールされました");
			
			// First point at which a touch is acted on: Update starts listening for it in
			// WAIT_FOR_CHARGE, and the skip button becomes visible.
			switchState( MOVIE_STATE.WAIT_FOR_CHARGE );
			_btSkip.gameObject.SetActive( true );
			_btSkip.isEnabled = true;
		});
		
		SetEventHandler ("SwitchImage", (Movie movie, Button button) => {
			AppDebug.Log ("event:SwitchImageがコールされました");
			
			// Second charge phase; Update treats it the same as WAIT_FOR_CHARGE.
			switchState( MOVIE_STATE.WAIT_FOR_CHARGE2 );
		});
		
		SetEventHandler ("FinishPreAction2", (Movie movie, Button button) => {
			AppDebug.Log ("event:FinishPreAction2がコールされました");
			
			// Re-enables skip, which Update disabled on the rank_up path.
			switchState( MOVIE_STATE.WAIT_FOR_TAP );
			_btSkip.isEnabled = true;
		});
		
		
		//背景確定時にレア度に応じた星▼演出を追加
		SetEventHandler ("SetRarity", (Movie movie, Button button) => {
			AppDebug.Log ("event:SetRarityがコールされました");
			
			// Plays the star and text clips for the current rarity.
			setRareRankInfo();
		});
		
		//レアテキスト▼
		SetEventHandler ("RareText1_start", (Movie movie, Button button) => {});
		// Each rare-text event plays its own sound effect as its timeline cue arrives.
		SetEventHandler ("RareText1_se"   , (Movie movie, Button button) => {SAAudioManager.Play( RARE_TEXT_HIT_SE_1 ,false, 2);});
		
		SetEventHandler ("RareText2_start", (Movie movie, Button button) => {});
		SetEventHandler ("RareText2_se"   , (Movie movie, Button button) => {SAAudioManager.Play( RARE_TEXT_HIT_SE_2 ,false, 2);});
		
		SetEventHandler ("RareText3_start", (Movie movie, Button button) => {});
		
		SetEventHandler ("RareText4_start", (Movie movie, Button button) => {});
		SetEventHandler ("RareText4_se"   , (Movie movie, Button button) => {SAAudioManager.Play( RARE_TEXT_HIT_SE_4_1 ,false, 2);});
		SetEventHandler ("RareText4_se2"   , (Movie movie, Button button) => {SAAudioManager.Play( RARE_TEXT_HIT_SE_4_2 ,false, 2);});
		SetEventHandler ("RareText4_se3"   , (Movie movie, Button button) => {SAAudioManager.Play( RARE_TEXT_HIT_SE_2 ,false, 2);});
		SetEventHandler ("RareText4_se4"   , (Movie movie, Button button) => {SAAudioManager.Play( RARE_TEXT_HIT_SE_2 ,false, 2);});
		SetEventHandler ("RareText4_se5"   , (Movie movie, Button button) => {SAAudioManager.Play( RARE_TEXT_HIT_SE_3 ,false, 2);});

		//パーティクル▼
		SetEventHandler ("ShowParticle3", (Movie movie, Button button) => {
			AppDebug.Log ("event:ShowParticle3がコールされました");
			// The star particles for ranks 3 and 4 are only turned on here and are not reset in
			// the shown code.
			_objParticle3_Star.SetActive( true );
			SAAudioManager.Play( RARE_TEXT_HIT_SE_3 ,false, 2);
		});
		
		SetEventHandler ("ShowParticle4", (Movie movie, Button button) => {
			AppDebug.Log ("event:ShowParticle4がコールされました");
			_objParticle4_Star.SetActive( true );
		});

		
		//エンド▼
		//_rootの終端がコールされるので、終わる記述
		SetEventHandler ("End", (Movie movie, Button button) => {
			AppDebug.Log ("event:Endがコールされました");
			
			// Reached at the end of _root; after this, a tap in Update closes the page.
			_btSkip.gameObject.SetActive( false );
			switchState( MOVIE_STATE.MOVIE_FINISHED );
			
			SAAudioManager.Stop ("RES_ID_SE_0203", false, 2);
		});
		//-------------------------------------------
		
		//登場演出BGM再生
		_beforeBGMResId		= SAAudioManager.GetCurrentBGMResID();
		// Records the BGM that was playing before switching to the entrance BGM.
		SAAudioManager.Play( "RES_ID_BGM_0003" ,false,2 );
		
		// Starts the timeline from frame 1 only after all handlers are registered, so early events
		// are not missed.
		GotoAndPlayMovie ("_root", 1, true);
		
	}

	#region rank関連
	/// <summary>
	/// Draws the first movie rank by weighted lot. The weight table is copied so that removing
	/// ranks leaves MOVIE_RANK_TABLE intact. rarityCD must be 1 to 6, because it indexes a
	/// six-entry list at rarityCD - 1.
	/// </summary>
	public static int GetFirstMovieRank(int rarityCD, int movieRank, int pageDiv ,int lowestRareRank){
		List<Dictionary<int, int>> rarityRankList = new List<Dictionary<int, int>> ();

		//ページ区分で抽選テーブルを取得
		switch (pageDiv) {
			// Page divisions 1 to 3 have their own tables; for example page 4 uses the -1 table.
			case 1:
			case 2:
			case 3:
				rarityRankList = MOVIE_RANK_TABLE [pageDiv];
				break;
			default:
				rarityRankList = MOVIE_RANK_TABLE [-1];
				break;
		}

		//区分の抽選テーブルを取得
		Dictionary<int, int> movieRankList = new Dictionary<int, int>(rarityRankList[rarityCD -1]);

		// 総和を計算
		int dataCount = 0;	
		// Totals the weights before any removal, so lot ranges from 1 to the full sum, e.g. 1 to
		// 100, because Random.Range excludes its integer maximum.
		foreach (int key in movieRankList.Keys) {
			dataCount += movieRankList[key];
		}

		//結果値
		int firstMovieRank = -1;

		//ランダム値
		int lot = UnityEngine.Random.Range(1, dataCount + 1);
		// Running total that the draw compares against lot.
		int count = 0;

		//ランクダウン処理
		for (int key = 1; key < lowestRareRank; key++) {
			// Ranks below lowestRareRank are removed, but their weight is added to count first, so
			// lots that would have landed on them go to the next remaining rank instead. Example
			// with page 1 and rarity 5 ({3:30, 4:70}) and floor 4: count starts at 30, and rank 4
			// then reaches 100, which is at least any lot.
			if(movieRankList.ContainsKey(key)){
				count += movieRankList [key];
				AppDebug.Log("[削除] : " + key + " : " + movieRankList [key] + "%");
				movieRankList.Remove (key);
				}
		}

		//抽選処理
		foreach (int key in movieRankList.Keys) {
			// Walks the remaining ranks accumulating weight, and picks the first rank whose
			// running total reaches lot. With {3:30, 4:70} and no floor, lots 1 to 30 give rank 3
			// and lots 31 to 100 give rank 4.
			count += movieRankList[key];
			
			if (count >= lot) {
				firstMovieRank = key;
				break;
			}
		}
		// Reached when the floor removed every candidate, e.g. rarity 1 (only rank 1) with floor
		// 3; the final rank is used instead.
		if (firstMovieRank == -1){
			AppDebug.LogError ("ランクアップLotErr Result=" + lot);
			firstMovieRank = movieRank;
		}
		return firstMovieRank;

	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="rarityCode">装備品、キャラのレアリティ</param>
	/// <param name="movieRank">演出の最終</param>
	/// <param name="pageDiv">演出ページの区分</param>
	/// <param name="tryCount">試行回数</param>
	/// <param name="lowestRareRank">演出の最終</param>
	public static void MovieRankTest(int rarityCode, int movieRank, int pageDiv , int tryCount, int lowestRareRank) {
		// Counts draws indexed by the returned rank, so only indices 1 to 4 can be non-zero.
		int [] rankResult = new int[6];
		
		for (int num = 0; num < tryCount; num++) {
			int firstMovieRank = GetFirstMovieRank(rarityCode, movieRank, pageDiv, lowestRareRank);
			rankResult [firstMovieRank]++;
		}
		
		string str = "[結果] pageDiv=" + pageDiv + ", RARE=" + rarityCode + " *************************************************************\n";
		for(int i=0; i<rankResult.Length; i++){
			str += "  firstRank[" + i + "] = "  + rankResult[i]+ "\n";
		}
		
		AppDebug.LogError(str);
	}

	/// <summary>
	/// 演出テストをする。
	/// </summary>
	public static void MovieRankTestAll(){
		int tryCount = 1000;
		
		// pageDiv 4 exercises the -1 fallback table; the floor is fixed at 1, so no ranks are
		// removed.
		for(int pageDiv = 1; pageDiv <= 4 ; pageDiv++){
			for(int rarityCD=1; rarityCD <=6; rarityCD++){
				// movieRank only matters here as the fallback when the draw finds nothing.
				int movieRank = rarityCD >= GACHA_MAX_RARITY_CD ? EFFECT_RARITY_CD_A : rarityCD;
				MovieRankTest(rarityCD, movieRank, pageDiv, tryCount, 1);
			}
		}
	}
	#endregion

	//指定画像の画像を書き換え
	//Androidでは起動時1回目のみしか、画像の置き換えがうまくいかないことへの対処として、1度目のみ置き換え処理をするようにしてあります。
	//  ※書き換わっていないものは、新規にロードする（起動直後の１回目のみ）、都度の書き換え処理時は、上記記載の通り２回走るのが嫌だそうです。
	/// <summary>
	/// Loads the image.
	/// </summary>
	/// <param name="param">Parameter.</param>
	public void loadImage (Dictionary<string, string> param) {
		//①サーバから取得した画像情報
		//	①－ラクンアイテムコードからレア度を特定
		//②IMGリソース読み込みに必要な情報
		//サーバから取得したラクンアイテムコード
		string	filePath					= param["GACHA_ITEM_FILE_PATH"];
		// Reads these keys directly, and runs from Start before OnStartLWF checks them, so they
		// must already be present.
		string	siCode						= param["SENARIO_CHARA_ITEM_CODE"];
		// Folder prefix for base image paths, i.e. "lwf_gacha_/" from the lowered _bytesFileName.
		string	resPath						= _bytesFileName.ToLower() + "/";

		AppDebug.Log( "ガチャ 画像置換処理start filePath=" + filePath + ", シナリオキャラITEM_CODE=" + siCode + ", rarityCD=" + rarityCD );

		Dictionary<string,string>	imgResList = new Dictionary<string, string> {
			{ "lwf_gacha_back_00a_1"				, "lwf_gacha_back_0{RARE_CD_FIRST}a"},
			{ "lwf_gacha_back_00b_1"				, "lwf_gacha_back_0{RARE_CD_FIRST}b"},
			{ "lwf_gacha_back_00c_1"				, "lwf_gacha_back_0{RARE_CD_FIRST}c"},
			{ "lwf_gacha_book_00a"					, "lwf_gacha_book_0{RARE_CD_FIRST}"},
			{ "lwf_gacha_book_effect_00a"			, "lwf_gacha_book_effect_0{RARE_CD_FIRST}"},

			{ "lwf_gacha_back_00a_2"				, "lwf_gacha_back_0{RARE_CD}a"},
			{ "lwf_gacha_back_00b_2"				, "lwf_gacha_back_0{RARE_CD}b"},
			{ "lwf_gacha_back_00c_2"				, "lwf_gacha_back_0{RARE_CD}c"},
			{ "lwf_gacha_book_00b"					, "lwf_gacha_book_0{RARE_CD}"},
			{ "lwf_gacha_book_effect_00b"			, "lwf_gacha_book_effect_0{RARE_CD}"},

			{ "lwf_gacha_chara_rep"					, "{ITEM_CODE}_full"},

		};

		// Extra swaps are queued only when IS_MULTI is exactly "1".
		if (param.ContainsKey ("IS_MULTI") && param ["IS_MULTI"].Equals("1")) {
			imgResList["lwf_gacha_effect_kirakira_00a"] = "lwf_gacha_effect_kirakira";
			imgResList["lwf_gacha_light_00a"]			= "lwf_gacha_light_0{RARE_CD_FIRST}";
			imgResList["lwf_gacha_light_00b"]			= "lwf_gacha_light_0{RARE_CD}";
		}

		
		// Ranks are zero-padded here, so rank 3 gives "lwf_gacha_ms_a03"; the ms_b images exist
		// only for ranks 3 and above.
		imgResList["lwf_gacha_ms_a_00a"]			= "lwf_gacha_ms_a" + firstMovieRank.ToString("00");
		
		if (firstMovieRank >= EFFECT_RARE_RANK_A) {
			imgResList["lwf_gacha_ms_b_00a_"]		= "lwf_gacha_ms_b" + firstMovieRank.ToString("00");
			
		}
		imgResList["lwf_gacha_ms_a_00b"]		= "lwf_gacha_ms_a" + movieRank.ToString("00");
		if (movieRank >= EFFECT_RARE_RANK_A) {
			imgResList["lwf_gacha_ms_b_00b_"]		= "lwf_gacha_ms_b" + movieRank.ToString("00");
			
		}
		
		// Rarity 6 and up adds the character-up image and swaps the fire images for their b
		// variants.
		if(rarityCD >= EFFECT_RARITY_CD_B){
			imgResList["lwf_gacha_chara_up_00_"]	= "lwf_gacha_chara_up_{SENARIO_CHARA_CD2}";
			
			//レアリティが６だった場合は「炎」の色を変える
			imgResList["lwf_gacha_fire_01a"]		= "lwf_gacha_fire_01b";
			imgResList["lwf_gacha_fire_02a"]		= "lwf_gacha_fire_02b";
			imgResList["lwf_gacha_fire_03a"]		= "lwf_gacha_fire_03b";
			imgResList["lwf_gacha_fire_04a"]		= "lwf_gacha_fire_04b";
		}
		//　⇒リソース名を展開
		
		foreach (string imgSrc in imgResList.Keys) {
			// Fills the placeholders: RARE_CD_FIRST and RARE_CD with the unpadded ranks, e.g.
			// first rank 3 turns "lwf_gacha_back_0{RARE_CD_FIRST}a" into
			// "RES_ID_lwf_gacha_back_03a", and ITEM_CODE with the item file path.
			string imgDest	= "RES_ID_" + imgResList [imgSrc];
			// Takes the last two characters of the scenario character code, so that code must be
			// at least two characters long or Substring throws.
			imgDest			= imgDest.Replace ("{SENARIO_CHARA_CD2}", siCode.Substring(siCode.Length -2, 2));
			imgDest			= imgDest.Replace ("{RARE_CD_FIRST}", firstMovieRank.ToString());
			imgDest			= imgDest.Replace ("{RARE_CD}", movieRank.ToString());
			imgDest			= imgDest.Replace ("{ITEM_CODE}", filePath);
			
			AppDebug.Log ("imgSrc = " + imgSrc + ", imgDest = " + imgDest+ " : firstMovieRank = "+ firstMovieRank.ToString() +", movieRank = " + movieRank.ToString());
			// Keyed by the LWF image name, so a later entry with the same key replaces the earlier
			// request.
			getObject (imgSrc, resPath + imgSrc, imgDest);
		}
	}
	
	/// <summary>
	/// リソースマネージャからリソースを取得。画像リソース置換対象リストにデータを追加
	/// </summary>
	/// <param name="paramKey">Param key.</param>
	/// <param name="baseImgPath">Base image path.</param>
	/// <param name="resName">Res name.</param>
	/// <param name="resType">Res type.</param>
	void getObject (string paramKey, string baseImgPath, string resName, Type resType = null) {
		//ガチャで表示するオブジェクトを全てメモリにキャッシュしておく
		_dicSwitchInfo [paramKey]	= new SwitchInfo( baseImgPath,resName,resType);			//文言設定項目が後々増えるかもしれないから、クラス作って入れておくことにした
		
		// The callback below captures this same SwitchInfo instance, which is the object
		// LoadEndWait polls.
		SwitchInfo	info = _dicSwitchInfo[paramKey];
		
		Type	resTypedefault = resType;
		// Defaults to loading a Texture; the type stored in SwitchInfo keeps the value passed in.
		if (resType == null) {
			resTypedefault = typeof( Texture );
		}
		
		//UIAtlasはtestureでは取れないので、gameObjectを取得して、UIAtlasは後でGetComponentで持ってくる
		if (resType == typeof(UIAtlas)) {
			resTypedefault = typeof( GameObject );
		}
		
		//リソースを取得
		SAResourceManager.GetObject( info.resID, resTypedefault, ( string resID, object newObj ) => {
			info.objRes	= newObj;
		} );
	}
	
	//あらかじめ読み込んでおいたリソースの差し替え
	public void replaceImage (Dictionary<string, string> param) {
		// Passes each entry's base image path, resource ID, type and loaded object to
		// switchTextureWithObj, so it must run after LoadEndWait has seen every object.
		foreach (string paramKey in _dicSwitchInfo.Keys) {
			SwitchInfo	info = _dicSwitchInfo[paramKey];
			switchTextureWithObj( info.baseImgName, info.resID, info.type, info.objRes);
		}
	}

	/// <summary>
	/// メイン抽選確定したレア度の結果から出現演出を決定
	/// </summary>
	/// <param name="rarityCD">レア度</param>
	/// <returns>演出の最終</returns>
	private int _GetMovieRank( int rarityCD ) {
		// Maps rarity 1 to rank 1, 2 to rank 2, 3 and 4 to rank 3, and 5 to 10 to rank 4; any
		// other value logs and falls back to rank 1.
		int movieRank = 1;
		switch( rarityCD ) {
		case 1:
			movieRank = 1;
			break;
		case 2:
			movieRank = 2;
			break;
		case 3:
		case 4:
			movieRank = 3;
			break;
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
			movieRank = 4;
			break;
		
		default:
			AppDebug.Log( "想定外のレア度が指定されました:" + rarityCD );
			movieRank = 1;
			break;
		}
		
		return movieRank;
	}
	
	
	/// <summary>
	/// Touch-driven state machine; the timeline events in OnStartLWF move it between phases, and
	/// states without a case, such as DUMMY, do nothing.
	/// </summary>
	public override void Update(){
		base.Update();
		
		switch (state) {
		case MOVIE_STATE.PRE_MOTION:
			break;

		case MOVIE_STATE.WAIT_FOR_CHARGE:
		case MOVIE_STATE.WAIT_FOR_CHARGE2:

			// On touch with a rank change, it disables skip and jumps to the "rank_up" label;
			// otherwise it resumes _root.
			if (isTouchStart ()) {
				
				if( isShowChangeEffect()) {
					_btSkip.isEnabled = false;
					switchState( MOVIE_STATE.WAIT_FOR_RELEASE2 );
					GotoAndPlayMovie ("_root", "rank_up", true);
				}else{
					switchState( MOVIE_STATE.WAIT_FOR_RELEASE );
					PlayMovie ("_root",false);
				}
				
			}
			break;
			
		case MOVIE_STATE.WAIT_FOR_RELEASE:
		case MOVIE_STATE.SHOW_RESULT:
			// Release only sets the flag; the FACE and BOOK_SHINE events read it to stop looping.
			if (isTouchEnd ()) {
				isReleased	= true;									//映像対象
			}
			if (isTouchStart ()) {
			}
			
			break;
			
		case MOVIE_STATE.WAIT_FOR_RELEASE2:
			if (isTouchEnd ()) {
				isReleased	= true;
			}
			break;
			
		// The final tap continues _root toward its End event.
		case MOVIE_STATE.WAIT_FOR_TAP:
			if (isTouchStart ()) {
				switchState( MOVIE_STATE.SHOW_RESULT2 );
				PlayMovie( "_root", false );
			}
			break;
			
		case MOVIE_STATE.SHOW_RESULT2:
			break;
			
		case MOVIE_STATE.MOVIE_FINISHED:
			// Switching to DUMMY first makes the close request happen only once, since DUMMY has
			// no case.
			if( isTouchStart() ) {
				switchState( MOVIE_STATE.DUMMY );
				UIPageGacha_Movie target = GameObject.Find("UIPageGacha_Movie").GetComponent<UIPageGacha_Movie>();
				if( target == null ) {
					AppDebug.Log("UIPageの制御スクリプトが取得できませんでした");
				}
				StopLoopSound();
				
				target.CloseRequest();
			}

			// Stops the sound again once per accumulated second; the modulo keeps the leftover
			// time, e.g. 1.02 becomes 0.02.
			_seStopTimer += Time.deltaTime;

			if( _seStopTimer >= 1)
			{
				SAAudioManager.Stop ("RES_ID_SE_0203", false, 2);
				_seStopTimer %= 1;
			}

			break;
		}
	}
	
	/// <summary>
	/// Single place for state changes, so every transition is logged.
	/// </summary>
	void switchState(MOVIE_STATE nextState) {
		AppDebug.Log ("switchState(" + state + " ⇒ " + nextState + ") *************************************");
		state	= nextState;
	}
	
	/// <summary>
	/// Stops all sound effects and the entrance BGM before the page closes.
	/// </summary>
	void StopLoopSound() {
		SAAudioManager.StopAllAtType (AUDIO_TYPE.SE, false, 2.0f);							//SE全停止
		
		SAAudioManager.Stop ("RES_ID_BGM_0003", false, 2);
	}
	
	/// <summary>
	/// EnterFrameイベント スクリプトから音再生などを行う
	/// </summary>
	void updateEnterFrame () {
		
		// Runs from the EnterFrame movie callback and looks up the current root frame in
		// DIC_FRAME_SOUND.
		int frame		= lwf.rootMovie.currentFrame;
		
		if (DIC_FRAME_SOUND.ContainsKey (frame.ToString ())) {
			SoundData data	= DIC_FRAME_SOUND [frame.ToString ()];
			string			resId = data.resName;
			
			AppDebug.Log ("サウンド再生：frame:" + frame + ", resId" + resId + string.Empty);
			if (data.state == SoundData.STATE.PLAY) {
				SAAudioManager.Play (resId ,false, 2);
			}else{
				SAAudioManager.Stop (resId, false, 2);
			}
		}
	}
	
	/// <summary>
	/// スキップする
	/// </summary>
	public void skipMovie () {	//二度操作できないように
		
		AppDebug.Log ("skipMovie() : state = " + state);
		
		// States before the result jump to a skip frame and apply the final visuals.
		// WAIT_FOR_RELEASE2, MOVIE_FINISHED and any state without a case are left as they are.
		switch (state) {
		case MOVIE_STATE.PRE_MOTION:
		case MOVIE_STATE.WAIT_FOR_CHARGE:
		case MOVIE_STATE.WAIT_FOR_RELEASE:
		case MOVIE_STATE.WAIT_FOR_CHARGE2:
		case MOVIE_STATE.SHOW_RESULT:
			//演出中なので直ぐにスキップ
			_btSkip.gameObject.SetActive( false );

			// The state is set before the jump, so a second call lands in the MOVIE_FINISHED case
			// and does nothing.
			switchState( MOVIE_STATE.MOVIE_FINISHED );

			// Frame 930 (skip2_3) when a rank change is shown, else frame 441 (skip1_2).
			if( isShowChangeEffect() ) {
				GotoAndPlayMovie ("_root", DIC_SKIP_LABEL["skip2_3"], true);
			}else{
				GotoAndPlayMovie ("_root", DIC_SKIP_LABEL["skip1_2"], true);
			}
			
			SAAudioManager.Stop ("RES_ID_SE_0203", false, 2);
			SAAudioManager.Stop ("RES_ID_SE_0202", false, 2);
			
			setFinalState();
			break;
			
		// The rank-up phase ignores skip; Update also disables the button when entering it.
		case MOVIE_STATE.WAIT_FOR_RELEASE2:
			break;
			
		// Once the rank change is over, skipping always goes to skip2_3.
		case MOVIE_STATE.WAIT_FOR_TAP:
		case MOVIE_STATE.SHOW_RESULT2:
			_btSkip.gameObject.SetActive( false );
			switchState( MOVIE_STATE.MOVIE_FINISHED );
			
			GotoAndPlayMovie ("_root", DIC_SKIP_LABEL["skip2_3"], true);

			setFinalState();
			break;
			
		case MOVIE_STATE.MOVIE_FINISHED:
			//終わってるので操作が遅いだけ
			break;
		}
		
		AppDebug.Log ("skipMovie()_ : state = " + state);
	}

	void setRareRankInfo() {
		
		// Builds the label from the rarity code, e.g. 5 gives "rarity_5".
		string		movieType	= "rarity_" + rarityCD.ToString();
		
		GotoAndPlayMovie (RARE_STAR_MC_NAME, movieType, false);
		GotoAndPlayMovie (RARE_TEXT_MC_NAME, movieType, false);
	}
	
	void setParticle_Light() {

		// Only ranks 3 and 4 have a light particle; other ranks show none.
		switch (movieRank) {
		case EFFECT_RARE_RANK_A: _objParticle3_Light.SetActive( true ); break;
		case EFFECT_RARE_RANK_B: _objParticle4_Light.SetActive( true ); break;
		}

	}
	
	void setFinalState() {
		
		// Applies what the SetRarity and PHANTOM_2 events and the book-light-off events would set,
		// so a skipped reveal ends with the same visuals.
		setRareRankInfo();

		setParticle_Light();
		_objParticleBookLight.SetActive( false );		//二度目の虹色パーティクルOFF
	}
	
	bool isShowChangeEffect() {
		// True when the drawn first rank is below the final rank (e.g. 3 then 4), or when the
		// rarity code is 6 or more, even if both ranks are equal.
		return firstMovieRank < movieRank || rarityCD >= GACHA_MAX_RARITY_CD;
	}
	
	/// <summary>
	/// MOVIE状態
	/// </summary>
	enum MOVIE_STATE
	{
		/// <summary>
		/// Phases of the reveal; the first block covers the reveal before any rank change, the
		/// second the phases after it.
		/// </summary>
		PRE_MOTION,			//共通演出
		WAIT_FOR_CHARGE,		//切り替え前の演出
		WAIT_FOR_RELEASE,	//切り替え前の演出  放して完了
		SHOW_RESULT,			//対応画像を表示
		PRE_MOTION2,		//ランクアップ
		WAIT_FOR_CHARGE2,	//ランクアップ後の演出
		WAIT_FOR_RELEASE2,	//ランクアップ後の演出
		WAIT_FOR_TAP,        //結果取得画像のタップ待ち
		SHOW_RESULT2,       //結果取得画像を表示

		MOVIE_FINISHED,		//演出終了
		DUMMY,                //演出終了（ダミー
	}
}
