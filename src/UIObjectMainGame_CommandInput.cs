/*
 * Drives the command panel for the acting character. It fills in name, level, rarity and element,
 * adds one change button per other formation member, and turns a button press or auto battle into
 * an order on that character. Setup must run before Start, a coroutine that waits for the
 * background texture before registering buttons and entering command mode. Input stays off until
 * ShowAnimationEnd. The first order sent hides the panel, resets the camera, runs the completion
 * callback and turns input off again. HideAnimationEnd destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIObjectMainGame_CommandInput : WeldaNex.SACustomBehaviour {
	private MGChrParam							_current;
	/// <summary>
	/// Formation members other than the current character, in formation order; entry i belongs to
	/// the button numbered i+1.
	/// </summary>
	private List<API_maingame_startQuest.phantomInfo>	_phantomList	= new List<API_maingame_startQuest.phantomInfo>();
	/// <summary>
	/// Buttons under this object keyed by GameObject name; Dictionary.Add throws if two buttons
	/// share a name.
	/// </summary>
	private Dictionary<string,UIButton> 		_btnDic			= new Dictionary<string,UIButton>();
	private List<UIObjectMainGame_ChangeInformation>	_changeInfoList	= new List<UIObjectMainGame_ChangeInformation>();
	
	[SerializeField]
		UITexture			_imageChrBG		= null;
	[SerializeField]
		UISprite			_imageRareStar	= null;
	[SerializeField]
		UISprite			_spriteElementMark	= null;
	[SerializeField]
		UILabel				_labelPhantomName		= null;
	[SerializeField]
		UILabel				_labelLevelNum		= null;
	[SerializeField]
		UIGrid				_informationRoot	= null;
	
			bool					_isInputEnable	= false;
			/// <summary>
			/// 0 is normal play; in setMode, 1 leaves only attack usable, 2 only special and 3 only
			/// shape change.
			/// </summary>
			int						_inputControlMode	= 0;
	
			// チュートリアル用ワーク
			bool					_isTutorialWorkCreate	= false;
	
	public	delegate void		CompleteCallback();
	public	CompleteCallback	_completeCB		= null;
			
	enum MODE {
		COMMAND,
		SHAPE_CHANGE,
	};
	
	public	void Setup( MGChrParam current , int inputControlMode = 0 ) {
		_current		= current;
		_inputControlMode	= inputControlMode;
	}

	IEnumerator Start() {

		// カメラをターゲットの正面に向ける
		MGManager.Camera.setTarget( new Vector3( -40.0f , 0 , 0 ) , 1.0f , 0.2f );
	
		_labelPhantomName.text		= _current.Name;
		_labelLevelNum.text			= _current.Master.LEVEL.ToString();
		if( _current.Master.IS_AROUSAL != 0 ) {
			// Awakened characters use the 02 sprite set and others 01; only the first character of
			// the rank's text is appended, so rank 5 gives a name ending in _05.
			_imageRareStar.spriteName	= "MGCommon_UI_ico_rare_02_0" + _current.Master.RARE_RANK.ToString()[0];
		} else {
			_imageRareStar.spriteName	= "MGCommon_UI_ico_rare_01_0" + _current.Master.RARE_RANK.ToString()[0];
		}

		_spriteElementMark.spriteName	= "ico_attribute_" + _current.Element.ToString("00");
		
		// チュートリアルの矢印
		if ( _inputControlMode != 0 ) {
			// The arrow prefab is requested only in tutorial modes; setMode later reads it from
			// the loaded prefabs.
			SACB_GetObjectRequest( "RES_ID_UIOBJECTMAINGAME_BUTTONINVENTORYARROW" , typeof( GameObject ) );
		}
		
		string resourceName = AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_BTBACK, _current.Master.FILE_PATH, 0);
		SACB_GetObjectRequest( resourceName , typeof( Texture ) );

		foreach( var evr in _current.Formation.phantomList ) {
			// Skips the entry equal to the current character's master so it is not offered as its
			// own change target.
			if( _current.Master == evr ) {
				continue;
			} 
				
			_phantomList.Add( evr );
		}
				
		int count = 0;
		foreach( var evr in _phantomList ) {
			
			count++;
			var go						= CreateWork( MGManager.Prefab.get<GameObject>("RES_ID_UIOBJECTMAINGAME_CHANGEINFORMATION_2") , _informationRoot.transform );
			var cInfo					= go.GetComponent<UIObjectMainGame_ChangeInformation>();
			_changeInfoList.Add( cInfo );
			// Names start at btChangeBtn01; UIButtonClicked parses this number back into a
			// _phantomList index.
			go.name			= "btChangeBtn" + count.ToString( "00" );
			cInfo.Setup( _current.Master , evr , _current.CoolDown( evr ) );
		}
		
		_informationRoot.Reposition();
		
		// Yields one frame at a time until the loader reports its requests finished; the texture
		// is read only after that.
		while( ! SACB_IsPrefabLoadEnd() ) {
			yield return 0;
		}
		
		_imageChrBG.mainTexture	= SACB_GetLoadedPrefab<Texture>( resourceName );

		UIButton[]	btList	= GetComponentsInChildren<UIButton>();
		foreach( var evr in btList ) {
			// Buttons that already have an onClick handler keep it; the rest are routed to
			// UIButtonClicked.
			if( evr.onClick.Count == 0 ) {
				evr.onClick.Add ( new EventDelegate (this, "UIButtonClicked"));
			}
			
			_btnDic.Add( evr.name , evr );
		}
		
		// setMode looks buttons up in _btnDic, so it has to come after the loop that fills it.
		setMode( MODE.COMMAND );
		
		Animator anm = GetComponent<Animator>();
		anm.SetBool( "bShow" , true );
		WeldaNex.SAAudioManager.Play( "RES_ID_SE_0012" , false , 2.0f );
		
		// Shifts the depth of the widgets under the information root by the parent panel's depth
		// so the created change buttons draw within this panel.
		NGUITools.AdjustDepth( _informationRoot.gameObject , transform.parent.GetComponent<UIPanel>().depth );
		
	}
	
	void Update() {
		
		// In auto battle a normal attack is sent on the first frame input is enabled;
		// setRequestSub then turns input off, unless getAttackRequest returns null, in which case
		// it retries every frame.
		if( _isInputEnable ) {
			// オート
			if ( MGManager.Battle.IsAuto ) {
				setRequestSub( MGDef.ATTACKLOG.NORMAL_ATTACK , MGManager.Action.getAttackRequest( _current ) );
			}
		}
	}
	
	protected void UIButtonClicked ()
	{
		// Presses before the show animation ends, or after an order has been sent, are ignored.
		if ( ! _isInputEnable ) return;

		var go = UIButton.current;

		if( go.name == "btShapeChange" ) {
			setMode( MODE.SHAPE_CHANGE );
			WeldaNex.SAAudioManager.Play( "RES_ID_SE_0001" , false , 2.0f );
		}
		
		if( go.name == "btReturn" ) {
			setMode( MODE.COMMAND );
			WeldaNex.SAAudioManager.Play( "RES_ID_SE_0001" , false , 2.0f );
		}
		
		if( go.name == "btChangeDetail" ) {
			foreach( var evr in _changeInfoList ) {
				evr.changeAnimation();
			}
			WeldaNex.SAAudioManager.Play( "RES_ID_SE_0001" , false , 2.0f );
		}
		
		if( go.name == "btSpecial" ) {
			setRequestSub( MGDef.ATTACKLOG.SPECIAL_ATTACK , MGManager.Action.getSpecialRequest( _current ) );
		}

		if( go.name == "btAttack" ) {
			setRequestSub( MGDef.ATTACKLOG.NORMAL_ATTACK , MGManager.Action.getAttackRequest( _current ) );
		}
		
		// Change buttons match by prefix and their number is 1-based, e.g. btChangeBtn02 picks
		// _phantomList[1]; the count check skips numbers above the list size.
		if( go.name.Contains( "btChangeBtn" ) ) {
			int		num		= int.Parse( go.name.Replace( "btChangeBtn" , string.Empty ) );
			if( _phantomList.Count >= num ) {
				setRequestSub( MGDef.ATTACKLOG.CHANGE , MGManager.Action.getShapeChangeRequest( _current , _phantomList[num-1] ) );
			}
		}


	}

	// コマンド実行
	void
	setRequestSub( MGDef.ATTACKLOG logType , List<MGActionBase.RequestBase> reqList ) {
		
		// A null request list sends nothing: the panel stays open and input stays enabled.
		if( reqList ==null ) {
			return;
		}
		
		_current.Order.SetRequest( logType , reqList );
		_current.Motion.Request( MGDef.UNIT_MOTION.ATK_IDLE );
		
		// 演出用カメラをリセットしておく
		Animator anm = GetComponent<Animator>();
		// Clearing bShow hides the panel; input is turned off below so no second order is sent
		// meanwhile.
		anm.SetBool( "bShow" , false );
		MGManager.Camera.resetTarget( 1.0f );
		if( _completeCB != null ) {
			_completeCB();
		}
		_isInputEnable = false;
		
		WeldaNex.SAAudioManager.Play( "RES_ID_SE_0001" , false , 2.0f );
		
	}
	
	public	void
	ShowAnimationEnd() {
		
		_isInputEnable		= true;
	}
	
	public void
	HideAnimationEnd() {
		
		Destroy( gameObject );
	}
	
	/// <summary>
	/// Command mode enables attack, special, shape change and enemy select and disables the change
	/// buttons; shape change mode does the reverse and sets bFlip. The checks that follow only
	/// disable buttons, and the tutorial modes override both.
	/// </summary>
	void setMode( MODE mode ) {
		Animator anm	= GetComponent<Animator>();
		bool	  isCmdMode	= ( mode == MODE.COMMAND );
		anm.SetBool( "bFlip" , ( ! isCmdMode ) );
		
		// These three buttons must exist under the panel, since the dictionary indexer throws on a
		// missing key.
		_btnDic["btSpecial"].isEnabled			= isCmdMode;
		_btnDic["btShapeChange"].isEnabled		= isCmdMode;
		_btnDic["btAttack"].isEnabled			= isCmdMode;
		
		foreach( var evr in _btnDic.Keys ) {
			var uib	= _btnDic[evr];
			if( uib.name.Contains( "btChangeBtn" ) )
				uib.isEnabled			= ( ! isCmdMode );
			
			if( uib.name.Contains( "btEnemySelect" ) )
				uib.isEnabled			= isCmdMode;
		}
		
		
		// スキルが足りない場合は無効化
		var list	= _current.getSkill( MGDef.SKILL_MASTER_DIV.SPECIAL );
		// Special needs at least one special skill and a full gauge: NowSp 80 of MaxSp 100 keeps
		// it disabled.
		if( list.Count == 0 || _current.NowSp < _current.MaxSp ) {
			_btnDic["btSpecial"].isEnabled	= false;
		}
		
		if( _phantomList.Count == 0 ) {
			_btnDic["btShapeChange"].isEnabled	= false;
		}
		
		// チュートリアルの場合操作を無効化
		switch ( _inputControlMode ) {
			case 0 : break;
			case 1 : _btnDic["btSpecial"].isEnabled			= false;
					 _btnDic["btShapeChange"].isEnabled		= false;
					 if ( ! _isTutorialWorkCreate ) {
					 	SACB_CreateWork( SACB_GetLoadedPrefab<GameObject>( "RES_ID_UIOBJECTMAINGAME_BUTTONINVENTORYARROW" ) , _btnDic[ "btAttack" ].gameObject.transform , new Vector3( 0.0f , 50.0f , 0.0f ) );
					 }
					 break;
			case 2:	 _btnDic["btAttack"].isEnabled			= false;
					 _btnDic["btShapeChange"].isEnabled		= false;
					 // Fills the SP gauge to its maximum each time setMode runs in this mode.
					 _current.addSpGauge( _current.MaxSp );
					 if ( ! _isTutorialWorkCreate ) {
					 	SACB_CreateWork( SACB_GetLoadedPrefab<GameObject>( "RES_ID_UIOBJECTMAINGAME_BUTTONINVENTORYARROW" ) , _btnDic[ "btSpecial" ].gameObject.transform , new Vector3( 0.0f , 50.0f , 0.0f ) );
					 }
					 break;
			case 3: _btnDic["btSpecial"].isEnabled		= false;
					_btnDic["btAttack"].isEnabled		= false;
					if ( ! _isTutorialWorkCreate ) {
						SACB_CreateWork( SACB_GetLoadedPrefab<GameObject>( "RES_ID_UIOBJECTMAINGAME_BUTTONINVENTORYARROW" ) , _btnDic[ "btShapeChange" ].gameObject.transform , new Vector3( 0.0f , 50.0f , 0.0f ) );
					 	// A second arrow points at the first change button when a formation member
					 	// produced one.
					 	if ( _btnDic.ContainsKey( "btChangeBtn01" ) ) {
					 		SACB_CreateWork( SACB_GetLoadedPrefab<GameObject>( "RES_ID_UIOBJECTMAINGAME_BUTTONINVENTORYARROW" ) , _btnDic[ "btChangeBtn01" ].gameObject.transform , new Vector3( 0.0f , 100.0f , 0.0f ) );
					 	}
					}
					break;
		}
		// Set for every mode, including 0, so no arrows appear on later calls.
		_isTutorialWorkCreate = true;
	}
	
}
