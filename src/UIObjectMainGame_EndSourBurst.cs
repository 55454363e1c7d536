/*
 * Destroys its own GameObject when the assigned animator helper reports a trigger, whatever its
 * kind.
 */
using UnityEngine;

public class UIObjectMainGame_EndSourBurst : MonoBehaviour {
	[SerializeField]
		SAUtil_AnimatorHelper	anHelper;
		
	void	Start() {
		anHelper.setTriggerCallback( TriggerCallback );
	}
	
	void	TriggerCallback( SAUtil_AnimatorHelper.TRIGGER trigger ) {
		Destroy( gameObject );
	}
}
