/*
 * Plays the enhance or limit-break LWF movie and drives it through a state machine. Start reads
 * the parameter dictionary from SAStackManager and asks loadImage to request every replacement
 * image into _dicSwitchInfo. The LoadEndWait coroutine waits until the page's status areas exist
 * and every requested resource has arrived, then sets LOAD_FINISHED. Update then calls
 * InitializeLwf with OnStartLWF, which checks the parameters, sets the rank and flag fields, swaps
 * in the images and registers the LWF event handlers that move `state` forward. OnTouchStart and
 * skipMovie read `state` to decide whether a touch resumes, closes or skips the movie.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LWF;
using WeldaNex;


/// <summary>
/// LWF制御クラス プレハブ配置で使用する前提で作って下さい。背景 前景の特例処理は無し。必要になったら改修しますので
/// </summary>
[ExecuteInEditMode]
public class LwfObject_Enhance : LWFObjectBase
{
    #region Const Properties

    // ========================================================================================
    // パラメータkeyリスト 

    /// <summary>	遷移先（進化または強化）先ファイルファイルパス	</summary>
    public const string TARGET_FILE_PATH    = "TARGET_FILE_PATH"; 
    /// <summary>	素材1ファイルパス（あれば）	</summary>
    public const string SRC_FILE_PATH1      = "SRC_FILE_PATH1";
    /// <summary>	素材2ファイルパス（あれば）	</summary>
    public const string SRC_FILE_PATH2      = "SRC_FILE_PATH2";
    /// <summary>	素材3ファイルパス（あれば）	</summary>
    public const string SRC_FILE_PATH3      = "SRC_FILE_PATH3";
    /// <summary>	素材4ファイルパス（あれば）	</summary>
    public const string SRC_FILE_PATH4      = "SRC_FILE_PATH4";
    /// <summary>	素材5ファイルパス（あれば） </summary>
    public const string SRC_FILE_PATH5      = "SRC_FILE_PATH5";
    /// <summary>	素材数（あれば）	</summary>
    public const string SRC_ITEM_COUNT      = "SRC_ITEM_COUNT";
    /// <summary> スキル強化（あれば）	</summary>
    public const string IS_SKILL_UP         = "IS_SKILL_UP";
    /// <summary> 限界突破（あれば）	</summary>
    public const string IS_RANK_UP          = "IS_RANK_UP";
    /// <summary> ランク（あれば）	</summary>
    public const string SUCCESS_RANK        = "SUCCESS_RANK";
    /// <summary> ランクバリエーション	</summary>
    public const string SUCCESS_RANK_VAL1   = "1";
    /// <summary> ランクバリエーション	</summary>
    public const string SUCCESS_RANK_VAL2   = "2";
    /// <summary> ランクバリエーション	</summary>
    public const string SUCCESS_RANK_VAL3   = "3";

    #endregion

    #region Structures


    /// <summary>
    /// Pairs a sound resource id with whether reaching its frame plays or stops that sound.
    /// </summary>
    public class SoundData
    {

        public string resName;
        public STATE state;

        /// <summary>
        /// The default sts of 0 is PLAY, the first enum member, so entries that give no state start
        /// their sound.
        /// </summary>
        public SoundData(string name, STATE sts = 0)
        {
            // For example "SE_0202" becomes "RES_ID_SE_0202", the same id that skipMovie stops
            // directly.
            resName = "RES_ID_" + name;
            state = sts;
        }


        public enum STATE
        {
            PLAY,
            STOP,
        }

    }

    #endregion


    #region Methods

    // ========================================================================================
    // 管理情報部

    Dictionary<string, SoundData> DIC_FRAME_SOUND = new Dictionary<string, SoundData>()
    {
                    {"30", new SoundData("SE_1602") },//最初の音
                    
                    {"100", new SoundData("SE_0202")},//強化カードⅠ~Ⅲ移動音
                    {"200", new SoundData("SE_0202",SoundData.STATE.STOP)},//強化カードⅠ~Ⅲ移動音
                    {"190", new SoundData("SE_0210") },//エクスプローションⅠ（赤1)
                    {"235", new SoundData("SE_0012") },//レベルアップ表示Ⅰ
                    {"340", new SoundData("SE_0210") },//エクスプローションⅡ（黄)

                    {"460", new SoundData("SE_1602") },//最初の音
                    
                    {"545", new SoundData("SE_0202") },//強化カードⅠ~Ⅲ移動音
                    {"620", new SoundData("SE_0210") },//エクスプローションⅢ（赤2)
                    {"665", new SoundData("SE_0210") },//エクスプローションⅣ（紫)
                    {"770", new SoundData("SE_0210") },//エクスプローションⅤ（赤3)
    };

    /// <summary>
    /// Root-movie frame numbers for skipping. skipMovie jumps to skip2_1 (frame 665) for a rank-up
    /// and to skip1_1 (frame 235) otherwise. Both frames are also keys in DIC_FRAME_SOUND.
    /// </summary>
    Dictionary<string, int> DIC_SKIP_LABEL = new Dictionary<string, int>()
    {
        {"skip1_1",235},
        {"skip1_2",305},
        {"skip1_3",340},
        {"skip2_1",665},
        {"skip2_2",735},
        {"skip2_3",770},
    };

    /// <summary>
    /// States advance in this order: LOADING (Start), LOAD_FINISHED (LoadEndWait), WAIT_FOR_PLAYING
    /// (Update), MOVIE_PLAYING (OnStartLWF), SHOW_RESULT (SHOW_RESULT_1), then WAIT_FOR_SKILLUP or
    /// MOVIE_FINISHED (END_1), SHOW_SKILLUP (touch), MOVIE_FINISHED (END_2), and finally DUMMY once
    /// a touch has closed the page.
    /// </summary>
    enum MOVIE_STATE
    {
        LOADING,            //!< 読み込み開始前
        LOAD_FINISHED,      //!< 読み込み開始～ムービー再生準備完了まで
        WAIT_FOR_PLAYING,   //!< ムービー再生準備完了～ムービー再生まで
        MOVIE_PLAYING,      //!< ムービー再生～ムービー完了まで
        SHOW_RESULT,      //!< 結果条件の装飾が表示開始中
        WAIT_FOR_SKILLUP,
        SHOW_SKILLUP,     //!< スキルUP時の差分演出
        MOVIE_FINISHED,     //!< ムービー再生完了以降
        DUMMY,              //!< 何もしない
    };
    [SerializeField]
    MOVIE_STATE state;
    
    /// <summary>
    /// frameごとに変更する要素があるかのリストを保持する
    /// </summary>
    Dictionary<string, SwitchInfo> _dicSwitchInfo = new Dictionary<string, SwitchInfo>();
    
    /// <summary>
    /// LWF内で使用するパーティクル情報のリスト
    /// </summary>
    [SerializeField]
    List<LwfParticleDef> particleInfo;
    
    /// <summary>
    /// lwf描画用のカメラ
    /// </summary>
    [SerializeField]
    public Camera lwfCamera;
    
    
    // ========================================================================================
    // UIオブジェクト部
    /// <summary>
    /// スキップボタンオブジェクト
    /// </summary>
    [SerializeField]
    UIButton _btSkip;

    /// <summary>
    /// Looked up by name in Start. The result events, OnTouchStart and skipMovie use it to show or
    /// hide the status areas.
    /// </summary>
    UIPageEnhance_Movie enhanceMovieComponent;

    // ========================================================================================
    // 内部変数

    string _bytesFileName = "LWF_ENHANCE";
    // ※※註：進化・強化パラメータは、クエストと同じ型である。
    Dictionary<string, string> _lwfParam;
    /// <summary>
    /// These defaults hold until OnStartLWF has checked the parameters and overwritten them. If the
    /// check fails, they keep these values.
    /// </summary>
    int _successRank = 2;
    bool _isRankUp = true;
    bool _isSkillLevelUp = true;
    /// <summary>
    /// Set by whichever of initSuccessRank or skipMovie shows the success text first, so the text
    /// label is not played twice.
    /// </summary>
    bool _isInitSuccessRank = false;

    /// <summary>
    /// One pending image replacement. objRes stays null until the SAResourceManager callback in
    /// getObject fills it, and LoadEndWait polls for that.
    /// </summary>
    public class SwitchInfo
    {
        public string baseImgName;    //!< 補間対象となる板ポリのオブジェクト名
        public string resID;          //!< SAResourceで確保したリソースのパス
        public System.Type type;      //!< SAResourceから取得するリソースオブジェクトのタイプ
        public object objRes;       //!< SAResourceから取得した、 SetTextureに用いるUnity標準のTextureオブジェクト
        public SwitchInfo(string imgName, string resourceID, System.Type objtype = null, object obj = null)
        {
            baseImgName = imgName;
            resID = resourceID;
            type = objtype;
            objRes = obj;
        }
    }
    /// <summary>
    /// The order matters: the skip button is hidden, the state is set to LOADING, resource requests
    /// are issued, and only then does the coroutine start waiting for them.
    /// </summary>
    void Start()
    {
        this._btSkip.gameObject.SetActive(false);


        // ムービー再生開始を通知する
        switchState(MOVIE_STATE.LOADING);

        // loadImage indexes TARGET_FILE_PATH without a key check, so this dictionary must hold
        // that key before Start runs.
        _lwfParam = SAStackManager.get("lwfParam") as Dictionary<string,string>;

        loadImage(_lwfParam);

		enhanceMovieComponent = GameObject.Find("UIPageEnhance_Movie").GetComponent<UIPageEnhance_Movie>();
		
		//静止画データが準備完了するまで待機
		StartCoroutine(LoadEndWait());

    }

    /// <summary>
    /// Only LOAD_FINISHED triggers work here. That state is set by LoadEndWait once every image has
    /// loaded.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (state == MOVIE_STATE.LOAD_FINISHED)
        {
            // 引数で渡している「バイトコードファイルの名前」は、ロードするときのリストに合わせて下さい。
            InitializeLwf(_bytesFileName, this.OnStartLWF);
            // Moving straight to WAIT_FOR_PLAYING makes InitializeLwf run only once instead of on
            // every frame.
            switchState(MOVIE_STATE.WAIT_FOR_PLAYING);
            return;
        }

    }

    /// <summary>
    /// 進化強化. start
    /// </summary>
    void OnStartLWF()
    {

        //素材数取得
        int thumbnailNum = 0;

        //バイトコードファイルのロードを実装する頃には、fppの定義にしている
        //lwfNameに「lwf」っていう文字列が含まれていた場合、拡張子が.lwf又は.bytes、どちらでも…　みたいな意図らしい。
        lwfName = SAResourceManager.makeLoadInfo("RES_ID_" + _bytesFileName)._resourceName;

        // The state is set before the parameter check. If the check fails, the state becomes
        // MOVIE_FINISHED, so the next touch closes the page.
        switchState(MOVIE_STATE.MOVIE_PLAYING);

        // If no camera was assigned in the inspector, the camera is found by its object name. A
        // failed lookup is only logged.
        if (lwfCamera == null)
        {
            lwfCamera = GameObject.Find("Camera(LWF)").GetComponent<Camera>();
        }
        if (lwfCamera == null)
        {
            AppDebug.Log("LWF描画用のcameraが取得できませんでした。");
        }

        // The enterFrame handler on the root movie is what plays and stops the sounds keyed by
        // frame in DIC_FRAME_SOUND.
        SetMovieEventHandler("_root",
            // load
            (movie) => { AppDebug.Log("●load : " + lwf.rootMovie.currentFrame); },
            // postLoad
            (movie) => { AppDebug.Log("●postLoad : " + lwf.rootMovie.currentFrame); },
            // unload
            (movie) => { AppDebug.Log("●unload" + lwf.rootMovie.currentFrame); },
            // enterFrame
            (movie) => { updateEnterFrame(); },
            // mouseMove
            (movie) => { },
            // mouseIn
            (movie) => { }
            );


        // 何はともあれLWFクラスを作る必要がある
        LoadLWF(this.lwfCamera);

        AppDebug.Log("LwfObjectの制御がスタートしました lwfファイル名=" + lwfName);



        //=================スクリプト内イベント通知============================

        //パラメータ異常確認
        Dictionary<string,string> param = _lwfParam;
        // These keys are required. SRC_FILE_PATH2 to SRC_FILE_PATH5 are optional and are only
        // loaded when present.
        string[] checkKeys = {
	        TARGET_FILE_PATH    
	       ,SRC_FILE_PATH1      
	       ,SRC_ITEM_COUNT      
	       ,IS_SKILL_UP         
	       ,IS_RANK_UP          
	       ,SUCCESS_RANK        
        };

        foreach(string key in checkKeys) {

	        // A key that is missing or holds an empty string stops setup here: no event handlers
	        // are registered, and the movie is not started from frame 1.
	        if (param.ContainsKey(key) == false || param[key].Length <= 0) {
		        AppDebug.LogError("必須パラメータが未指定です paramName=" + key );
		        this._btSkip.gameObject.SetActive(false);
		        switchState(MOVIE_STATE.MOVIE_FINISHED);
		        return;
	        }
        }

        // 1 stays the count if int.Parse throws.
        thumbnailNum = 1;

        
        try{
	        // The count is clamped to the range 1..5. For example, "7" gives 5, "0" gives 1, and
	        // "abc" throws and leaves the count at 1.
	        thumbnailNum = int.Parse(param[SRC_ITEM_COUNT]);
	        if (thumbnailNum > 5) {
		        thumbnailNum = 5;	//5以下
	        } 
	        if (thumbnailNum < 1) {
		        thumbnailNum = 1;	//1以上
	        } 

        }  catch (System.Exception ex) {

	        AppDebug.LogError("素材数の取得に失敗しました :" + param[SRC_ITEM_COUNT] + ":" + ex.Message );

        }


        // A value other than "1", "2" or "3", such as "4", leaves the rank at 1.
        _successRank = 1;
        switch (param[SUCCESS_RANK]) {
        case SUCCESS_RANK_VAL1:
	        _successRank = 1;
	        break;
        case SUCCESS_RANK_VAL2:
	        _successRank = 2;
	        break;
        case SUCCESS_RANK_VAL3:
	        _successRank = 3;
	        break;
        }

        // Only the exact string "0" means false. "1", "" or "false" all count as true.
        _isRankUp = param[IS_RANK_UP] == "0"? false: true;
        _isSkillLevelUp = param[IS_SKILL_UP] == "0"? false: true;

        //=============スクリプトからの画像差し替え処理========

        replaceImage(param);

        // 1.次のフレームに行くと同時に呼ばれます
        SetEventHandler("START", (movie, button) => {

	        // START picks the timeline branch: a rank-up goes to the "rankup" label and everything
	        // else goes to "enhance".
	        AppDebug.Log("event:STARTがコールされました");

	        if(_isRankUp){
		        //ランクアップの場合は上限解放表示ラベルへ
		        GotoAndPlayMovie("_root", "rankup", true);
	        }else{
		        GotoAndPlayMovie("_root", "enhance", true);
	        }

        });

        // 2.次のフレームに行くと同時に呼ばれます
        SetEventHandler("FADE_IN", (movie, button) => {

	        AppDebug.Log("event:FADE_INがコールされました");

	        // LWF側を呼ぶ
	        string itemStr = "item_" + thumbnailNum.ToString("D2");
	        // The lambda captures thumbnailNum after clamping. A count of 3 gives "item_03", which
	        // selects that thumbnail layout.
	        GotoAndPlayMovie("_root.lwf_enhance_thumbnail_all", itemStr, false);

            // スキップボタンは「素材情報開始」のタイミングで表示する
            this._btSkip.gameObject.SetActive(true);
            // From here until SHOW_RESULT_1 or the end, the skip button can trigger skipMovie.
            this._btSkip.isEnabled = true;

        });

        // 3.次のフレームに行くと同時に呼ばれます
        SetEventHandler("START_THUMBNAIL_MC2", (movie, button) => {

	        AppDebug.Log("event:START_THUMBNAIL_MC2がコールされました");

	        string itemStr = "item_" + thumbnailNum.ToString("D2");
	        GotoAndPlayMovie("_root.lwf_enhance_thumbnail_all2", itemStr, false);

        });

        // 4.次のフレームに行くと同時に呼ばれます
        SetEventHandler("START_THUMBNAIL_MC3", (movie, button) => {

	        AppDebug.Log("event:START_THUMBNAIL_MC3がコールされました");

	        string itemStr = "item_" + thumbnailNum.ToString("D2");
	        GotoAndPlayMovie("_root.lwf_enhance_thumbnail_all", itemStr, false);
	        // This handler restarts the first thumbnail container and also starts the third one on
	        // the same item label.
	        GotoAndPlayMovie("_root.lwf_enhance_thumbnail_all3", itemStr, false);

        });

        // 5.次のフレームに行くと同時に呼ばれます
        SetEventHandler("SHINE_ITEM", (movie, button) => {

	        AppDebug.Log("event:SHINE_ITEMがコールされました");

        });

        // 6.次のフレームに行くと同時に呼ばれます
        SetEventHandler("SHOW_RESULT_1", (movie, button) => {

	        AppDebug.Log("event:SHOW_RESULT_1がコールされました");
	        //強化・限界突破終了時点でスキップボタン削除
            this._btSkip.gameObject.SetActive(false);

            // In SHOW_RESULT, both skipMovie and OnTouchStart do nothing.
            switchState(MOVIE_STATE.SHOW_RESULT);
			// A rank-up does not show the success-rank text.
			if(!_isRankUp)
			{
				initSuccessRank();
			}

        });

         // 7.次のフレームに行くと同時に呼ばれます
        SetEventHandler("SHOW_RESULT_2", (movie, button) => {

	        AppDebug.Log("event:SHOW_RESULT_2がコールされました");

			// The experience status area stays visible until a touch in WAIT_FOR_SKILLUP hides it
			// again.
			enhanceMovieComponent.ExpUpStatusArea.SetActive(true);

        });

        // 8.次のフレームに行くと同時に呼ばれます
        SetEventHandler("SHOW_RESULT_3", (movie, button) => {

	        AppDebug.Log("event:SHOW_RESULT_3がコールされました");

        });

        // 9.次のフレームに行くと同時に呼ばれます
        SetEventHandler("END_1", (movie, button) => {

			// A skill level-up waits for a touch before its extra part plays. Without one, the
			// movie is finished here.
			if (_isSkillLevelUp)
			{
                // OnTouchStart in this state hides the experience area and resumes the root movie.
                switchState(MOVIE_STATE.WAIT_FOR_SKILLUP);
			}else{
                _btSkip.gameObject.SetActive(false);

                switchState(MOVIE_STATE.MOVIE_FINISHED);
			}

        });

        // 10.次のフレームに行くと同時に呼ばれます
        SetEventHandler("SHOW_RESULT_4", (movie, button) => {

	        AppDebug.Log("event:SHOW_RESULT_4がコールされました");

            // Shown during the skill-up part that follows the touch.
            enhanceMovieComponent.SkillUpStatusArea.SetActive(true);

        });

        // 11.次のフレームに行くと同時に呼ばれます
        SetEventHandler("END_2", (movie, button) => {

	        //スキップボタン削除
            _btSkip.gameObject.SetActive(false);

            // From here, the next touch closes the page in OnTouchStart.
            switchState(MOVIE_STATE.MOVIE_FINISHED);


        });

        // Started only after every handler is registered, so START and the later events are not
        // missed.
        GotoAndPlayMovie("_root", 1, true);

    }
	
	//ロードを行って全ImageがGetObjectしたら完了・画像は後で動的に取得したりしないように準備しておく
	IEnumerator LoadEndWait() {

		// This is the same page object that Start caches in enhanceMovieComponent.
		UIPageEnhance_Movie uiPageScript = GameObject.Find("UIPageEnhance_Movie").GetComponent<UIPageEnhance_Movie>();
		//PageのプレハブのAwakeが終了する前に進化強化演出シーンの再生が始まらないように待機
		while(true){
			// Both status areas must be assigned before playback, because the result events and
			// skipMovie call SetActive on them.
			if(uiPageScript.ExpUpStatusArea != null && uiPageScript.SkillUpStatusArea != null){
				break;
			}
			
			// Yields once per frame until the condition holds.
			yield return 0;
		}
		
		
		while(true){
			// Counts the entries whose resource has arrived. With an empty dictionary, 0 >= 0 and
			// the loop ends at once.
			int cnt = 0;
			foreach(string key in _dicSwitchInfo.Keys) {
				if(_dicSwitchInfo[key].objRes != null) {
					++cnt;
				}
			}
			if(cnt >= _dicSwitchInfo.Count) {
				break;
			}
			
			yield return 0;
		}
		
		
		// The next Update sees this state and initializes the LWF.
		switchState(MOVIE_STATE.LOAD_FINISHED);
		
		yield return 0;

	}
	
    /// <summary>
    /// パラメータ要素に応じた画像を取得しに行く（ただし取得しに行くだけ、取得完了しても切り替えは行われない）
    /// </summary>
    /// <param name="param"></param>
    public void loadImage(Dictionary<string,string> param) {


        // "LWF_ENHANCE" gives "lwf_enhance/", so the target image becomes
        // "lwf_enhance/lwf_enhance_chara_rep".
        string basePath = _bytesFileName.ToLower() + "/";
        // めっちゃ手動。正しいデータオブジェクトさえ渡せれば不要だけど
        getObject(TARGET_FILE_PATH, basePath + "lwf_enhance_chara_rep", "RES_ID_" + param[TARGET_FILE_PATH] + "_full");
        // Optional materials that are missing or empty are never added to _dicSwitchInfo, so
        // LoadEndWait does not wait for them.
        if( param.ContainsKey(SRC_FILE_PATH1) && param[SRC_FILE_PATH1].Length > 0) {
            getObject(SRC_FILE_PATH1, basePath + "lwf_enhance_thumbnail_01", "RES_ID_" + param[SRC_FILE_PATH1] + "_icon", typeof(UIAtlas));
        }
        if( param.ContainsKey(SRC_FILE_PATH2) && param[SRC_FILE_PATH2].Length > 0) {
            getObject(SRC_FILE_PATH2, basePath + "lwf_enhance_thumbnail_02", "RES_ID_" + param[SRC_FILE_PATH2] + "_icon", typeof(UIAtlas));
        }
        if( param.ContainsKey(SRC_FILE_PATH3) && param[SRC_FILE_PATH3].Length > 0) {
            getObject(SRC_FILE_PATH3, basePath + "lwf_enhance_thumbnail_03", "RES_ID_" + param[SRC_FILE_PATH3] + "_icon", typeof(UIAtlas));
        }
        if( param.ContainsKey(SRC_FILE_PATH4) && param[SRC_FILE_PATH4].Length > 0) {
            getObject(SRC_FILE_PATH4, basePath + "lwf_enhance_thumbnail_04", "RES_ID_" + param[SRC_FILE_PATH4] + "_icon", typeof(UIAtlas));
        }
        if( param.ContainsKey(SRC_FILE_PATH5) && param[SRC_FILE_PATH5].Length > 0) {
            getObject(SRC_FILE_PATH5, basePath + "lwf_enhance_thumbnail_05", "RES_ID_" + param[SRC_FILE_PATH5] + "_icon", typeof(UIAtlas));
        }
    }
    /// <summary>
    /// Entries are keyed by parameter key, so calling this again for the same key replaces the
    /// earlier SwitchInfo.
    /// </summary>
    private void getObject(string paramKey, string baseImgPath, string resName,System.Type resType = null) {
        _dicSwitchInfo[paramKey] = new SwitchInfo(baseImgPath,resName, resType);
        var info = _dicSwitchInfo[paramKey];
        {
            // The load type is Texture when none is given, and GameObject for UIAtlas.
            // SwitchInfo.type keeps the original UIAtlas for switchTextureWithObj.
            var type = resType;
            if(resType == null){ type = typeof(Texture);}
            if(resType == typeof(UIAtlas)) { type = typeof(GameObject); }
            // The callback writes into the captured SwitchInfo, which is the object that
            // LoadEndWait and replaceImage read.
            SAResourceManager.GetObject(info.resID, type,
                (string resID, object newObj) => {
	                info.objRes = newObj;
	            }
	        );
        }

    }

    /// <summary>
    /// 読み込んで貯めてる部分画像達を切り替える
    /// </summary>
    /// <param name="param"></param>
    public void replaceImage( Dictionary<string,string> param) {
        
        // Applies every image requested by loadImage. OnStartLWF calls this after LoadLWF.
        foreach(string paramKey in _dicSwitchInfo.Keys) {
            var info = _dicSwitchInfo[paramKey];
            switchTextureWithObj(info.baseImgName, info.resID, info.type, info.objRes);

        }
        

    }
    /// <summary>
    /// オブジェクト構築が終わったら呼ばれます,FGスクリプト上のスキップボタン（BTN_RESULT_SKIP）が入ったレイヤー皿(current)の配置完了後にagent側からスキップが呼ばれます
    /// </summary>
    public override void OnTouchStart()
    {

        // Only WAIT_FOR_SKILLUP and MOVIE_FINISHED react to a touch. The other states ignore it.
        switch (state)
        {
            case MOVIE_STATE.MOVIE_PLAYING:
            {

                break;
            }
            case MOVIE_STATE.SHOW_RESULT:
            {
                break;
            }
            case MOVIE_STATE.WAIT_FOR_SKILLUP:
            {
                // Switching to SHOW_SKILLUP first means a second touch does nothing until END_2
                // sets MOVIE_FINISHED.
                switchState(MOVIE_STATE.SHOW_SKILLUP);
				enhanceMovieComponent.ExpUpStatusArea.SetActive(false);
                PlayMovie("_root", true);
                break;
            }
            case MOVIE_STATE.SHOW_SKILLUP:
            {
                break;
            }
            case MOVIE_STATE.MOVIE_FINISHED:
            {
                // Moving to DUMMY first makes further touches fall into default, so CloseRequest
                // is issued once.
                switchState(MOVIE_STATE.DUMMY);

                UIPageEnhance_Movie page = GameObject.Find("UIPageEnhance_Movie").GetComponent<UIPageEnhance_Movie>();
                if (page == null)
                {
                    AppDebug.Log("UIPageの制御スクリプトが取得できませんでした");
                }

                // ムービーBGMの停止
                StopLoopSound();

                // メニューシーンに自分を終演報告する
                page.CloseRequest();
                break;
            }
            default:
            {
                break;
            }

        }

    }

	/// <summary>
	/// _successRank 2 gives "success_02", the label played in the success text movie.
	/// </summary>
	void initSuccessRank()
	{
        //進化or限界突破を取得して文字差し替え。
        string strSuccess = "success_" + _successRank.ToString("D2");
		//LWF側を呼ぶ
		GotoAndPlayMovie("_root.lwf_enhance_text_success_all", strSuccess, false);

		// skipMovie checks this flag so it does not replay the text.
		_isInitSuccessRank = true;
	}
	
    /// <summary>
    /// Every state change goes through here so that each transition is logged.
    /// </summary>
    void switchState(MOVIE_STATE nextState)
    {
        AppDebug.Log("switchState(" + state + " ⇒ " + nextState + ") *************************************");
        state = nextState;
    }

    /// <summary>
    /// Stops every SE, not only the looping ones. It is called just before the page is closed.
    /// </summary>
    void StopLoopSound()
    {
		//進化・限界突破の音全部止める
		SAAudioManager.StopAllAtType(AUDIO_TYPE.SE);
    }

    /// <summary>
    /// Looks up the current root frame as a string. Frame 30 plays "RES_ID_SE_1602", frame 200
    /// stops "RES_ID_SE_0202", and frames with no entry do nothing.
    /// </summary>
    void updateEnterFrame()
    {
        int frame = this.lwf.rootMovie.currentFrame;
        if (DIC_FRAME_SOUND.ContainsKey(frame.ToString()))
        {
            SoundData data = DIC_FRAME_SOUND[frame.ToString()];
            string resId = data.resName;
            AppDebug.Log("サウンド再生：frame:" + frame + ", resId" + resId + "");
            if (data.state == SoundData.STATE.PLAY)
            {
                SAAudioManager.Play(resId);
            }
            else
            {
                SAAudioManager.Stop(resId);
            }
        }
    }

	/// <summary>
	/// Acts only in MOVIE_PLAYING. In every other state, it just logs.
	/// </summary>
	public void skipMovie()
	{
		AppDebug.Log("skipMovie() : state = " + state);
		
        switch (state)
		{
			case MOVIE_STATE.MOVIE_PLAYING:
			{

				// SE_0202 is started at frames 100 and 545 but only stopped at frame 200, so
				// jumping ahead would skip that stop. The sound is stopped by hand first.
				if(_isRankUp)
				{
				    // SE停止
                    SAAudioManager.Stop("RES_ID_SE_0202");
					//ラベルジャンプ
					GotoAndPlayMovie("_root", DIC_SKIP_LABEL["skip2_1"], true );
				}else{

					//まだresult情報表示してない場合は
					if(!_isInitSuccessRank){
                        //進化or限界突破を取得して文字差し替え。
			            string strSuccess = "success_" + _successRank.ToString("D2");
			            //LWF側を呼ぶ
			            GotoAndPlayMovie("_root.lwf_enhance_text_success_all", strSuccess, false);

			            _isInitSuccessRank = true;
					}
					
					enhanceMovieComponent.ExpUpStatusArea.SetActive(true);
				    // SE停止
                    SAAudioManager.Stop("RES_ID_SE_0202");
					//ラベルジャンプ
					GotoAndPlayMovie("_root", DIC_SKIP_LABEL["skip1_1"], true );
				}
				break;
			}
			case MOVIE_STATE.SHOW_RESULT:
			{
				break;
			}
			case MOVIE_STATE.WAIT_FOR_SKILLUP:
			{
				break;
			}
			case MOVIE_STATE.SHOW_SKILLUP:
			{
				break;
			}
			case MOVIE_STATE.MOVIE_FINISHED:
			{
				break;
			}
			default:
			{
				break;
			}


		}
		AppDebug.Log("skipMovie()_ : state = " + state);
	}



	#endregion
}
