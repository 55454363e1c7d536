/*
 * Enemy HP gauge that adds element advantage markers, a target cursor and skill icons to the base
 * gauge. The markers compare the acting character against this enemy and are recomputed only when
 * the acting character changes. The icons are rebuilt only when the skill-effect ID changes. In
 * tutorials the cursor stays hidden.
 */
using UnityEngine;
using System.Collections.Generic;

//=============================================================================
/**
 * 敵用HPバー
 */
//=============================================================================
public class UIObjectMainGame_GaugeEnemy : UIObjectMainGame_GaugeBase {
	[SerializeField]
		UIGrid				_gridRoot;
	[SerializeField]
		GameObject			_elementRelationUp		= null;			// 属性優位の場合有効化するスプライトオブジェクト
	[SerializeField]
		GameObject			_elementRelationDown	= null;			// 属性劣位の場合有効化するスプライトオブジェクト
	
			int 				_skillAffectID		= 0;
			/// <summary>
			/// Acting character the markers were last computed for; it starts null, matching Start,
			/// which already hides both markers.
			/// </summary>
			MGChrParam 			orderParam;
			
	// 表示しているスキルＩＣＯＮオブジェクト一覧
			List<GameObject>	_goSkillIconList	= new List<GameObject>();

	void Start() {
		if ( _elementRelationUp != null )	_elementRelationUp.SetActive( false );
		if ( _elementRelationDown != null )	_elementRelationDown.SetActive( false );
		_labelInfo.text	= _prm.Name;
		
		if ( MGManager.isTutorial ) {
			_currentCursor.SetActive( false );
		}
	}
	
	protected override void UpdateMain() {

		base.UpdateMain();
		
		// 属性優劣の更新
		if ( MGManager.Battle.OrderCurrentParam != orderParam ) {
			orderParam	= MGManager.Battle.OrderCurrentParam;
			
			if ( orderParam == null ) {
				_elementRelationUp.SetActive	( false );		// 属性明示表示消し
				_elementRelationDown.SetActive	( false );		// 属性明示表示消し
			} else {
				// STRONG shows the up marker, WEAK the down marker, and any other type shows
				// neither.
				MGDef.WEAK_TYPE		type	= MGUtility.getWeakType( MGManager.Battle.OrderCurrentParam , _prm );
				_elementRelationUp.SetActive	( type == MGDef.WEAK_TYPE.STRONG );
				_elementRelationDown.SetActive	( type == MGDef.WEAK_TYPE.WEAK );
			}
		}
		
		if ( ! MGManager.isTutorial ) {
			// The cursor marks this enemy when it is the battle's current target.
			_currentCursor.SetActive( _prm == MGManager.Battle.TargetEnemy );
		}
		
		// スキルIDを監視して表示更新
		if ( _prm.Skill.SkillAffectUniqID != _skillAffectID ) {
			_goSkillIconList	= MGUtility.UpdateSkillIcon( _gridRoot , _prm , _goSkillIconList );
			
			_skillAffectID		= _prm.Skill.SkillAffectUniqID;
		}
	}
	
}
