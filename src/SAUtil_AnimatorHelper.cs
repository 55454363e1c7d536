/*
 * Thin wrapper over the Animator on the same GameObject, plus a single callback that animation
 * events call with NONE or ERACE.
 */
using UnityEngine;

/// <summary>
/// Animator のパラメータ設定と、アニメーションイベント (モーションの区切り) の通知
/// </summary>
public class SAUtil_AnimatorHelper : MonoBehaviour
{
	public enum TRIGGER
	{
		NONE,
		ERACE,
	}

	public delegate void MotionCallback(TRIGGER trigger);

	/// <summary>
	/// Only one listener is kept; setting a new one replaces the previous one.
	/// </summary>
	private MotionCallback _callback;

	public void setTriggerCallback(MotionCallback callback)
	{
		_callback = callback;
	}

	public void setBool(string name, bool value)
	{
		// The Animator is looked up on each call, so one must be on this GameObject.
		GetComponent<Animator>().SetBool(name, value);
	}

	public void setTrigger(string name)
	{
		GetComponent<Animator>().SetTrigger(name);
	}

	/// <summary>アニメーションイベント: モーションの区切り</summary>
	public void TriggerNone()
	{
		notify(TRIGGER.NONE);
	}

	/// <summary>アニメーションイベント: モーションの終わり (消してよい)</summary>
	public void TriggerErace()
	{
		notify(TRIGGER.ERACE);
	}

	private void notify(TRIGGER trigger)
	{
		// Events fired before a callback is set are dropped.
		if (_callback != null)
		{
			_callback(trigger);
		}
	}
}
