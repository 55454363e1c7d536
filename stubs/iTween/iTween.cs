// Stand-in for iTween (Pixelplacement's tweening plug-in from the Asset Store): MoveTo, ScaleTo and ValueTo
// move the values over time as the real one does (delay, time, easetype, looptype, path, islocal), and call
// onupdate / oncomplete by SendMessage on the tweened object. Only what the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInOutQuad,
		easeInSine,
		easeOutSine,
		easeOutExpo,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	enum Kind { Move, Scale, Value }

	Kind kind;
	Hashtable args;
	float delay;
	float time = 1f;
	float elapsed;
	bool forward = true;
	EaseType easeType = EaseType.easeOutExpo;	// iTween の既定
	LoopType loopType = LoopType.none;
	bool isLocal;
	Vector3[] points;
	object fromValue;
	object toValue;
	bool started;

	/// <summary>gameObject を位置 (x, y, z, path) へ動かす</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

	/// <summary>gameObject の localScale を (x, y, z) にする</summary>
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

	/// <summary>from から to へ値を動かし、onupdate にその値を渡す</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

	/// <summary>gameObject の tween を全て止める</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			Destroy(tween);
		}
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = Clean(args);
		tween.Setup();
	}

	/// <summary>キーは大文字小文字を区別しない (iTween は小文字にそろえる)</summary>
	static Hashtable Clean(Hashtable args)
	{
		Hashtable cleaned = new Hashtable();
		foreach (DictionaryEntry entry in args)
		{
			cleaned[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		}
		return cleaned;
	}

	void Setup()
	{
		delay = Number("delay", 0f);
		// A speed key is never read here, so time alone sets the length, whereas iTween works out
		// the time from speed when speed is given.
		time = Number("time", 1f);
		isLocal = args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"]);
		if (args.ContainsKey("easetype"))
		{
			object ease = args["easetype"];
			easeType = ease is EaseType ? (EaseType)ease : (EaseType)Enum.Parse(typeof(EaseType), ease.ToString());
		}
		if (args.ContainsKey("looptype"))
		{
			object loop = args["looptype"];
			loopType = loop is LoopType ? (LoopType)loop : (LoopType)Enum.Parse(typeof(LoopType), loop.ToString());
		}
	}

	float Number(string key, float defaultValue)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : defaultValue;
	}

	/// <summary>動き始めの値 (遅延の後に取る)</summary>
	void Begin()
	{
		started = true;
		switch (kind)
		{
		case Kind.Move:
			{
				Vector3 current = isLocal ? transform.localPosition : transform.position;
				List<Vector3> list = new List<Vector3> { current };
				if (args.ContainsKey("path"))
				{
					list.AddRange((Vector3[])args["path"]);
				}
				else
				{
					list.Add(new Vector3(Number("x", current.x), Number("y", current.y), Number("z", current.z)));
				}
				points = list.ToArray();
			}
			break;
		case Kind.Scale:
			{
				Vector3 current = transform.localScale;
				points = new[] { current, new Vector3(Number("x", current.x), Number("y", current.y), Number("z", current.z)) };
			}
			break;
		case Kind.Value:
			fromValue = args["from"];
			toValue = args["to"];
			break;
		}
	}

	void Update()
	{
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}
		if (!started)
		{
			Begin();
		}
		elapsed += Time.deltaTime;
		bool end = elapsed >= time;
		float t = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
		Apply(Ease(forward ? t : 1f - t));
		if (!end)
		{
			return;
		}
		switch (loopType)
		{
		case LoopType.loop:
			elapsed = 0f;
			break;
		case LoopType.pingPong:
			elapsed = 0f;
			forward = !forward;
			break;
		default:
			Call("oncomplete", null);
			Destroy(this);
			break;
		}
	}

	void Apply(float rate)
	{
		switch (kind)
		{
		case Kind.Move:
			if (isLocal)
			{
				transform.localPosition = OnPath(rate);
			}
			else
			{
				transform.position = OnPath(rate);
			}
			Call("onupdate", null);
			break;
		case Kind.Scale:
			transform.localScale = OnPath(rate);
			Call("onupdate", null);
			break;
		case Kind.Value:
			Call("onupdate", Lerp(fromValue, toValue, rate));
			break;
		}
	}

	/// <summary>点をつないだ道の上の位置 (各区間に同じ時間)</summary>
	Vector3 OnPath(float rate)
	{
		// Points are joined by straight lines with equal time per segment, whereas iTween moves
		// along a curved spline through the path points.
		int segments = points.Length - 1;
		float position = rate * segments;
		int index = Mathf.Clamp((int)position, 0, segments - 1);
		float local = position - index;
		Vector3 a = points[index];
		Vector3 b = points[index + 1];
		return new Vector3(a.x + (b.x - a.x) * local, a.y + (b.y - a.y) * local, a.z + (b.z - a.z) * local);
	}

	static object Lerp(object from, object to, float rate)
	{
		if (from is Vector3)
		{
			Vector3 a = (Vector3)from;
			Vector3 b = (Vector3)to;
			return new Vector3(a.x + (b.x - a.x) * rate, a.y + (b.y - a.y) * rate, a.z + (b.z - a.z) * rate);
		}
		if (from is Vector2)
		{
			Vector2 a = (Vector2)from;
			Vector2 b = (Vector2)to;
			return new Vector2(a.x + (b.x - a.x) * rate, a.y + (b.y - a.y) * rate);
		}
		float f = Convert.ToSingle(from);
		return f + (Convert.ToSingle(to) - f) * rate;
	}

	void Call(string key, object value)
	{
		if (!args.ContainsKey(key))
		{
			return;
		}
		// The named method is called only on this object, with the value or null; unlike iTween,
		// no onupdatetarget or oncompletetarget object and no oncompleteparams are honoured.
		gameObject.SendMessage(args[key].ToString(), value, SendMessageOptions.DontRequireReceiver);
	}

	float Ease(float t)
	{
		switch (easeType)
		{
		case EaseType.linear:
			return t;
		case EaseType.easeInOutQuad:
			return t < 0.5f ? 2f * t * t : -2f * t * t + 4f * t - 1f;
		case EaseType.easeInSine:
			return 1f - Mathf.Cos(t * Mathf.PI / 2f);
		case EaseType.easeOutSine:
			return Mathf.Sin(t * Mathf.PI / 2f);
		default:
			return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
		}
	}
}
