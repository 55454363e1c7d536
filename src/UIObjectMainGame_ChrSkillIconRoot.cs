/*
 * Places a row of skill icons under a character each frame and rebuilds them when the character's
 * skill-effect ID changes. SetParam must be called first; until then, and while the manager is
 * inactive, Update does nothing. Each frame it fades the base widget, follows the character's base
 * position and compares the stored ID to decide whether to rebuild the icons.
 */
using UnityEngine;
using System.Collections.Generic;

//=============================================================================
/**
 * スキルアイコンを並べるコンテナー
 */
//=============================================================================
public class UIObjectMainGame_ChrSkillIconRoot : WeldaNex.SACustomBehaviour {
	// スキルを並べて設置する
	[SerializeField]
		UIGrid				_gridRoot;
	[SerializeField]
		UIWidget			_baseWidget		= null;
			
	// 表示対象となるキャラクタのパラメータ
			MGChrParam			_prm			= null;
			/// <summary>
			/// Last seen skill-effect ID; starting at 0 means a character whose ID is already 0
			/// gets no icons until the ID changes.
			/// </summary>
			int					_skillAffectID	= 0;
	
	// 表示しているスキルＩＣＯＮオブジェクト一覧
			List<GameObject>	_goSkillIconList = new List<GameObject>();
	
	// パラメータの設定
	public void SetParam( MGChrParam prm ) {
		_prm	= prm;
	}

	void Start()
	{
	}
	
	void Update()
	{
		if ( ! MGManager.IsActive) {
			return;
		}

		// パラメータ初期化が終わっていない
		if ( _prm == null ) {
			return;
		}
		
		// 描画状態アップデート
		UpdateDrawMode();
		
		// 表示位置の更新
		if ( _prm.Work ) {
			Vector3	pos	= _prm.Work.BasePosition;
					pos.y	-= 20.0f;
			transform.localPosition	= pos;
		}
		
		// スキルIDを監視して表示更新
		if ( _prm.Skill.SkillAffectUniqID != _skillAffectID ) {
			// The returned list replaces the stored one, so the next rebuild works on whatever
			// this call produced.
			_goSkillIconList	= MGUtility.UpdateSkillIcon( _gridRoot, _prm, _goSkillIconList );
			_skillAffectID		= _prm.Skill.SkillAffectUniqID;
		}
	}
	
	// 描画状態アップデート
	void	UpdateDrawMode() {
	
		// 表示状態の更新
		var		vis		= _prm.Motion.IsInit && ( ! _prm.IsDead );
		if ( vis ) {
			// Alpha moves by deltaTime each frame and is clamped to 0..1, so a full fade in or out
			// takes about one second.
			_baseWidget.alpha	= Mathf.Min( 1.0f, _baseWidget.alpha + Time.deltaTime );
		} else {
			_baseWidget.alpha	= Mathf.Max( 0.0f, _baseWidget.alpha - Time.deltaTime );
		}
	}
}
