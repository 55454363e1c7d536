/*
 * Tweens a transform's local scale. playInit sets fromScale directly, and startEvent records the
 * current localScale as the starting point. playOpen and playClose then ease each component from
 * that start toward stayScale or toScale, using timeCount and playData's ease time and type.
 * updateScale reads tweenStartScale, so startEvent must come before the open and close steps.
 */
using UnityEngine;

public class TweenScaleObject : TweenObjectBase
{
	#region Property

	public Vector3 FromScale {
		get {
			return fromScale;
		}
		set {
			fromScale = value;
		}
	}

	public Vector3 StayScale {
		get {
			return stayScale;
		}
		set {
			stayScale = value;
		}
	}

	public Vector3 ToScale {
		get {
			return toScale;
		}
		set {
			toScale = value;
		}
	}

	#endregion

	#region Member variables

	[SerializeField]
	private Vector3 fromScale;

	[SerializeField]
	private Vector3 stayScale;

	[SerializeField]
	private Vector3 toScale;

	private Vector3 tweenStartScale;

	#endregion

	#region Function

	protected override void playInit ()
	{
		target.localScale = fromScale;
	}

	protected override void startEvent ()
	{
		tweenStartScale = target.localScale;
	}

	protected override void playOpen ()
	{
		updateScale (stayScale);
	}

	protected override void playClose ()
	{
		updateScale (toScale);
	}

	protected override void playStay ()
	{
	}

	#endregion

	#region Private member function

	private void updateScale (Vector3 destinationScale)
	{
		float tweenedNowScaleX = TweenCalculationFormula.easingFromType (tweenStartScale.x, destinationScale.x, timeCount, playData.EaseTime, playData.EaseType);
		float tweenedNowScaleY = TweenCalculationFormula.easingFromType (tweenStartScale.y, destinationScale.y, timeCount, playData.EaseTime, playData.EaseType);
		float tweenedNowScaleZ = TweenCalculationFormula.easingFromType (tweenStartScale.z, destinationScale.z, timeCount, playData.EaseTime, playData.EaseType);

		// If easing yields NaN on any axis, the whole write is skipped, so the target keeps the
		// scale it already had rather than taking a partial value.
		if (!float.IsNaN (tweenedNowScaleX) && !float.IsNaN (tweenedNowScaleY) && !float.IsNaN (tweenedNowScaleZ)) {
			target.localScale = new Vector3 (tweenedNowScaleX, tweenedNowScaleY, tweenedNowScaleZ);
		}
	}

	#endregion
}
