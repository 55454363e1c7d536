/*
 * Drives a unit's SpriteStudio 5 animation. Start waits for SADataManager, loads the body prefab,
 * texture, UV data and arousal effect, swaps the images, then scans every animation's user-data
 * text for effect triggers and preloads their prefabs before setting _isInit and requesting IDLE.
 * Each frame, updateMotion plays the animation for a newly requested motion; the play-end callback
 * either returns to IDLE or sets _motionEnd. During playback, GetUserData spawns the preloaded
 * effects at the named parts. Update keeps the shadow and arousal effect tracking part P0010.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

public class MGUnitMotionSS5 : MGUnitMotionBase
{
	Transform _shadowObjectTrandform = null;
	SpriteRenderer _shadowObjectRenderer = null;
	MGUnitArousalEffect _objArousalEffect = null;

	/// <summary>
	/// Parsed form of one user-data line such as "EF4011:ET", which gives ResID "RES_ID_EF4011"
	/// with both IsElement and IsTrace set.
	/// </summary>
	private class EffectTrg
	{
		private EffectTrg( string trigger )
		{
			string[] strs = trigger.Split( ':' );
			if ( strs.Length > 0 )
			{
				ResID = "RES_ID_" + strs [0];
				if ( strs.Length > 1 )
				{
					IsElement = strs[1].Contains("E");
					IsTrace = strs[1].Contains("T");
				}
			}
		}

		public static EffectTrg CreateEffectTrg( string trigger )
		{
			// Lines that start with "EFF" are rejected, so only lines starting with "EF" and a
			// different next character become triggers.
			if ( trigger.IndexOf( "EFF" ) == 0)
			{
				return null;
			}
			if ( trigger.IndexOf( "EF" ) != 0 )
			{
				return null;
			}
			return new EffectTrg( trigger );
		}

		public bool IsTrace = false;
		public bool IsElement = false;
		public string ResID = string.Empty;
	}

    Transform _p0010Transform;

	Script_SpriteStudio_PartsRoot _SS5Root = null;

	string _bodyName = "RES_ID_BODY001_SWORD";
	string _mfFlg = "_m";

	ImageChanger _imageChanger = null;

	bool _motionEnd = false;

	Dictionary<string, GameObject> _partsNameGO = new Dictionary<string, GameObject>();
	
	/// <summary>
	/// True only when no request is pending and either a looping idle motion is playing or
	/// EndAnimation has set _motionEnd.
	/// </summary>
	public override bool IsMotionEndOrIdle
	{
		get
		{
			if (_unitAction != _unitActionReq)
			{
				return false;
			}
			if (_unitAction == MGDef.UNIT_MOTION.IDLE)
			{
				return true;
			}
			if (_unitAction == MGDef.UNIT_MOTION.ATK_IDLE)
			{
				return true;
			}
			return _motionEnd;
		}
	}

	public override void setForceHide(bool flag)
	{
		if (_SS5Root!=null)
		{
			_SS5Root.FlagHideForce = flag;
		}
	}

	// Use this for initialization
	IEnumerator Start()
	{
		while(!SADataManager.IsInit)
		{
			yield return 0;
		}

		// The suffix is appended to most animation keys in updateMotion, so these animations must
		// exist in both "_m" and "_f" form.
		if (_genderType == 1)
		{
			_mfFlg = "_f";
		}

		_bodyName = "RES_ID_BODY001_" + MGDef.WeaponInfo.GetWeaponName(_weaponType);

		SACB_GetObjectRequest(_bodyName, typeof(GameObject));
		// The body prefab was requested under the unreplaced path; only the texture, UV and
		// DoImageChange lookups use the replaced _filePath.
		_filePath = _filePath.Replace( "i60100004", "i50140000" );

		SAResourceManager.GetObject(
			SACB_SetPrefabLoadName(
			AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_TEX, _filePath)),
			typeof(Texture2D),
			new SAResourceManager.getObjectCallback(SACB_PrefabLoadCallback));
		SAResourceManager.GetObject(
			SACB_SetPrefabLoadName(
			AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_UV, _filePath)),
			typeof(TextAsset),
			new SAResourceManager.getObjectCallback(SACB_PrefabLoadCallback));

		SACB_GetObjectRequest( "RES_ID_MGUNITAROUSALEFFECT", typeof( GameObject ) );

		// ボディポーツの作成
		while (!SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}

		// The body starts force-hidden and stays hidden until setForceHide(false) is called.
		CreateWork(SACB_GetLoadedPrefab< GameObject >(_bodyName), CacheTransform);

		_SS5Root = GetComponentInChildren<Script_SpriteStudio_PartsRoot>();
		_SS5Root.FlagHideForce = true;
		_SS5Root.FunctionPlayEnd = new Library_SpriteStudio.FunctionCallBackPlayEnd(EndAnimation);
		_SS5Root.FunctionUserData = new Library_SpriteStudio.FunctionCallBackUserData(GetUserData);

		// 画像交換ウィンドウを被せる
		yield return StartCoroutine(DoImageChange());

		// ユーザーデータの解析
		yield return 0;

		// Every trigger is preloaded here because GetUserData only spawns prefabs that have
		// already loaded and silently skips the rest.
		Library_SpriteStudio.AnimationData[] adList = _SS5Root.SpriteStudioDataReferenced.ListNodeAnimationData;
		foreach( Library_SpriteStudio.AnimationData anim in adList )
		{
			foreach( Library_SpriteStudio.KeyFrame.ValueUser.Data point in anim.ArrayDataBodyUser )
			{
				if ( point.IsText == false )
				{
					continue;
				}
				string[] keys = point.Text.Split( '\n' );
				foreach( string key in keys )
				{
					EffectTrg effTrg = EffectTrg.CreateEffectTrg( key );
					if ( effTrg == null )
					{
						continue;
					}
					if ( effTrg.IsElement )
					{
						// The element suffix is added the same way in GetUserData, so both places
						// must build identical resource IDs.
						effTrg.ResID += "_" + _elementType.ToString();
					}
					SACB_GetObjectRequest( effTrg.ResID, typeof( GameObject ) );
				}
			}
		}

		while (!SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}

        {
            // P0010 is the part that the shadow and the arousal effect follow in Update; if it is
            // missing, Update does nothing after updateMotion.
            GameObject go = SAUtility.findChildObjectRelative(_SS5Root.transform, "P0010");
            if (go != null)
            {
                _p0010Transform = go.transform;
            }
        }

        _shadowObjectTrandform = CacheTransform.Find("spriteShadow");
        if (_shadowObjectTrandform)
        {
            _shadowObjectRenderer = _shadowObjectTrandform.GetComponent<SpriteRenderer>();
        }

        {
            GameObject go = _SS5Root.gameObject;
            if (go!=null)
            {
                // The effect is parented under the SS5 root and starts inactive until
                // setArousalEffectState enables it.
                GameObject objEffect = CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_MGUNITAROUSALEFFECT"), go.transform);
                objEffect.SetActive(false);
                _objArousalEffect = objEffect.GetComponent<MGUnitArousalEffect>();
            }
        }

        // _isInit must be set before Request, otherwise updateMotion ignores the IDLE request.
        _isInit = true;
		Request (MGDef.UNIT_MOTION.IDLE);
	}

    public void setArousalEffectState( bool isActive, int attribute = 0)
    {
        if ( _objArousalEffect )
        {
            // An attribute of 0 keeps the effect's current colour.
            if ( attribute != 0 )
            {
                _objArousalEffect.setColor( attribute );
            }
            _objArousalEffect.gameObject.SetActive(isActive);
        }
    }

	IEnumerator DoImageChange()
	{
		_imageChanger = gameObject.AddComponent<ImageChanger>();

		_imageChanger.ReplaceImage(this._SS5Root,
		                           SACB_GetLoadedPrefab < Texture2D >(AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_TEX, _filePath)),
		                          SACB_GetLoadedPrefab < TextAsset >(AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_UV, _filePath)), null);
		while (!_imageChanger.IsComplete)
		{
			yield return 0;
		}
	}

	// Update is called once per frame
	void Update()
	{
		this.updateMotion();

        if( _p0010Transform )
        {
            if (_shadowObjectTrandform)
            {
                Vector3 localPos = _shadowObjectTrandform.localPosition;
                localPos.x = _p0010Transform.localPosition.x;
                _shadowObjectTrandform.localPosition = localPos;
                
                // Scale is 1 at part height 60 and grows as the part drops, e.g. y=0 gives
                // 60*0.003=0.18, so 1.18, within the range 0 to 2.
                float localScaleX = Mathf.Clamp((60.0f - _p0010Transform.localPosition.y) * 0.003f, -1.0f, 1.0f) + 1.0f;
                _shadowObjectTrandform.localScale = new Vector3(localScaleX, 1.0f, 1.0f);
            }

            // While hidden or down, the shadow alpha falls by one per second, so it fades out over
            // about a second, and it fades back in otherwise.
            bool isDown = _SS5Root.FlagHideForce || _unitAction == MGDef.UNIT_MOTION.DOWN;

            if ( _shadowObjectRenderer )
            {
                Color color = _shadowObjectRenderer.color;
                if (isDown)
                {
                    color.a -= Time.deltaTime;
                }
                else
                {
                    color.a += Time.deltaTime;
                }
                color.a = Mathf.Clamp(color.a, 0.0f, 1.0f);
                _shadowObjectRenderer.color = color;
            }

            if (_objArousalEffect)
            {
                // Only setArousalEffectState turns the effect back on after this.
                if (isDown)
                {
                    _objArousalEffect.gameObject.SetActive(false);
                }
                _objArousalEffect.transform.localPosition = _p0010Transform.localPosition;
            }
        }
	}

	/// <summary>
	/// Plays the requested motion once per change of request; the early returns leave it pending
	/// until init and the root are ready.
	/// </summary>
	protected override void updateMotion()
	{
		if ( _unitAction == _unitActionReq)
		{
			return;
		}
		if ( _isInit == false )
		{
			return;
		}
		if ( _SS5Root == null )
		{
			return;
		}
		
		// Idle, attack-idle and win loop with -1; other motions play once. _autoIdle decides
		// whether EndAnimation goes back to IDLE.
		int loopCount = 1;
		_autoIdle = true;
		_motionEnd = false;
		
		string aminkey = string.Empty;
		switch (_unitActionReq)
		{
		case MGDef.UNIT_MOTION.IDLE:
			loopCount = -1;
			_autoIdle = false;
			aminkey = "idl" + _mfFlg;
			break;
		case MGDef.UNIT_MOTION.ATK_IDLE:
			loopCount = -1;
			_autoIdle = false;
			aminkey = "idl_atk" + _mfFlg;
			if ( MGManager.IsActive )
			{
				// The attack-idle effect is spawned 100 units above the unit, but only while
				// MGManager is active.
				CreateWork(MGManager.Prefab.get<GameObject>("RES_ID_EF4011"), base.transform, new Vector3(0.0f, 100.0f, 0.0f));
			}
			break;
		case MGDef.UNIT_MOTION.ATTACK:
			aminkey = "atk";
			break;
		case MGDef.UNIT_MOTION.ATK_MOVE:
			aminkey = "atk_move" + _mfFlg;
			_autoIdle = false;
			SAAudioManager.Play(MGDef.WeaponInfo.GetSE_RESID(_weaponType, 1), false, 2.0f);
			break;
		case MGDef.UNIT_MOTION.SPECIAL:
			aminkey = "sp" + _mfFlg;
			break;
		case MGDef.UNIT_MOTION.DAMAGE:
			aminkey = "dmg" + _mfFlg;
			break;
		case MGDef.UNIT_MOTION.DOWN:
			aminkey = "dwn";
			_autoIdle = false;
			break;
		case MGDef.UNIT_MOTION.WIN:
			loopCount = -1;
			aminkey = "win" + _mfFlg;
			break;
		}
		
		// A request not listed above leaves the key empty.
		int amin = _SS5Root.AnimationGetIndexNo( aminkey );
		// 通常は等速、ソウルバースト中は2倍速
		if ( MGManager.IsActive )
		{
			_SS5Root.AnimationPlay(amin,
			                       loopCount, 0,
			                       MGManager.SoulBurst.IsActive ? 2.0f : 1.0f,
			                       Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE,
			                       string.Empty, int.MinValue, string.Empty, int.MaxValue);
		}
		else
		{
			_SS5Root.AnimationPlay(amin,
			                       loopCount, 0,
			                       1.0f,
			                       Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE,
			                       string.Empty, int.MinValue, string.Empty, int.MaxValue);
		}
		// Recording the played motion stops the next Update from restarting it.
		_unitAction = _unitActionReq;
	}

	/// <summary>
	/// Play-end callback: auto-idle motions request IDLE, while the others set _motionEnd, which
	/// IsMotionEndOrIdle reports.
	/// </summary>
	bool EndAnimation(GameObject ObjectControl)
	{
		if (_autoIdle)
		{
			Request(MGDef.UNIT_MOTION.IDLE);
		}
		else
		{
			// デスアニメーションならここでUpdateを止める
			_motionEnd = true;
			if (_unitActionReq == MGDef.UNIT_MOTION.DOWN)
			{
			}
		}
		return true;
	}

	/// <summary>
	/// User-data callback: the raw text goes to every _atkCallbackList handler first, then each
	/// valid trigger line spawns its effect.
	/// </summary>
	void GetUserData(GameObject ObjectControl,string PartsName,Library_SpriteStudio.AnimationData AnimationDataParts,int AnimationNo,int FrameNoDecode,int FrameNoKeyData ,Library_SpriteStudio.KeyFrame.ValueUser.Data Data ,bool FlagWayBack)
    {
        if (Data.IsText == false)
        {
            return;
        }
        foreach (TriggerCallback trigger in _atkCallbackList)
        {
            trigger(Data.Text);
        }
        {

            string[] triggers = Data.Text.Split('\n');
            foreach (string str in triggers)
            {
                EffectTrg effTrg = EffectTrg.CreateEffectTrg(str);
				if ( effTrg == null )
				{
					continue;
				}

				// Part lookups are cached by name, and a missing part falls back to the SS5 root.
				if ( _partsNameGO.ContainsKey( PartsName ) == false )
				{
					GameObject go = SAUtility.findChildObjectRelative(_SS5Root.transform, PartsName);
					_partsNameGO.Add(PartsName, go != null ? go : _SS5Root.gameObject);
				}
				Transform parent = _partsNameGO[PartsName].transform;
				Vector3 offset = Vector3.zero;

				if ( effTrg.IsElement )
				{
					effTrg.ResID += "_" + _elementType.ToString();
				}
				// Non-trace effects are placed under the unit itself at the part's summed local
				// position up to ObjectControl, so they stay put instead of following the part;
				// for a part at (10,5) under a node at (0,20), the offset is (10,25). Trace
				// effects stay parented to the part.
				if ( effTrg.IsTrace == false )
				{
					// 位置を計算してオブジェクトの直下へ
					Transform _t = parent.parent;
					offset = parent.localPosition;
					while (_t != null && _t.gameObject != ObjectControl)
					{
						offset += _t.localPosition;
						_t = _t.parent;
					}
					parent = this.CacheTransform;
				}
				if (SACB_IsPrefabLoaded_ByName(effTrg.ResID))
				{
					CreateWork(SACB_GetLoadedPrefab<GameObject>(effTrg.ResID), parent, offset);
				}
            }
        }
    }

	/// <summary>
	/// Only the SS5 root object is destroyed here.
	/// </summary>
	public override void CleanUp()
	{
		Destroy(_SS5Root.gameObject);
	}
}
