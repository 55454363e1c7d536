// Stand-in for the Unity engine: the player loop. It keeps the scene's objects, calls the MonoBehaviour
// lifecycle (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), resumes coroutines,
// destroys objects at the end of the frame, loads scenes through the start's scene table and runs the
// typed commands of PlayerConsole between frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>シーン名 → そのシーンのルートオブジェクトを作る処理 (スタートが登録する)</summary>
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Behaviour> pendingStart = new List<Behaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double lastFrameTime;
		static string pendingScene;

		public static bool quitRequested { get; internal set; }

		internal static void Register(GameObject go) { sceneObjects.Add(go); }
		internal static void Unregister(GameObject go) { sceneObjects.Remove(go); }
		internal static IEnumerable<GameObject> SceneObjects() { return sceneObjects.ToArray(); }
		internal static float realtime { get { return (float)clock.Elapsed.TotalSeconds; } }

		/// <summary>1フレーム進める</summary>
		public static void Frame()
		{
			var now = clock.Elapsed.TotalSeconds;
			Time.unscaledDeltaTime = (float)Math.Min(now - lastFrameTime, Time.maximumDeltaTime);
			Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			lastFrameTime = now;

			// One call runs one frame and nothing else: there is no FixedUpdate, physics or
			// rendering step, so FixedUpdate, OnGUI and the collision messages that Unity sends
			// are never called here.
			RunPendingStarts();
			foreach (var b in behaviours.ToArray()) if (Runs(b)) Call(b, "Update");
			ResumeCoroutines();
			foreach (var b in behaviours.ToArray()) if (Runs(b)) Call(b, "LateUpdate");
			DestroyQueued();
			if (pendingScene != null) LoadScene();
			PlayerConsole.RunNext();
		}

		static bool Runs(Behaviour b) { return !b.destroyed && b.started && b.enabled && b.gameObject.activeInHierarchy; }

		static void RunPendingStarts()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (var b in pendingStart.ToArray())
				{
					if (b.destroyed) { pendingStart.Remove(b); continue; }
					if (!b.enabled || !b.gameObject.activeInHierarchy) continue;
					pendingStart.Remove(b);
					b.started = true;
					any = true;
					var routine = Call(b, "Start") as IEnumerator;
					if (routine != null) StartCoroutine((MonoBehaviour)b, routine, null);
				}
			}
		}

		#region lifecycle
		/// <summary>Awake と OnEnable (アクティブになった時)</summary>
		internal static void Awaken(Behaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				if (b is MonoBehaviour mb) behaviours.Add(mb);
				pendingStart.Add(b);
				Call(b, "Awake");
			}
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) SetEnabled(b, true);
		}

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.onEnableCalled == value) return;
			b.onEnableCalled = value;
			Call(b, value ? "OnEnable" : "OnDisable");
		}

		/// <summary>GameObject のアクティブ状態が変わる時 (非アクティブは変わる前、アクティブは変わった後に呼ぶ)</summary>
		internal static void NotifyActivation(GameObject go, bool active)
		{
			if (go.isAsset) return;
			foreach (var b in ChainActive(go).ToArray())
			{
				if (b.destroyed) continue;
				if (active) Awaken(b);
				else
				{
					if (b.awoken && b.enabled) SetEnabled(b, false);
					if (b is MonoBehaviour mb) StopCoroutines(mb, c => true);
				}
			}
		}

		static IEnumerable<Behaviour> ChainActive(GameObject go)
		{
			if (!go.activeSelf || go.destroyed) yield break;
			foreach (var c in go.components.ToArray()) if (c is Behaviour b) yield return b;
			foreach (var child in go.transform.children.ToArray())
			{
				foreach (var b in ChainActive(child.gameObject)) yield return b;
			}
		}

		internal static void Reparented(GameObject go, bool wasActive)
		{
			bool isActive = go.activeInHierarchy;
			if (wasActive == isActive) return;
			if (isActive) NotifyActivation(go, true);
			else foreach (var b in ChainActive(go).ToArray())
			{
				if (b.awoken && b.enabled) SetEnabled(b, false);
				if (b is MonoBehaviour mb) StopCoroutines(mb, c => true);
			}
		}

		/// <summary>コンポーネントの破棄: OnDisable と OnDestroy</summary>
		internal static void Dispose(Behaviour b)
		{
			if (b.awoken && b.onEnableCalled) SetEnabled(b, false);
			if (b.awoken) Call(b, "OnDestroy");
			if (b is MonoBehaviour mb)
			{
				StopCoroutines(mb, c => true);
				behaviours.Remove(mb);
			}
			pendingStart.Remove(b);
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void DestroyQueued()
		{
			foreach (var entry in destroyQueue.ToArray())
			{
				if (entry.Value > Time.time) continue;
				destroyQueue.Remove(entry);
				entry.Key.DestroyNow();
			}
		}

		internal static void LoadScene(string name) { pendingScene = name; }

		static void LoadScene()
		{
			var name = pendingScene;
			pendingScene = null;
			foreach (var go in sceneObjects.ToArray())
			{
				if (go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
			}
			Action build;
			if (scenes.TryGetValue(name, out build)) build();
			else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
		}
		#endregion

		#region messages
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			var key = type.FullName + "::" + name;
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1)
					.OrderBy(x => x.GetParameters().Length)
					.FirstOrDefault();
			}
			methodCache[key] = m;
			return m;
		}

		/// <summary>メッセージを呼ぶ (無ければ null を返す)</summary>
		static object Call(Behaviour b, string name)
		{
			var m = FindMethod(b.GetType(), name, null);
			if (m == null) return null;
			try
			{
				return m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { null });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		/// <summary>SendMessage の受信 (受け取ったら true)</summary>
		internal static bool Invoke(MonoBehaviour mb, string name, object value)
		{
			var m = FindMethod(mb.GetType(), name, value);
			if (m == null) return false;
			try
			{
				var result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
				if (result is IEnumerator routine) StartCoroutine(mb, routine, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine, methodName);
			coroutines.Add(c);
			c.Resume();
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.owner == owner && match(c)) c.Finish();
			}
		}

		internal static void Finished(Coroutine c) { coroutines.Remove(c); }

		static void ResumeCoroutines()
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done || c.startFrame == Time.frameCount) continue;
				if (c.Ready()) c.Resume();
			}
		}
		#endregion
	}
}
