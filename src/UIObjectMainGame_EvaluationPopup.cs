/*
 * Shows the text given to setup and destroys itself when its animator helper reports the ERACE
 * trigger.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIObjectMainGame_EvaluationPopup : WeldaNex.SACustomBehaviour {
	[SerializeField]
		UILabel				_labelText		= null;
	[SerializeField]
		SAUtil_AnimatorHelper	_animatorHelper		= null;
		
		string					_text			= string.Empty;

	IEnumerator Start() {

		// An if, not a loop, so this waits one frame at most; text passed to setup by then is
		// shown.
		if ( ! MGManager.InitEnd ) {
			yield return 0;
		}

		_animatorHelper.setTriggerCallback( MotionEndCallback );
		
		_labelText.text	= _text;
	}
	
	public void	setup( string text ) {
		_text		= text;
	}

	void Update() {
		
	}

	public	void	MotionEndCallback( SAUtil_AnimatorHelper.TRIGGER trg ) {

		if( trg == SAUtil_AnimatorHelper.TRIGGER.ERACE ) {
			GameObject.Destroy( gameObject );
		}
	}
}
