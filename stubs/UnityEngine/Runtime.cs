// Stand-in for the Unity engine: Time, Debug (printed to the console), PlayerPrefs (kept in a file in the
// data folder), Application, Screen, SystemInfo, Input, Caching, Handheld and the attributes of the scripts.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get { return Engine.realtime; } }
	}

	public static class Debug
	{
		static readonly object gate = new object();
		static void Write(string prefix, object message)
		{
			lock (gate) System.Console.Out.WriteLine(prefix + message);
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("[Warning] ", message); }
		public static void LogError(object message) { Write("[Error] ", message); }
		/// <summary>
		/// The context argument is ignored here. Unity uses it to point at that object in the
		/// editor.
		/// </summary>
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Write("[Exception] ", exception); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = File.Exists(FilePath)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
						: new Dictionary<string, object>();
				}
				return prefs;
			}
		}
		/// <summary>データフォルダが替わった時に読み直す</summary>
		internal static void Reload() { prefs = null; }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static void SetInt(string key, int value) { Prefs[key] = (long)value; }
		public static void SetFloat(string key, float value) { Prefs[key] = (double)value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is long l ? (int)l : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is double d ? (float)d : defaultValue; }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs));
		}
	}

	public static class Application
	{
		static string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Talrolio", "SoulsAlchemist");

		/// <summary>プレイヤーのデータフォルダ (スタートとテストが差し替える)</summary>
		public static string persistentDataPath
		{
			get { return dataFolder; }
			set { dataFolder = value; PlayerPrefs.Reload(); }
		}
		public static bool runInBackground { get; set; }
		/// <summary>
		/// This stub only logs the URL, where Unity opens it in the browser or the system's
		/// handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		[Obsolete] public static void LoadLevel(string name) { Engine.LoadScene(name); }
		public static void Quit() { Engine.quitRequested = true; }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 720 by 1280 in this stub. Unity reports the real screen or window
		/// size in pixels.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		/// <summary>
		/// This gives the runtime's name and version, not the hardware model that Unity reports.
		/// </summary>
		public static string deviceModel { get { return "Mono " + Environment.Version; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>画面のタップはコンソールの click (押した次のフレームで離す)。マルチタッチは無い</summary>
	public static class Input
	{
		static int tapFrame = -2;
		internal static void Tap() { tapFrame = Time.frameCount + 1; }
		/// <summary>
		/// This is always 0 here, because taps arrive only through the mouse-button calls below.
		/// Unity counts the real touches on the screen.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Time.frameCount == tapFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Time.frameCount == tapFrame + 1; }
	}

	public static class Caching
	{
		static readonly HashSet<string> cached = new HashSet<string>();
		public static bool ready { get { return true; } }
		public static int expirationDelay { get; set; }
		public static bool IsVersionCached(string url, int version) { return cached.Contains(url + "#" + version); }
		internal static void MarkCached(string url, int version) { cached.Add(url + "#" + version); }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		/// <summary>動画は再生しない: すぐに戻る</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("PlayFullScreenMovie: " + path);
			return true;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
