/*
 * Shows a combo count as a row of digit sprites plus a rate label, and redraws only when SetCombo
 * changes the count. A positive count replays the rate animation and recreates one digit object
 * per decimal digit. Zero or less sets the erase flag on the rate animator and on every digit
 * animator. When the rate animator reports its ERACE trigger, the whole object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIObjectMainGame_ComboCount : WeldaNex.SACustomBehaviour {
	[SerializeField]
		Transform			_numberRoot;
	[SerializeField]
		GameObject			_numberPrefab;
	[SerializeField]
		UILabel				_lanbelRate;
	[SerializeField]
		SAUtil_AnimatorHelper	_anHelperRate	= null;
	
		List<SAUtil_AnimatorHelper>		_listAnHelper	= new List<SAUtil_AnimatorHelper>();
		
		/// <summary>
		/// Both start at -1 and are equal, so nothing is drawn until SetCombo sets a different
		/// count.
		/// </summary>
		int					_comboCount		= -1;
		int					_comboCountOld		= -1;
		float				_comboRate		= 1.0f;

	void Start() {
		_anHelperRate.setTriggerCallback( MotionTriggerCallback );
	}
	
	public	void	SetCombo( int combo , float rate ) {
		_comboCount		= combo;
		_comboRate		= rate;
	}
	
	void Update()
	{
		if( _comboCountOld != _comboCount ) {
			if( _comboCount > 0 ) {
				_lanbelRate.text	= _comboRate.ToString("0.0") + "B";
				_anHelperRate.setTrigger( "trgUpdate" );
				foreach(var evr in _listAnHelper) {
					GameObject.Destroy( evr.gameObject );
				}
				
				_listAnHelper = new List<SAUtil_AnimatorHelper>();
				
				int		nowCount	= _comboCount;
				// Digits are built least significant first, each 42 units further left: 305 puts 5
				// at x 0, 0 at -42 and 3 at -84.
				do {
				
					GameObject	go			= CreateWork( _numberPrefab , _numberRoot , new Vector3( -42.0f * _listAnHelper.Count , 0.0f , 0.0f ) );
					go.SetActive( true );
					
					var	scr		= go.GetComponent<SAUtil_AnimatorHelper>();
					var	sprite	= go.GetComponentInChildren<UISprite>();
					if( sprite ) {
						sprite.spriteName	= "num_battle_02_" + ( nowCount % 10 ).ToString( "D2" );
					}
					// Truncating the product drops the last digit, e.g. 305 becomes 30, then 3,
					// then 0, which ends the loop.
					nowCount		= (int)( nowCount * 0.1f );
					
					_listAnHelper.Add( scr );
					
				} while( nowCount > 0 );
			} else {
				_anHelperRate.setBool( "bErace" , true );
				
				foreach(var evr in _listAnHelper) {
					evr.setBool( "bErace" , true );
				}
			}
			
			_comboCountOld = _comboCount;
		}
	}
	
	void	MotionTriggerCallback( SAUtil_AnimatorHelper.TRIGGER trg ) {

		if( trg == SAUtil_AnimatorHelper.TRIGGER.ERACE ) {
			GameObject.Destroy( gameObject );
		}
	}
}
