/*
 * Destroys its object when the first animator helper found in its children reports any trigger.
 */
using UnityEngine;

public class UIObjectMainGame_SkillEffectText : MonoBehaviour {
	void	Start() {
		SAUtil_AnimatorHelper anHelper		= GetComponentInChildren<SAUtil_AnimatorHelper>();
		anHelper.setTriggerCallback( MotionEndCallback );
	}
	
	void	MotionEndCallback( SAUtil_AnimatorHelper.TRIGGER trg ) {
		Destroy( gameObject );
	}
}
