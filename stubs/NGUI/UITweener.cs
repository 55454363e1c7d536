// Stands in for NGUI's tweens: UITweener moves a factor from 0 to 1 (forward) or back (reverse) over
// duration seconds of Time.deltaTime while enabled, applies from..to (linear) to its object, and at the end
// disables itself and runs onFinished with UITweener.current set. TweenAlpha, TweenColor, TweenWidth,
// TweenHeight (the widget, or the panel for alpha), TweenPosition, TweenRotation, TweenScale (the transform),
// and UIPlayTween, which plays the tweens of an object.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;

	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float mFactor;
	bool mForward = true;

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	/// <summary>今の位置から再生する (終わっていれば、逆向きでなければ次のフレームにまた終わる)</summary>
	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
		OnUpdate(mFactor);
	}

	/// <summary>再生の向きの始まりに戻す</summary>
	public void ResetToBeginning()
	{
		mFactor = mForward ? 0f : 1f;
		OnUpdate(mFactor);
	}

	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

	void Update()
	{
		// Scaled Time.deltaTime drives the factor, so a Time.timeScale of 0 freezes every tween
		// here. NGUI's tweens ignore the time scale by default.
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		mFactor += mForward ? step : -step;
		bool done = mForward ? mFactor >= 1f : mFactor <= 0f;
		mFactor = Mathf.Clamp01(mFactor);
		OnUpdate(mFactor);
		if (!done) return;
		enabled = false;
		var previous = current;
		current = this;
		try { EventDelegate.Execute(onFinished); }
		finally { current = previous; }
	}

	/// <summary>factor (0: from, 1: to) の値を対象に出す</summary>
	protected abstract void OnUpdate(float factor);

	/// <summary>go のトゥイーン (無ければ足す) を始めから duration 秒で前向きに再生する</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		var comp = NGUITools.Find<T>(go) ?? go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mForward = true;
		comp.enabled = true;
		return comp;
	}

	/// <summary>すぐに終わりの値にする (長さが 0 の時)</summary>
	protected void Finish()
	{
		mFactor = 1f;
		OnUpdate(1f);
		enabled = false;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	float mValue = 1f;

	/// <summary>ウィジェット (無ければパネル) のアルファ</summary>
	internal float value
	{
		get
		{
			var widget = NGUITools.Find<UIWidget>(gameObject);
			if (widget != null) return widget.alpha;
			var panel = NGUITools.Find<UIPanel>(gameObject);
			return panel != null ? panel.alpha : mValue;
		}
		set
		{
			mValue = value;
			var widget = NGUITools.Find<UIWidget>(gameObject);
			if (widget != null) { widget.alpha = value; return; }
			var panel = NGUITools.Find<UIPanel>(gameObject);
			if (panel != null) panel.alpha = value;
		}
	}

	protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		var comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) comp.Finish();
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor)
	{
		var widget = NGUITools.Find<UIWidget>(gameObject);
		// Only a UIWidget on this object takes the colour. NGUI's TweenColor also drives a Light,
		// a SpriteRenderer or a renderer's material, which this stub leaves as they are.
		if (widget != null) widget.color = Color.Lerp(from, to, factor);
	}
}

[RequireComponent(typeof(UIWidget))]
public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void OnUpdate(float factor)
	{
		var widget = NGUITools.Find<UIWidget>(gameObject);
		if (widget != null) widget.width = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
	}
}

[RequireComponent(typeof(UIWidget))]
public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void OnUpdate(float factor)
	{
		var widget = NGUITools.Find<UIWidget>(gameObject);
		if (widget != null) widget.height = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		var comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		if (duration <= 0f) comp.Finish();
		return comp;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor)); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

/// <summary>
/// Nothing here starts on a click or any other trigger, and every tween found is played. NGUI's
/// UIPlayTween starts on its trigger, a click by default, and plays only the tweens of its
/// tweenGroup.
/// </summary>
public class UIPlayTween : MonoBehaviour
{
	[SerializeField] GameObject tweenTarget = null;	// 無ければ自分
	[SerializeField] bool includeChildren = false;

	/// <summary>対象のアクティブなトゥイーンを再生する</summary>
	public void Play(bool forward)
	{
		var go = tweenTarget != null ? tweenTarget : gameObject;
		var tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		foreach (var tw in tweens) tw.Play(forward);
	}
}
