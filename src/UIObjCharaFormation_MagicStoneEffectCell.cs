/*
 * Shows one row of a magic-stone effect list. SetData builds the status icon sprite name from the
 * title and writes the value with a leading plus and a unit, with an optional after-equip value.
 * SetDispType shows exactly one of three effect decorations.
 */
using UnityEngine;
using WeldaNex;

public class UIObjCharaFormation_MagicStoneEffectCell : SACustomBehaviour
{
	[SerializeField]	private	UISprite			_sprTitle;			// ステータスタイトルアイコンスプライト
	[SerializeField]	private	UILabel				_labelBefore;		// 装備前ステータス表示
	[SerializeField]	private	UILabel				_labelAfter;		// 装備時ステータス表示
	[SerializeField]	private	GameObject			_objAfterInfo;		// 装備時情報
	[SerializeField]	private	GameObject			_objEffectParam;	// エフェクト値
	[SerializeField]	private	GameObject			_objAddEffect;		// 追加エフェクト
	[SerializeField]	private	GameObject			_objUpEffect;		// 上昇エフェクト
	
	public enum DISP_TYPE
	{
		EFFECT_PARAM,	// ステータス上昇値表示
		ADD_SUB_EFFECT,	// サブ追加エフェクト
		UP_SUB_EFFECT,	// サブ上昇エフェクト
	}

	// データをセットして表示する
	public void	SetData( string strTitle, int beforeValue, string strUnit = "", bool dispAfter = false, int afterValue = 0 )
	{
		AppDebug.Log( "SetData()" );
		
		// From MagicStoneInfo, strTitle is a status ID such as "14", which gives the sprite
		// "Common_UI_ico_status_14".
		_sprTitle.spriteName = "Common_UI_ico_status_" + strTitle;
		// With unit "%" and value 12, the label reads "+12%".
		_labelBefore.text = "+" + beforeValue.ToString() + strUnit;
		_objAfterInfo.SetActive( dispAfter );
		// afterValue is written only when the after info is shown, so a hidden label keeps its
		// older text.
		if ( dispAfter )
		{
			_labelAfter.text = "+" + afterValue.ToString() + strUnit;
		}
		AppDebug.Log( "SetData()_" );
	}
	
	public void SetDispType( DISP_TYPE dispType )
	{
		// An enum value not listed here leaves all three objects as they are.
		switch ( dispType )
		{
		case DISP_TYPE.EFFECT_PARAM :
			_objEffectParam.SetActive( true );
			_objAddEffect.SetActive( false );
			_objUpEffect.SetActive( false );
			break;
		
		case DISP_TYPE.ADD_SUB_EFFECT :
			_objEffectParam.SetActive( false );
			_objAddEffect.SetActive( true );
			_objUpEffect.SetActive( false );
			break;
		
		case DISP_TYPE.UP_SUB_EFFECT :
			_objEffectParam.SetActive( false );
			_objAddEffect.SetActive( false );
			_objUpEffect.SetActive( true );
			break;		
		}
	}
}
