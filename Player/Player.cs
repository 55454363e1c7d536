// The start: builds the boot scene's root objects (the managers of src/), points the settings at the game
// server stand-in (hosted here on --port, 8790 by default, unless --server URL names one), opens the first
// screen (--screen RES_ID, the boot screen by default) and runs frames, 30 a second of game time, until
// Application.Quit or `quit`; game time runs --speed times as fast as real time (1 by default).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Server;
using UnityEngine;
using WeldaNex;

public static class Player
{
	public const float FRAME_TIME = 1f / 30f;

	public static int Main(string[] args)
	{
		string serverUrl = Option(args, "--server");
		GameServer server = null;
		// A local server is built only when --server is absent, so only that case disposes one at
		// exit.
		if (serverUrl == null)
		{
			// A --port value that is not a number throws here, before anything starts.
			server = new GameServer(int.Parse(Option(args, "--port") ?? "8790"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"));
			server.Log = line => UnityEngine.Debug.Log("server: " + line);
			server.Start();
			serverUrl = server.Url;
		}
		// The invariant culture makes "1.5" parse the same in every locale. The value must be
		// above zero, because both frame budgets divide by it.
		Time.timeScale = float.Parse(Option(args, "--speed") ?? "1", System.Globalization.CultureInfo.InvariantCulture);
		// With --speed 2 the cap is 1/30 / 2 = 1/60 s, the same value as the real-time frame
		// budget used below.
		Time.maximumDeltaTime = FRAME_TIME / Time.timeScale;	// a frame counts one frame's time at most, however long it took
		Start(serverUrl, Option(args, "--screen") ?? "RES_ID_UIScreenBoot");
		PlayerConsole.Listen(System.Console.In);
		var clock = Stopwatch.StartNew();
		while (!Engine.quitRequested)
		{
			var frameStart = clock.Elapsed.TotalSeconds;
			Engine.Frame();
			// This is the real time left in this frame's budget. At --speed 2 the budget is about
			// 16.7 ms, so a 10 ms frame sleeps about 6.7 ms. A late frame does not sleep, and
			// nothing catches up for it.
			var rest = FRAME_TIME / Time.timeScale - (clock.Elapsed.TotalSeconds - frameStart);
			if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
		}
		PlayerPrefs.Save();
		server?.Dispose();
		return 0;
	}

	static string Option(string[] args, string name)
	{
		int i = Array.IndexOf(args, name);
		// Returns null when the option is missing or is the last argument. Only the first
		// occurrence counts.
		return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
	}

	/// <summary>設定をサーバに向け、シーンを登録して、最初の画面を開く</summary>
	public static void Start(string serverUrl, string firstScreen)
	{
		var settings = SAGameSettings.Instance;
		settings.apiBaseURL[settings.environment] = serverUrl;
		settings.dbURL[settings.environment] = serverUrl + "db";
		settings.resourceURL[settings.environment] = serverUrl + "resource";
		Engine.scenes["systemError"] = () => UnityEngine.Object.Instantiate(Resources.Load("UIScreenSystemError"));
		Engine.scenes["MotionTest"] = () => UnityEngine.Object.Instantiate(Resources.Load("motionTest"));
		PlayerConsole.frontPage = FrontPage;
		PlayerConsole.isCovered = IsCovered;
		PlayerConsole.describeScreen = DescribeScreen;
		BuildBootScene();
		if (firstScreen != "RES_ID_UIScreenBoot")
		{
			// 起動画面を通らない時 (エディタでその画面のシーンから再生した時) は、保存されているデータベースを開く
			SAResourceManager.Instance.StartCoroutine(SADataManager.OpenDB(false));
		}
		SAUISystemManager.setScreenChange(firstScreen);
	}

	/// <summary>起動シーンのルートオブジェクト: マネージャたちと UI のカメラ</summary>
	static void BuildBootScene()
	{
		var managers = new GameObject("Managers");
		// The managers survive scene loads; the UI root is not marked that way.
		UnityEngine.Object.DontDestroyOnLoad(managers);
		managers.AddComponent<SAResourceManager>();
		managers.AddComponent<SAAudioManager>();
		managers.AddComponent<SAWWWManager>();
		managers.AddComponent<SACommonAPIManager>();
		managers.AddComponent<DRWwwManager>();
		managers.AddComponent<ChatManager>();
		managers.AddComponent<AppManager>();
		managers.AddComponent<FelloPush>();
		var uiRoot = new GameObject("UI Root");
		uiRoot.AddComponent<UICamera>();
		uiRoot.AddComponent<SAUISystemManager>();
	}

	static GameObject FrontPage()
	{
		var screen = SAUISystemManager.Instance == null ? null : SAUISystemManager.Instance.CurrentScreen;
		// With no current screen, the front page is the system error screen if one exists,
		// otherwise null.
		if (screen == null) return UnityEngine.Object.FindObjectOfType<UIScreenSystemError>()?.gameObject;
		var page = screen.OwnerScreenManager.FrontPage;
		return page != null ? page.gameObject : screen.gameObject;
	}

	static bool IsCovered(GameObject go)
	{
		var screen = SAUISystemManager.Instance == null ? null : SAUISystemManager.Instance.CurrentScreen;
		if (screen == null) return false;
		var front = screen.OwnerScreenManager.FrontPage;
		// A node counts as covered if any ancestor is a page of the current screen other than the
		// front page.
		for (var t = go.transform; t != null; t = t.parent)
		{
			var page = t.GetComponent<SAUIPageBase>();
			if (page != null && page != front && screen.OwnerScreenManager.Pages.Contains(page)) return true;
		}
		return false;
	}

	static string DescribeScreen()
	{
		var screen = SAUISystemManager.Instance == null ? null : SAUISystemManager.Instance.CurrentScreen;
		if (screen == null) return "screen: (none)";
		return "screen: " + screen.name + "\npages: " + string.Join(" > ", screen.OwnerScreenManager.Pages.Select(p => p.name).ToArray());
	}
}
