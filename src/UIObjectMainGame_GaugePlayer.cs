/*
 * Player HP gauge that adds HP text, an SP slider and a skill-ready sprite to the base gauge. It
 * shows the cursor on the acting character only while no action is busy.
 */
using UnityEngine;

//=============================================================================
/**
 * 味方用HPバー
 */
//=============================================================================
public class UIObjectMainGame_GaugePlayer : UIObjectMainGame_GaugeBase {
	[SerializeField]
		UISlider			_sliderSP			= null;
	[SerializeField]
		GameObject			_spriteSkillOk		= null;
		
		/// <summary>
		/// -1 so the HP text is written on the first update.
		/// </summary>
		int					_hpOld				= -1;

	protected override void UpdateMain () {

		base.UpdateMain();
		
		// 攻撃やスキルの対象となる場合は表示
		_currentCursor.SetActive( ( _prm == MGManager.Battle.OrderCurrentParam && ! MGManager.Action.IsBusy ) );
		
		// 共通描画
		if( _hpOld != _prm.NowHp ) {
			_labelInfo.text = _prm.NowHp.ToString() + "/" + _prm.MaxHp.ToString();
			_hpOld		= _prm.NowHp;
		}
		
		if ( _sliderSP != null ) {
			// SP as a 0..1 rate; the ready sprite shows only when SP equals its maximum.
			_sliderSP.value		= (float)_prm.NowSp / (float)_prm.MaxSp;
			_spriteSkillOk.SetActive( _prm.NowSp == _prm.MaxSp );
		}
	}
}
