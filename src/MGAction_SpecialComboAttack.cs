/*
 * Runs a special combo skill: shows its name, recenters the camera, darkens the background and
 * starts the SPECIAL motion on each unit. It waits for every unit, runs the base skill, then
 * restores the normal background.
 */
using System.Collections.Generic;

public class MGAction_SpecialComboAttack : MGAction_SkillExecute
{
	protected bool _isAtkTrggerd;
	protected bool _isMove = true;
	protected MGActionRequest_SpecialComboAttack SpReq
	{
		get;
		set;
	}
	protected override System.Collections.IEnumerator ActionMain()
	{
		this.SpReq = base.getMaker<MGActionRequest_SpecialComboAttack>();
		MGUtility.CreateInfomationObject(this.SpReq.SKInfo.SKILL_NAME);
		MGManager.Camera.setTarget(UnityEngine.Vector3.zero, 1f, 1f);
		MGManager.Wave.setBGMode(MGDef.BG_MODE.DARK);
		this._isAtkTrggerd = false;
		foreach (MGChrParam current in this.SpReq._paramList)
		{
			current.Motion.Request(MGDef.UNIT_MOTION.SPECIAL);
		}
		bool isMotion = true;
		// The flag is reset every frame, so any one unit still moving keeps the wait going.
		while (isMotion)
		{
			isMotion = false;
			foreach (MGChrParam current in this.SpReq._paramList)
			{
				if (!current.Motion.IsMotionEndOrIdle)
				{
					isMotion = true;
				}
			}
			yield return 0;
		}
		yield return this.StartCoroutine(base.ActionMain());
		MGManager.Wave.setBGMode(MGDef.BG_MODE.NORMAL);
		yield break;
	}
}
