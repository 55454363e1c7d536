using UnityEngine;

/// <summary>
/// Tweenの補間計算 (イージングの種類ごとの計算式)
/// </summary>
public static class TweenCalculationFormula
{
	/// <summary>
	/// イージングの種類
	/// </summary>
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInSine,
		easeOutSine,
		easeInOutSine,
	}

	/// <summary>
	/// start から end へ、経過時間 time (全体 duration) の時の値
	/// </summary>
	public static float easingFromType(float start, float end, float time, float duration, EaseType type)
	{
		float t = (duration <= 0f) ? 1f : Mathf.Clamp01(time / duration);
		return start + (end - start) * rate(t, type);
	}

	/// <summary>
	/// 進み具合 t (0～1) に対する変化量の割合
	/// </summary>
	private static float rate(float t, EaseType type)
	{
		switch (type)
		{
		case EaseType.easeInQuad:
			return t * t;
		case EaseType.easeOutQuad:
			return -t * (t - 2f);
		case EaseType.easeInOutQuad:
			return (t < 0.5f) ? 2f * t * t : -2f * t * t + 4f * t - 1f;
		case EaseType.easeInSine:
			return 1f - Mathf.Cos(t * Mathf.PI / 2f);
		case EaseType.easeOutSine:
			return Mathf.Sin(t * Mathf.PI / 2f);
		case EaseType.easeInOutSine:
			return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
		default:
			return t;
		}
	}
}
