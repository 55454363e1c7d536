/*
 * Builds and animates one battle wave. Setup stores the background resource id, adds a UI root and
 * registers it and the character root with the camera mover. The Create methods then place players
 * and enemies at table-driven positions, with their gauges and UI pieces, and add the background
 * sprite renderer. Each frame, Update eases the background brightness toward the target for the
 * current mode. It also fades a soul-burst tint and its effect objects in or out while
 * MGManager.SoulBurst is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
///バトルマスタースクリプト
///全体の制御
/// </summary>
[DisallowMultipleComponent]
public class MGWaveMaster : WeldaNex.SACustomBehaviour {

	// 背景バトルに応じて色変更
	private static float[] BG_COLOR_TARGET = new float[]{ 1f, 0.25f };

	/// <summary>
	/// 初期化処理が終わったかどうか
	/// </summary>
	bool _initComplete = false;
	public bool InitComplete
	{
		get { return _initComplete; }
	}
	/*
	 * 2:  0, 1. 
	 * 3:  0, 0.5f, 1. 
	 * 4:  0. 0.33f, 0.66f, 1.
	 * 5:  0, 0.25f, 0.5f, 0.75f, 1.
	 * 6:  しない 
	 */
	private static float[][]   positionTable =
	new float[][]
	{
		null,
		new float[] { 0.50f },
		new float[] { 0.33f, 0.66f },
		new float[] { 0.0f,	 0.50f, 1.0f  },
		new float[] { 0.0f,	 0.33f, 0.66f, 1.0f },
		new float[] { 0.0f,	 0.25f, 0.50f, 0.75f, 1.0f },
	};

	private static readonly float OFFSET_HIGHT = 0x3c;


    [SerializeField]
	private Transform       _objectRoot;    //キャラクタ・座標系
	public Transform        RootTrs         { get { return _objectRoot; } }

	private Transform       _uiRoot;        //ゲージ・座標系
	public Transform        RootTrsUI       { get { return _uiRoot; } }


    private SpriteRenderer _bgRenderer;
    private float _bgBrightLevel = 255.0f;

    /// <summary>
    /// 背景画像
    /// </summary>
    private string _bgImageFileResID = string.Empty;

    private MGDef.BG_MODE _bgMode = MGDef.BG_MODE.BATTLE;

	private GameObject     _soulBurstBGGo;
	private GameObject     _soulBurstEmitterGo;
	/// <summary>
	/// Kept between 0 and 1 by the clamp in Update; it moves by one per second, so a full fade in
	/// or out takes one second.
	/// </summary>
	private float          _soulBurstColorRate = 0.0f;


	public void Setup(string bgName)
	{
        // Only stored here; CreateBGObject reads it later, and the _uiRoot made below is needed by
        // the Create methods and by Reset, so Setup must run first.
        this._bgImageFileResID = bgName;
        
		GameObject uiParent = NGUITools.AddChild( MGManager.UI.TransParent.gameObject );
		uiParent.name = "MGWaveRootUITransform";
		this._uiRoot = uiParent.transform;


		//カメラ制御オブジェクト・初期化
		MGCameraMover cameraMover = GetComponent<MGCameraMover>();
		cameraMover.AddTargetTransform( _objectRoot );
		cameraMover.AddTargetTransform( _uiRoot );
	}



//---------------------------------------------------------------

//--- unity -----

	IEnumerator Start()
	{

		this._initComplete = true;
		yield return 0;
	}

	//毎フレーム
	void Update()
	{
        
        // Moves the level by a share of the remaining distance each frame: at 60 fps the share is
        // about 0.067, so going from 1 toward 0.25 the first step lands near 0.95.
        this._bgBrightLevel += ( MGWaveMaster.BG_COLOR_TARGET[(int)this._bgMode] - this._bgBrightLevel ) * Time.deltaTime * 4.0f;
		if( this._bgRenderer != null ) {
			// Uses the tint rate from the previous frame, since the rate is updated below. At rate
			// 0.5 the multipliers are 0.55, 0.75 and 0.85 with alpha 0.5; at rate 1 the background
			// is fully transparent.
			this._bgRenderer.color = new Color( 
			_bgBrightLevel * ( 1.0f - 0.9f * _soulBurstColorRate ), 
            _bgBrightLevel * ( 1.0f - 0.5f * _soulBurstColorRate ), 
            _bgBrightLevel * ( 1.0f - 0.3f * _soulBurstColorRate ), 
            ( 1.0f - _soulBurstColorRate ) );
		}
		if( MGManager.IsActive ){
			if ( MGManager.SoulBurst.IsActive ){
				_soulBurstColorRate +=  Time.deltaTime;
				// The null check means both effect objects are created only once per burst, and
				// the later destroy step removes them together.
				if( _soulBurstBGGo == null ){
					_soulBurstBGGo = CreateWork( MGManager.Prefab.get<GameObject>( "RES_ID_MGEFFECT_SOULBURST_MODELS" ), CacheTransform );
					_soulBurstEmitterGo = CreateWork( MGManager.Prefab.get<GameObject>( "RES_ID_MGEFFECT_SOULBURST_WORLD" ), this._objectRoot.parent );
				}
			}else{
				_soulBurstColorRate -= Time.deltaTime;
				if( _soulBurstColorRate <= 0.0f ){
					if( _soulBurstBGGo != null ){
						GameObject.Destroy( _soulBurstBGGo ); 
						_soulBurstBGGo = null;
						GameObject.Destroy( _soulBurstEmitterGo ); 
						_soulBurstEmitterGo = null;
					}
				}
			}
			_soulBurstColorRate = Mathf.Clamp( _soulBurstColorRate, 0.0f, 1.0f );
		}
	}


    public void setBGMode(MGDef.BG_MODE mode)
    {
        this._bgMode = mode;
    }

	/// <summary>
	/// 破棄
	/// </summary>
	public void Reset()
	{
		// Only the UI root from Setup is destroyed; the character root and the background object
		// stay.
		Destroy( _uiRoot.gameObject );
    }

	/// <summary>
	/// 現在のwaveを、Param管理のものに変換する
	/// </summary>
	public void DecodeCurrentWaveEnemyParam()
	{
		//まず、Param管理クラスのListをクリアする
		MGManager.Battle.ResetParamList( MGDef.TEAM.ENEMY );

		//API_CurrentWaveInfoから敵情報を取り出し、List<MGChrParam>に登録する
		List<API_maingame_startQuest.monsterInfo> monsterList = MGManager.Battle.API_CurrentWaveInfo.monsterList;
		// The enemy list is cleared first, so a second call replaces entries instead of appending.
		foreach( API_maingame_startQuest.monsterInfo monsterInfo in monsterList ){
			MGManager.Battle.AddParam( new MGChrParam( monsterInfo ), MGDef.TEAM.ENEMY );
		}
	}

	/// <summary>
	/// プレイヤーキャラクタ生成
	/// </summary>
	public void CreatePlayerWork()
	{
		Vector3 wkpos= new Vector3 (0, -100, 0);
        
        int idx = 0;
		foreach( MGChrParam param in MGManager.Battle.Players ){
			wkpos.x = (((idx%2)==0) ? (-120) : (-260) );
			// The table is indexed by team size, so the count must be 1 to 5, and entry 0 is null.
			// With two players, entries 0.33 and 0.66 give y = 0.33*270-60 = 29.1 and 0.66*270-60
			// = 118.2, with x at -120 and then -260.
			wkpos.y = (MGWaveMaster.positionTable[ MGManager.Battle.Players.Count ][idx] *  540f / 2f) - OFFSET_HIGHT;
			MGChrParam.CreateCharacterWork( param, wkpos, _objectRoot );
            
			++idx;

			// プレイヤーゲージ
			GameObject gobj = CreateWork( MGManager.Prefab.get<GameObject>( "RES_ID_UIOBJECTMAINGAME_GAUGEPLAYER" ), _objectRoot );
            UIObjectMainGame_GaugeBase gauge = gobj.GetComponent<UIObjectMainGame_GaugeBase>();
			gauge.SetParam( param );

            //左下スキルアイコン生成
            GameObject parent = CreateWork(MGManager.Prefab.get<GameObject>("RES_ID_UIOBJECTMAINGAME_CHRSKILLICONROOT"), this.RootTrsUI);
            UIObjectMainGame_ChrSkillIconRoot root = parent.GetComponent<UIObjectMainGame_ChrSkillIconRoot>();
            root.SetParam(param);
		}
	}


	/// <summary>
	/// 敵キャラクター生成
	/// </summary>
	public void CreateEnemyWork()
	{
		Vector3 wkpos = new Vector3( 140, 0, 0 );
		int idx = 0;
		foreach( MGChrParam param in MGManager.Battle.Enemies ){
			wkpos.x = (((idx%2)==0) ? (200) : (60) );
			// Uses the same scheme over a 200-unit span. With three enemies, entries 0, 0.5 and 1
			// give y = -60, 40 and 140 at x = 200, 60 and 200.
			wkpos.y = (MGWaveMaster.positionTable[ MGManager.Battle.Enemies.Count ][idx] *  200f) - OFFSET_HIGHT;
			MGChrParam.CreateCharacterWork( param, wkpos, _objectRoot );
			++idx;

			//レイド情報戦では敵のゲージを表示しない
			if( !MGManager.Battle.IsRaidBattle ){
                //敵HPゲージ生成
               
                    GameObject gobj = CreateWork(MGManager.Prefab.get<GameObject>("RES_ID_UIOBJECTMAINGAME_GAUGEENEMY"), _objectRoot);
                    UIObjectMainGame_GaugeBase gauge = gobj.GetComponent<UIObjectMainGame_GaugeBase>();
                    gauge.SetParam(param);
                
                
                //敵キャラボタン生成
                if(!MGManager.isTutorial)
                {
                    GameObject chrSelectButtonObject = CreateWork(MGManager.Prefab.get<GameObject>("RES_ID_MGOBJECT_CHRSELECTBUTTON"), this.RootTrsUI);
                    MGObject_ChrSelectButton chrSelectButton = chrSelectButtonObject.GetComponent<MGObject_ChrSelectButton>();
                    chrSelectButton.SetParam(param);
                }
			}
		}
	}

	public void CreateBGObject()
	{
		GameObject wkGameObject = CreateWork( MGManager.Prefab.get<GameObject>( "RES_ID_MGOBJECT_BGRENDERER" ), _objectRoot );
		this._bgRenderer = wkGameObject.GetComponent<SpriteRenderer>();
        // Until this runs, _bgRenderer is null and Update skips the color step.
        this._bgRenderer.sprite = MGManager.Prefab.get<Sprite>(this._bgImageFileResID);
	}
}
