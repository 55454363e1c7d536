/*
 * Tests the title flow in two ways: whole player runs driven by scripts, and in-process calls that
 * load screens and the web API manager into the test's own scene. StandIn writes answer files
 * under a temp folder, starts a GameServer on that folder, points the settings' API base URL at
 * the server and adds a DRWwwManager. Call then runs frames until the callback gives a header, and
 * Requests lists the API names the server logged. Answer builds each reply's JSON from a default
 * header, with the given fields overriding the defaults. Dispose destroys the manager, clears the
 * scene, stops the server and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Server;
using UnityEngine;
using WeldaNex;
using Xunit;

// The title page alone on a screen (RES_ID_TitleTestScreen), for the in-process tests.
public class TitleTestScreen : SAUIScreenBase
{
	/// <summary>
	/// Sets the title top as the default page and marks the screen ready at once, so the screen
	/// needs no other setup before the title page shows.
	/// </summary>
	protected override void UIInit() { _defaultPageResourceID = "RES_ID_UIPageTitle_Top"; SetInitComplete(); }
}

/// <summary>
/// The title: registration, takeover and sign-in through the pages, then the API layer they rest on (DRWwwBase's
/// header checks and cache, UIPageAppBase's API flow on the title page, its version check, the user context).
/// </summary>
public class TitleTests
{
	[Fact]
	public void ANewUserIsRefusedAnEmptyNameReadsTheTermsRegistersDownloadsAndGoesToTheTutorial()
	{
		using (var player = new PlayerRun())
		{
			// Clicks btRegist while the name is still empty to get the refusal, opens and closes
			// the terms, then enters a name, confirms, accepts the next dialog and tells the
			// transition board to move on.
			var output = player.Run("wait 9\nclick btTitle\nwait 1\nclick btRegist\nwait 1\nshow\nclick btOk\nclick bt_Agreement\nwait 1\nshow\nclick btOk\nwait 1\n"
				+ "input _inputLabel Taro\nclick btRegist\nwait 1\nclick btYes\nwait 3\nclick btOk\nwait 4\nsend _objTransitionBoard moveToNext\nwait 3\nquit\n");
			// Carriage returns are removed first, so the empty input line matches with a plain
			// newline.
			Assert.Contains("UIPageRegist/_inputLabel (input): \n", output.Replace("\r", ""));
			Assert.Contains("UIPageCommon_OkDialog/_messageLabel: ユーザー名を入力して下さい", output);
			Assert.Contains("pages: UIPageTitle_Top > UIPageRegist > UIPageTitle_TermsOfUse", output);
			Assert.Contains("API: USER_REGISTERUSER", output);
			Assert.Contains("PageOpen: RES_ID_UIPAGETITLE_DOWNLOAD", output);
			Assert.Contains("server: GET /resource/ui_title.unity3d", output);
			Assert.Contains("ScreenChange: RES_ID_UIScreenTutorial", output);
			// The registered user ends up in the saved prefs.
			var prefs = File.ReadAllText(Path.Combine(player.Home, ".config/unity3d/Talrolio/SoulsAlchemist/PlayerPrefs.json"));
			Assert.Contains("\"USER_ID\":\"100001\"", prefs);
			Assert.Contains("\"USER_NAME\":\"Taro\"", prefs);
		}
	}

	[Fact]
	public void AWrongTakeoverCodeShowsTheServersMessageTheRightOneSignsInToMyPageAndTheNextStartIssuesACode()
	{
		using (var player = new PlayerRun())
		{
			// The first takeover uses a wrong code and returns to the title; the second uses the
			// right code and user id; then the title button signs in and moves on.
			var output = player.Run("wait 9\nclick btTakeOver\nwait 1\ninput _takeOverInputLabel 0000-0000\ninput _userIDInputLabel 100077\nclick btRegist\nwait 1\nshow\nclick btOk\nwait 2\n"
				+ "click btTakeOver\nwait 1\ninput _takeOverInputLabel TK48-29QD\ninput _userIDInputLabel 100077\nclick btRegist\nwait 1\nshow\nclick btOk\nwait 1\n"
				+ "click btTitle\nwait 2\nclick btOk\nwait 4\nsend _objTransitionBoard moveToNext\nwait 2\nquit\n");
			Assert.Contains("_titleLabel: 引き継ぎエラー", output);
			Assert.Contains("_messageLabel: 引き継ぎコードまたはユーザーIDが正しくありません", output);
			// Splitting on the text and subtracting one counts how often it occurs: two title
			// screen changes are expected.
			Assert.Equal(2, output.Split(new[] { "ScreenChange: RES_ID_UIScreenTitle" }, StringSplitOptions.None).Length - 1);
			Assert.Contains("_messageLabel: 引き継ぎが完了しました。", output);
			Assert.Contains("API: USER_GET_INFO", output);
			Assert.Contains("ScreenChange: RES_ID_UISCREENMYPAGE", output);

			// The next run starts on another screen and opens the takeover page, which asks the
			// server for a code; the code shown there has no hyphen.
			var next = player.Run("wait 2\nclick btTakeOver\nwait 1\nclick btOk\nwait 2\nshow\nquit\n", "--screen RES_ID_UIScreenOther");
			Assert.Contains("API: TAKEOVER_GETCODE", next);
			Assert.Contains("UIPageTitle_RegisterCode/_takeOverLabel: TK4829QD", next);
			Assert.Contains("UIPageTitle_RegisterCode/_userIDLabel: 100077", next);
		}
	}

	[Fact]
	public void TheHeaderDecidesTheErrorCodeAndMaintenanceOrASystemErrorLoadsTheSystemErrorScene()
	{
		// The form fields are encoded into each file name after the @ sign, so one API gives a
		// different answer for each case value sent.
		using (var server = new StandIn(
			"user/login.json", Answer("{\"USER_ID\": 5, \"TOKEN\": \"{{token}}\"}", "newToken:\"T1\""),
			"user/login@case=message.json", Answer("{}", "hasError:1", "errorTitle:\"題\"", "errorMessage:\"本文\""),
			"user/login@case=auth.json", Answer("{}", "authFlg:0"),
			"user/login@case=json.json", "not json",
			"user/login@case=header.json", "{\"result\": {}}",
			"user/login@case=empty.json", "",
			"user/login@case=maintenance.json", Answer("{}", "isMaintenance:\"1\"", "errorTitle:\"メンテナンス\"", "errorMessage:\"ただいまメンテナンス中です\""),
			"user/login@case=system.json", Answer("{}", "hasSystemError:1", "errorMessage:\"システムエラーです\"")))
		{
			var ok = server.Call(DRWwwManager.API.USER_LOGIN);
			Assert.Equal(DRWwwBase.ERROR_CODE.NO_ERROR, ok._errorCode);
			Assert.Equal(5, ok.getResult<API_takeover_registerCode.result>().USER_ID);
			// The file holds {{token}} in the result, but the second login is expected to read T1
			// there, the newToken from the header.
			Assert.Equal("T1", server.Call(DRWwwManager.API.USER_LOGIN)._result["TOKEN"]);

			var message = server.Call(DRWwwManager.API.USER_LOGIN, "case", "message");
			Assert.Equal(DRWwwBase.ERROR_CODE.MESSAGE_ERROR, message._errorCode);
			Assert.Equal("題", message.errorTitle);
			Assert.Equal("本文", message.errorMessage);
			// With a message error the result is null, even though the answer carried an empty
			// object.
			Assert.Null(message._result);
			// An authFlg of 0 is also reported as a message error.
			Assert.Equal(DRWwwBase.ERROR_CODE.MESSAGE_ERROR, server.Call(DRWwwManager.API.USER_LOGIN, "case", "auth")._errorCode);
			Assert.Equal(DRWwwBase.ERROR_CODE.JSON_FORMAT_ERROR, server.Call(DRWwwManager.API.USER_LOGIN, "case", "json")._errorCode);
			Assert.Equal(DRWwwBase.ERROR_CODE.HEADER_FORMAT_ERROR, server.Call(DRWwwManager.API.USER_LOGIN, "case", "header")._errorCode);
			Assert.Equal(DRWwwBase.ERROR_CODE.TEXT_EMPTY_ERROR, server.Call(DRWwwManager.API.USER_LOGIN, "case", "empty")._errorCode);
			// No file was written for MVP_SELECT, so its request fails as a WWW error.
			Assert.Equal(DRWwwBase.ERROR_CODE.WWW_ERROR, server.Call(DRWwwManager.API.MVP_SELECT)._errorCode);
			// None of the errors so far loaded the system error screen.
			Assert.Null(UnityEngine.Object.FindObjectOfType<UIScreenSystemError>());

			// Maintenance loads the system error screen with the title and message from the
			// header.
			Assert.Equal(DRWwwBase.ERROR_CODE.MAINTENANCE_ERROR, server.Call(DRWwwManager.API.USER_LOGIN, "case", "maintenance")._errorCode);
			Assert.Equal(new[] { "メンテナンス", "ただいまメンテナンス中です" }, SystemErrorTexts());
			// A system error is still reported as a message error, but it loads the screen with an
			// empty title.
			Assert.Equal(DRWwwBase.ERROR_CODE.MESSAGE_ERROR, server.Call(DRWwwManager.API.USER_LOGIN, "case", "system")._errorCode);
			Assert.Equal(new[] { "", "システムエラーです" }, SystemErrorTexts());
		}
	}

	[Fact]
	public void OnlyTheItemListIsCachedAndACallOutsideTheWhiteListOrAnErrorClearsTheCache()
	{
		// Only page 3 of the item list and the error case of GetUserInfo answer with an error.
		using (var server = new StandIn("item/getList.json", Answer(), "user/login.json", Answer(), "user/GetUserInfo.json", Answer(),
			"user/GetUserInfo@case=error.json", Answer("{}", "hasError:1"), "item/getList@page=3.json", Answer("{}", "hasError:1")))
		{
			server.Call(DRWwwManager.API.USER_LOGIN);
			server.Call(DRWwwManager.API.ITEM_GETLIST, "page", "1");
			server.Call(DRWwwManager.API.ITEM_GETLIST, "page", "1");
			server.Call(DRWwwManager.API.ITEM_GETLIST, "page", "2");
			server.Call(DRWwwManager.API.USER_GET_INFO);
			server.Call(DRWwwManager.API.ITEM_GETLIST, "page", "1");
			server.Call(DRWwwManager.API.USER_GET_INFO, "case", "error");
			server.Call(DRWwwManager.API.ITEM_GETLIST, "page", "1");
			server.Call(DRWwwManager.API.USER_LOGIN);
			server.Call(DRWwwManager.API.ITEM_GETLIST, "page", "1");
			server.Call(DRWwwManager.API.ITEM_GETLIST, "page", "3");
			server.Call(DRWwwManager.API.ITEM_GETLIST, "page", "3");	// an error is not kept
			// Traced against the calls above: page 1 is fetched once and then served from the
			// cache, and page 2 is its own entry. A successful GetUserInfo leaves the cache alone,
			// so the next page 1 sends nothing. The failed GetUserInfo clears the cache and login
			// clears it too, so page 1 is fetched after each. Page 3 fails and is fetched both
			// times.
			Assert.Equal(new[] { "login", "getList", "getList", "GetUserInfo", "GetUserInfo", "getList", "login", "getList", "getList", "getList" }, server.Requests());
		}
	}

	[Fact]
	public void TheTitleBlocksTouchWhileSigningInComparesTheLatestVersionNumberByNumberAndShowsTheServersError()
	{
		// Users 1 and 3 get 1.0.0 and 0.9.9 and should move on; user 2 gets 1.0.10 and should see
		// the update notice; user 4 gets an error header.
		using (var server = new StandIn("user/GetUserInfo.json", Answer("{}", "latestVersion:\"1.0.0\""),
			"user/GetUserInfo@uid=2.json", Answer("{}", "latestVersion:\"1.0.10\""),
			"user/GetUserInfo@uid=3.json", Answer("{}", "latestVersion:\"0.9.9\""),
			"user/GetUserInfo@uid=4.json", Answer("{}", "hasError:1", "errorTitle:\"お知らせ\"", "errorMessage:\"このアカウントは停止されています\"")))
		{
			foreach (var uid in new[] { "1", "2", "3", "4" })
			{
				AccountManager.UserId = uid;
				// Reset each round, so every user starts with the same update flag.
				PlayerPrefs.SetInt(AppDef.PREFS_HASH.VERSION_UPDATED_FLG.ToString(), 0);
				// A fresh UI root each round; the Scene.Clear at the end of the round removes it.
				new GameObject("UI Root").AddComponent<SAUISystemManager>();
				SAUISystemManager.setScreenChange("RES_ID_TitleTestScreen");
				Func<SAUIContentBase> front = () => SAUISystemManager.Instance.CurrentScreen.OwnerScreenManager.FrontPage;
				// Waits until a screen is loaded and the title is the front page and takes touch.
				Assert.True(Scene.RunUntil(() => SAUISystemManager.Instance.CurrentScreen != null && front() != null && front().IsTouchEnable));
				var title = front();
				var board = title.transform.Find("_objTransitionBoard").GetComponent<Animator>();

				Click(title, "btTitle");
				Scene.Frames(1);
				// One frame after the click, touch is already off while sign-in runs.
				Assert.False(title.IsTouchEnable);
				// The round ends when the transition board's animator is enabled, meaning the
				// title moves on, or when an OK dialog is front and takes touch.
				Assert.True(Scene.RunUntil(() => board.enabled || front() is UIPageCommon_OkDialog && front().IsTouchEnable));
				var texts = front().GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
				switch (uid)
				{
				case "2": Assert.Contains("アプリ更新のお知らせ", texts); break;
				case "4": Assert.Equal(new[] { "お知らせ", "このアカウントは停止されています" }, texts); break;
				default: Assert.Same(title, front()); break;
				}
				// Only the users whose version needs no update reach the transition.
				Assert.Equal(uid == "1" || uid == "3", board.enabled);
				Scene.Clear();
			}
			// The user id is reset so it is empty again after the test.
			AccountManager.UserId = "";
		}
	}

	[Fact]
	public void TheUserContextComesBackFromItsRJ256Text()
	{
		// Starts from a cleared scene before the values the context should carry are set.
		Scene.Clear();
		AccountManager.UserName = "ひきつぎ";
		AccountManager.TutorialStep = "STEP_990_FINISHED";
		AccountManager.QuestComboCnt = 7;
		AccountManager.isWatched = true;
		PlayerPrefs.SetString("SECOND_STAGE", "1");
		var context = AccountManager.GetUserContext();
		// The tutorial step does not appear as plain text in the context.
		Assert.DoesNotContain("STEP_990", context);

		// Every value is overwritten before the context is set back, so each assert below shows
		// the value came from the context.
		AccountManager.UserName = "x";
		AccountManager.TutorialStep = "STEP_10_TALK1";
		AccountManager.QuestComboCnt = 0;
		AccountManager.isWatched = false;
		PlayerPrefs.SetString("SECOND_STAGE", "");
		Assert.True(AccountManager.SetUserContext(context));
		Assert.Equal("ひきつぎ", AccountManager.UserName);
		Assert.Equal("STEP_990_FINISHED", AccountManager.TutorialStep);
		Assert.Equal(7, AccountManager.QuestComboCnt);
		Assert.Equal("true", PlayerPrefs.GetString("IS_WATCHED"));	// the opening stays seen at the next start
		Assert.Equal("1", PlayerPrefs.GetString("SECOND_STAGE"));
	}

	/// <summary>サーバの答え: 何も無い header に書き換える値 ("名前:JSONの値") と result</summary>
	static string Answer(string result = "{}", params string[] header)
	{
		// Defaults for every header field, each kept as raw JSON text. For example, Answer("{}",
		// "authFlg:0") keeps all defaults except authFlg, which becomes 0, and the result is {}.
		var fields = new Dictionary<string, string> { { "hasSystemError", "0" }, { "hasError", "0" }, { "errorTitle", "\"\"" }, { "errorMessage", "\"\"" },
			{ "errorDetailUrl", "\"\"" }, { "authFlg", "1" }, { "newToken", "\"\"" }, { "latestVersion", "\"1.0.0\"" }, { "isMaintenance", "\"0\"" } };
		// Splits at the first colon only, so a value that holds colons stays whole.
		foreach (var h in header) fields[h.Substring(0, h.IndexOf(':'))] = h.Substring(h.IndexOf(':') + 1);
		return "{\"header\": {" + string.Join(", ", fields.Select(f => "\"" + f.Key + "\": " + f.Value).ToArray()) + "}, \"result\": " + result + "}";
	}

	static string[] SystemErrorTexts()
	{
		// Runs three frames so the system error scene can load before the search.
		Scene.Frames(3);
		var screen = UnityEngine.Object.FindObjectOfType<UIScreenSystemError>();
		Assert.NotNull(screen);
		return screen.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
	}

	/// <summary>ボタン name を押す (ページに無ければ足して、ページにつながせる)</summary>
	static void Click(Component page, string name)
	{
		var button = page.GetComponentsInChildren<UIButton>().FirstOrDefault(b => b.name == name);
		if (button == null)
		{
			// If the page has no such button, a placeholder is added and the page rebinds its
			// click handlers so the new button reaches it.
			button = (UIButton)Resources.AddPlaceholder(page.gameObject, name, typeof(UIButton));
			page.SendMessage("_setUIButtonClickHandler");
		}
		button.SendMessage("OnClick");
	}

	/// <summary>その場のサーバ (data/appli の下に与えたファイル) と、それに向いた DRWwwManager</summary>
	sealed class StandIn : IDisposable
	{
		/// <summary>
		/// A unique temp folder for each StandIn, so tests never share answer files.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "title-data-" + Guid.NewGuid().ToString("N"));
		readonly GameServer server;
		readonly List<string> requests = new List<string>();

		public StandIn(params string[] files)
		{
			// files comes in pairs: a path under appli, then the text written to it.
			for (int i = 0; i < files.Length; i += 2)
			{
				var file = Path.Combine(folder, "appli", files[i]);
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllText(file, files[i + 1]);
			}
			server = new GameServer(0, folder);
			// Each logged line is cut down to its file name without extension, which is the API
			// name; Requests takes the same lock to read the list.
			server.Log = line => { lock (requests) requests.Add(Path.GetFileNameWithoutExtension(line)); };
			server.Start();
			Scene.Clear();
			// Loading the systemError scene makes a system error screen, which SystemErrorTexts
			// then looks for.
			Engine.scenes["systemError"] = () => UnityEngine.Object.Instantiate(Resources.Load("UIScreenSystemError"));
			var settings = SAGameSettings.Instance;
			// The API base URL of the current environment now points at this server.
			settings.apiBaseURL[settings.environment] = server.Url;
			var managers = new GameObject("Managers");
			// Kept through Scene.Clear calls until Dispose destroys it.
			UnityEngine.Object.DontDestroyOnLoad(managers);
			managers.AddComponent<DRWwwManager>();
		}

		/// <summary>API を呼んで答えを待つ (param: 名前, 値, ...)</summary>
		public DRWwwBase.Header Call(DRWwwManager.API api, params string[] param)
		{
			var form = new Dictionary<string, string>();
			// param holds name and value pairs that become the request form.
			for (int i = 0; i < param.Length; i += 2) form[param[i]] = param[i + 1];
			DRWwwBase.Header answer = null;
			DRWwwManager.Instance.callWebAPI2(api, h => answer = h, form);
			Assert.True(Scene.RunUntil(() => answer != null));
			return answer;
		}

		/// <summary>サーバが受けたリクエスト (APIの名前) を、届き終わるのを待って</summary>
		public string[] Requests()
		{
			// The condition never holds, so this just runs for 0.2 seconds, giving late requests
			// time to arrive before the list is copied.
			Scene.RunUntil(() => false, 0.2f);
			lock (requests) return requests.ToArray();
		}

		public void Dispose()
		{
			// The manager is destroyed and the scene cleared before the server stops and its
			// folder is deleted.
			UnityEngine.Object.Destroy(DRWwwManager.Instance.gameObject);
			Scene.Clear();
			server.Dispose();
			Directory.Delete(folder, true);
		}
	}
}
