/*
 * Destroys its own GameObject on any trigger from the first child SAUtil_AnimatorHelper, which is
 * found in Start.
 */
using UnityEngine;
using WeldaNex;

public class UIObjectMainGame_CancelAction : SACustomBehaviour {

	#region Fields
	#endregion

	#region Properties and Methods

	// Use this for initialization
	void Start ()
	{
		var animatorHelper = this.GetComponentInChildren<SAUtil_AnimatorHelper>();
		animatorHelper.setTriggerCallback(MotionEndCallback);
	}

	private void MotionEndCallback(SAUtil_AnimatorHelper.TRIGGER trg)
	{
		Destroy( this.gameObject );
	}
	#endregion
}
