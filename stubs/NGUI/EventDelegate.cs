// Stands in for NGUI's EventDelegate: a call kept as its target MonoBehaviour and method name (serialized, so
// that a cloned button's calls point at the clone) or as a plain delegate, and the list helpers (Add, Set,
// Execute) that buttons, inputs, toggles, popup lists and tweens run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[NonSerialized] Callback mRawDelegate;	// 対象が MonoBehaviour でない呼び出し (クロージャなど)
	[NonSerialized] MethodInfo mMethod;

	public EventDelegate() { }
	public EventDelegate(Callback call)
	{
		if (call == null) return;
		var target = call.Target as MonoBehaviour;
		if (target != null && call.GetInvocationList().Length == 1)
		{
			mTarget = target;
			mMethodName = call.Method.Name;
			mMethod = call.Method;
		}
		else mRawDelegate = call;
	}
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	/// <summary>呼び出す (呼べる相手が無ければ false)。呼んだ先の例外はそのまま投げる</summary>
	public bool Execute()
	{
		if (mRawDelegate != null) { mRawDelegate(); return true; }
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		if (mMethod == null || !mMethod.DeclaringType.IsInstanceOfType(mTarget)) mMethod = FindMethod(mTarget.GetType(), mMethodName);
		if (mMethod == null)
		{
			Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName + "()");
			return false;
		}
		try { mMethod.Invoke(mTarget, null); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	static MethodInfo FindMethod(Type type, string name)
	{
		for (var t = type; t != null; t = t.BaseType)
		{
			// Only methods without parameters are found here, so a target method that takes
			// arguments gives the error below and false, unlike NGUI, whose delegates can carry
			// parameters.
			var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
			if (m != null) return m;
		}
		return null;
	}

	bool Same(EventDelegate other)
	{
		if (mRawDelegate != null || other.mRawDelegate != null) return mRawDelegate == other.mRawDelegate;
		return ReferenceEquals(mTarget, other.mTarget) && mMethodName == other.mMethodName;
	}

	/// <summary>リストの呼び出しを順に実行する (ひとつの例外で残りを止めない)</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var del in list.ToArray())
		{
			if (del == null) continue;
			try { del.Execute(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}

	/// <summary>リストに足す (同じ呼び出しは二度足さない)</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return callback == null ? null : Add(list, new EventDelegate(callback));
	}
	public static EventDelegate Add(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null || del == null) return null;
		var found = list.FirstOrDefault(x => x != null && x.Same(del));
		if (found != null) return found;
		list.Add(del);
		return del;
	}

	/// <summary>リストをこの呼び出しだけにする</summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		list.Clear();
		return Add(list, callback);
	}
}
