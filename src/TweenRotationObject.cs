/*
 * Drives a transform's local rotation as overrides of the TweenObjectBase hooks. playInit snaps
 * the target to fromRotation, and startEvent records the current Euler angles as the starting
 * point. playOpen and playClose then ease each axis from that start toward stayRotation or
 * toRotation, using timeCount and playData's ease time and type. updateRotation reads
 * tweenStartRotation, so startEvent has to run before an open or close step for the tween to begin
 * from the right place. playStay leaves the rotation untouched.
 */
using UnityEngine;

public class TweenRotationObject : TweenObjectBase
{
	#region Property

	public Vector3 FromRotation {
		get {
			return fromRotation;
		}
		set {
			fromRotation = value;
		}
	}

	public Vector3 StayRotation {
		get {
			return stayRotation;
		}
		set {
			stayRotation = value;
		}
	}

	public Vector3 ToRotation {
		get {
			return toRotation;
		}
		set {
			toRotation = value;
		}
	}

	#endregion

	#region Member variables

	[SerializeField]
	private Vector3 fromRotation;

	[SerializeField]
	private Vector3 stayRotation;

	[SerializeField]
	private Vector3 toRotation;

	/// <summary>
	/// Euler angles of the target read in startEvent; every eased axis starts from here.
	/// </summary>
	private Vector3 tweenStartRotation;

	#endregion

	#region Function

	protected override void playInit ()
	{
		target.localRotation = Quaternion.Euler (fromRotation);
	}

	protected override void startEvent ()
	{
		tweenStartRotation = target.localRotation.eulerAngles;
	}

	protected override void playOpen ()
	{
		updateRotation (stayRotation);
	}

	protected override void playClose ()
	{
		updateRotation (toRotation);
	}

	protected override void playStay ()
	{
	}

	#endregion

	#region Private member function

	private void updateRotation (Vector3 destinationRotation)
	{
		float tweenedNowRotationX = TweenCalculationFormula.easingFromType (tweenStartRotation.x, destinationRotation.x, timeCount, playData.EaseTime, playData.EaseType);
		float tweenedNowRotationY = TweenCalculationFormula.easingFromType (tweenStartRotation.y, destinationRotation.y, timeCount, playData.EaseTime, playData.EaseType);
		float tweenedNowRotationZ = TweenCalculationFormula.easingFromType (tweenStartRotation.z, destinationRotation.z, timeCount, playData.EaseTime, playData.EaseType);

		if (!float.IsNaN (tweenedNowRotationX) && !float.IsNaN (tweenedNowRotationY) && !float.IsNaN (tweenedNowRotationZ)) {
			target.localRotation = Quaternion.Euler (new Vector3 (tweenedNowRotationX, tweenedNowRotationY, tweenedNowRotationZ));
		}
	}

	#endregion
}
