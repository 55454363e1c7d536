using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using UnityEngine;
using WeldaNex;
using Xunit;

// The result screen opened at a chosen page (ResultTestScreen.Page), for the in-process tests.
public class ResultTestScreen : UIScreenResult
{
	/// <summary>
	/// Static so Open can set it before the screen exists; it keeps its last value from one test to
	/// the next.
	/// </summary>
	public static string Page;
	/// <summary>
	/// The default page id is set before the base's UIInit runs, so the base starts with this page
	/// as its default.
	/// </summary>
	protected override void UIInit() { _defaultPageResourceID = Page; base.UIInit(); }
}

/// <summary>
/// The result screen after a battle: a won quest's pages (rank, endless rush, ranking, experience, reward, the users and
/// their MVP and friend request), a lost quest, the MVP presents; then the rules the pages rest on.
/// </summary>
public class ResultTests
{
	/// <summary>boot → title → my page → the map, where the user's last quest is found finished → its result</summary>
	const string ToResult = "wait 9\nclick btTitle\nwait 2\nsend _objTransitionBoard moveToNext\nwait 4\nclick bt_Quest\nwait 4\nclick btOk\nwait 4\n";

	/// <summary>A device already signed in (the server's data: 100007's last quest is a won raid, 100008's a lost quest)</summary>
	static void SignIn(PlayerRun player, string userId)
	{
		// PlayerRun points HOME at its own folder, so this prefs file is seen only by this run.
		var prefs = Path.Combine(player.Home, ".config", "unity3d", "Talrolio", "SoulsAlchemist", "PlayerPrefs.json");
		// None of these folders exist yet in a fresh home.
		Directory.CreateDirectory(Path.GetDirectoryName(prefs));
		// Written as one JSON object before the run, so the player starts with these values rather
		// than empty prefs; USER_ID picks the server's user whose last quest the test needs.
		File.WriteAllText(prefs, "{\"USER_ID\": \"" + userId + "\", \"PASSWORD\": \"pass\", \"TUTORIAL_STEP\": \"STEP_990_FINISHED\", \"VERSION_UPDATED_FLG\": 0,"
			+ " \"AREA_FIRST_SHOW\": \"AAEAAAD/////AQAAAAAAAAAEAQAAAH5TeXN0ZW0uQ29sbGVjdGlvbnMuR2VuZXJpYy5MaXN0YDFbW1N5c3RlbS5JbnQzMiwgbXNjb3JsaWIsIFZlcnNpb249NC4wLjAuMCwgQ3VsdHVyZT1uZXV0cmFsLCBQdWJsaWNLZXlUb2tlbj1iNzdhNWM1NjE5MzRlMDg5XV0DAAAABl9pdGVtcwVfc2l6ZQhfdmVyc2lvbgcAAAgICAkCAAAAAgAAAAIAAAAPAgAAAAQAAAAIAQAAAAIAAAAAAAAAAAAAAAs=\"}");	// areas 1 and 2 seen
	}

	/// <summary>
	/// Each btNext moves one page, the waits give each page's animations time at Scene.Speed, and
	/// each show prints the labels that the asserts look for.
	/// </summary>
	[Fact]
	public void AWonRaidShowsItsPagesInOrderChoosesTheMvpSendsAFriendRequestAndReturnsToTheMap()
	{
		// Dispose deletes the home folder, so no prefs carry over into another test.
		using (var player = new PlayerRun())
		{
			SignIn(player, "100007");
			// After MVP_SELECT, the second user's MVP button is clicked to show that it is now
			// disabled; the friend request follows, then btOk and btNext end the result.
			var output = player.Run(ToResult + "click btNext\nwait 2\nclick btNext\nwait 2\nclick btNext\nwait 3\nclick btNext\nshow\nclick btSkip\nwait 1\nclick btSkip\nwait 1\n"
				+ "click btNext\nwait 2\nclick btNext\nwait 2\nclick btSendMVP#1\nwait 2\nshow\nclick btOk\nwait 1\nclick btSendMVP#2\nclick btFriendRequest#1\nwait 2\nshow\n"
				+ "click btOk\nwait 1\nclick btNext\nwait 3\nquit\n");
			// A won quest's result is fetched with MAINGAME_GET_REWARD; for the lost quest, the
			// test below checks MAINGAME_GET_QUESTDETAIL instead.
			Assert.Contains("API: MAINGAME_GET_REWARD", output);
			// The printed page chain checks the whole order that the btNext clicks walked through,
			// ending with the friend request's dialog.
			Assert.Contains("pages: UIPageResult_First > UIPageResult_RankInfo > UIPageResult_EndlessRushInfo > UIPageResult_Ranking > UIPageResult_Main > UIPageResult_RewardInfo > UIPageResult_UserList > UIPageCommon_OkDialog", output);
			// The \\n is a literal backslash-n as the label prints it, not a line break.
			Assert.Contains("UIObjResult_Objective(Clone)/_labelObjective: ダメージ貢献\\n１０％以上", output);
			Assert.Contains("UIPageResult_RankInfo/_labelBonusList0: ×1.30", output);
			Assert.Contains("UIPageResult_EndlessRushInfo/_labelMessage: エンドレスラッシュ 3連勝中！", output);
			// The same damage figure is checked again later in the user list's second cell.
			Assert.Contains("ranking_cell_02/_labelSoulPt: 31870ダメージ", output);
			Assert.Contains("click: btNext is hidden", output);	// the experience page's until its figures are all shown
			Assert.Contains("UIPageResult_Main/_playerLevelUpInfo/_labelLvAft: 6", output);
			Assert.Contains("UIPageResult_Main/_labelNextUserExp: あと180", output);
			Assert.Contains("UIPageResult_Main/_labelTotalPt: 3940", output);
			Assert.Contains("_objPhantomFormationCell_pref(Clone)_0/_lvLabel: Lv16", output);
			Assert.Contains("UIPageResult_RewardInfo/_labelName: ディール", output);
			Assert.Contains("userInfo_cell_02/_labelDamagePt: 31870ダメージ", output);
			Assert.DoesNotContain("userInfo_cell_01", output);	// the player (first in the ranking) is not among the users
			Assert.Contains("_messageLabel: ソウル太郎さんをＭＶＰに選びました！", output);
			Assert.Contains("click: btSendMVP#2 is disabled", output);	// one MVP a quest
			Assert.Contains("_messageLabel: フレンド申請を送信しました", output);
			// Only these three calls are matched, so this checks that each is made once and that
			// the quest is ended after the MVP and friend calls.
			Assert.Equal(new[] { "MVP_SELECT", "FRIEND_REQUEST", "MAINGAME_END_QUEST" },
				Regex.Matches(output, "API: (MVP_SELECT|FRIEND_REQUEST|MAINGAME_END_QUEST)").Cast<Match>().Select(m => m.Groups[1].Value));
			// Only the last screen change counts: after trimming, it must end at the map, whatever
			// screens came before.
			Assert.EndsWith("ScreenChange: RES_ID_UISCREENMAP", Regex.Matches(output, ".*ScreenChange: .*").Cast<Match>().Last().Value.Trim());
		}
	}

	/// <summary>
	/// The lose page's button is btOK, not btOk as on the dialogs.
	/// </summary>
	[Fact]
	public void ALostQuestShowsWhatWasLostAndGivingUpReturnsToTheMap()
	{
		using (var player = new PlayerRun())
		{
			SignIn(player, "100008");
			var output = player.Run(ToResult + "show\nclick btOK\nwait 3\nquit\n");
			Assert.Contains("API: MAINGAME_GET_QUESTDETAIL", output);
			Assert.Contains("pages: UIPageResult_First > UIPageResult_Lose", output);
			Assert.Contains("UIPageResult_Lose/_objRushInfo/_labelAreaName: 1-3_番人の祠", output);
			Assert.Contains("UIPageResult_Lose/_objRushInfo/_labelEndTime: 04/12 09:05", output);
			Assert.Contains("UIPageResult_Lose/_objRushInfo/_labelMsg: 全滅\\nクエスト攻略に失敗しました", output);
			// For this quest, only the rush block is filled; no raid block label may be printed.
			Assert.DoesNotContain("_objRaidInfo", output);
			// The click on btOK gives up the quest with MAINGAME_RESIGN_QUEST before the screen
			// goes back to the map.
			Assert.Contains("API: MAINGAME_RESIGN_QUEST", output);
			Assert.EndsWith("ScreenChange: RES_ID_UISCREENMAP", Regex.Matches(output, ".*ScreenChange: .*").Cast<Match>().Last().Value.Trim());
		}
	}

	[Fact]
	public void ThePresentBoxListsTheMvpPresentsAndReceivesOneThenAll()
	{
		using (var player = new PlayerRun())
		{
			SignIn(player, "100001");
			// User 100001 has no result waiting, so the start reaches my page; the three bare
			// clicks and the back buttons close its login pages before the present box opens.
			var output = player.Run("wait 7\nclick btTitle\nwait 2\nsend _objTransitionBoard moveToNext\nwait 3\nclick\nwait 1\nclick\nwait 1\nclick\nwait 2\nclick btBack\nwait 2\nclick backBtn\nwait 1\n"
				+ "click bt_Present\nwait 2\nclick btMvpMedalList\nwait 2\nclick btArrowAllLeft\nwait 2\nclick btReceive\nwait 2\nclick btButton_bunch\nwait 1\nclick btYes\nwait 2\nshow\nquit\n");
			Assert.Contains("UIPagePresent_Top/_presentNumLabel: MVP褒賞件数2件", output);
			Assert.Single(Regex.Matches(output, "API: PRESENT_GETLIST"));	// an arrow on the MVP tab pages the MVP presents
			Assert.Contains("UIObjPresent_ItemCell(Clone)/_labelMessage: MVP褒賞", output);
			Assert.Equal(2, Regex.Matches(output, "API: MVP_RECEIVEPRESENT").Count);	// one, then all
			Assert.Contains("pages: UIPagePresent_Top > UIPagePresent_Result", output);
			Assert.Contains("UIPagePresent_Result/_gridRoot/CellItem/_labelItemName: ソウルジェム", output);
			Assert.Contains("UIPagePresent_Result/_gridRoot/CellItem/_labelNum: ×500", output);
		}
	}

	/// <summary>the stand-in server's reward of a won quest (data/appli/maingame/getReward.json), changed by the action</summary>
	static API_maingame_getReward.result Reward(Action<Dictionary<string, object>> change = null)
	{
		// The file quotes a {{uid}} placeholder; replacing it, quotes included, with 100001 (the
		// player) leaves a number and valid JSON.
		var text = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "appli", "maingame", "getReward.json")).Replace("\"{{uid}}\"", "100001");
		// MiniJSON gives nested Dictionary<string, object> and List<object>, with whole numbers as
		// long, which is why the changes store (long) values.
		var result = (Dictionary<string, object>)((Dictionary<string, object>)MiniJSON.Json.Deserialize(text))["result"];
		// The change edits the parsed dictionary in place before the conversion, so a test can set
		// objectives or replace whole lists.
		change?.Invoke(result);
		// The reward goes through the API layer's own Header conversion, so the page gets the
		// typed result a call would give.
		return new DRWwwBase.Header { _result = result }.getResult<API_maingame_getReward.result>();
	}

	/// <summary>
	/// The objectives and the rank score sit under questEstimate.
	/// </summary>
	static Dictionary<string, object> Estimate(Dictionary<string, object> result) { return (Dictionary<string, object>)result["questEstimate"]; }

	/// <summary>
	/// Open checks this for null, since the screen may not have a front page yet.
	/// </summary>
	static SAUIPageBase Front() { return SAUISystemManager.Instance.CurrentScreen.OwnerScreenManager.FrontPage; }

	/// <summary>the result screen at the page, given the reward</summary>
	static SAUIPageBase Open(string page, API_maingame_getReward.result reward)
	{
		// Starts from an empty scene, so no screen or manager from an earlier test takes part.
		Scene.Clear();
		ResultTestScreen.Page = page;
		// A new UI root each time, because Clear removed the previous one.
		new GameObject("UI Root").AddComponent<SAUISystemManager>();
		// Opens the result for quest 70001 in the cleared-battle state, with the reward handed
		// over in the sender's APIResult.
		SAUISystemManager.setScreenChange("RES_ID_ResultTestScreen", new UIScreenResult.Sender(70001, DRWwwManager.QuestState.QS_CLEAR_BATTLE) { APIResult = reward });
		// Clicks are only useful once the page takes touches, so Open waits for that.
		Assert.True(Scene.RunUntil(() => SAUISystemManager.Instance.CurrentScreen != null && Front() != null && Front().IsTouchEnable));
		return Front();
	}

	static void Click(Component page, string name)
	{
		var button = page.GetComponentsInChildren<UIButton>().FirstOrDefault(b => b.name == name);
		if (button == null)
		{
			// If the page has no button of that name, a placeholder is added and the page is told
			// to set its click handlers again, so the new button is wired before the click.
			button = (UIButton)Resources.AddPlaceholder(page.gameObject, name, typeof(UIButton));
			page.SendMessage("_setUIButtonClickHandler");
		}
		// The button gets the same OnClick message a tap would send.
		button.SendMessage("OnClick");
	}

	/// <summary>
	/// The path is relative to the root; if no child is found, Find gives null and the test fails
	/// on it.
	/// </summary>
	static string Text(Component root, string path) { return root.transform.Find(path).GetComponent<UILabel>().text; }

	/// <summary>
	/// Each row gives raid or not, the speed term, one digit per objective, the estimate score, the
	/// expected bonus text, the rank sprite and the next page; for example, an estimate of 3 gives
	/// ×1.30 and rank_02, and 0 gives ×1.00 and rank_05.
	/// </summary>
	[Theory]
	[InlineData(0, 0, "1110", 3, "×1.30", "Common_UI_deco_rank_02", "UIPageResult_Main")]	// a rush: one rank a survival objective met
	[InlineData(0, 0, "0000", 0, "×1.00", "Common_UI_deco_rank_05", "UIPageResult_Main")]
	[InlineData(1, 0, "1111", 4, "×1.50", "Common_UI_deco_rank_01", "UIPageResult_Ranking")]	// a raid: its own four objectives, then its ranking
	[InlineData(1, 1, "0000", 4, "×1.50", "Common_UI_deco_rank_01", "UIPageResult_Ranking")]	// a raid beaten in time: the evaluation at once
	public void TheRankIsTheBattlesEvaluationWithItsBonusAndLeadsToTheNextPage(int isRaid, int speed, string terms, int estimate, string bonus, string sprite, string next)
	{
		// A raid and a rush fill different objective keys; terms[i] belongs to names[i].
		var names = isRaid != 0 ? new[] { "resign_terms", "combo_terms", "cancel_terms", "damage_terms" } : new[] { "survival_1_terms", "survival_2_terms", "survival_3_terms", "survival_4_terms" };
		var page = Open("RES_ID_UIPAGERESULT_RANKINFO", Reward(r =>
		{
			r["isRaid"] = (long)isRaid;
			var e = Estimate(r);
			// For example, "1110" sets the first three keys to 1 and the last to 0; the digit
			// minus '0' gives the number, stored as long like parsed JSON.
			for (int i = 0; i < 4; i++) e[names[i]] = (long)(terms[i] - '0');
			e["speed_terms"] = (long)speed;
			e["estimate_score"] = (long)estimate;
		}));
		// The condition never holds, so this just runs frames for the animation time plus 0.3 s.
		Scene.RunUntil(() => false, UIPageResult_RankInfo.FINISH_ANM_TIME + 0.3f);	// the objectives stamped one by one, then the rank
		Assert.Equal(bonus, Text(page, "_labelBonusList0"));
		Assert.Equal(bonus, Text(page, "_labelBonusList1"));
		// The label turns yellow only when the estimate is above zero; with 0 it stays white.
		Assert.Equal(estimate > 0 ? Color.yellow : Color.white, page.transform.Find("_labelBonusList0").GetComponent<UILabel>().color);
		Scene.Frames(2);
		Click(page, "btNext");
		Assert.True(Scene.RunUntil(() => Front().name == next));
		// The rank sprite and its root are looked up on the screen after the page has changed, so
		// they must still be shown on the next page.
		var screen = SAUISystemManager.Instance.CurrentScreen;
		Assert.Equal(sprite, screen.transform.Find("_sprRank").GetComponent<UISprite>().spriteName);
		Assert.True(screen.transform.Find("_objRankRoot").gameObject.activeSelf);
	}

	/// <summary>the player passes two levels (5 → 7: 600 and 850 EXP); the units as the server has them (10 → 11, 7, 15 → 16)</summary>
	static API_maingame_getReward.result TwoLevels()
	{
		return Reward(r =>
		{
			r["playerExp"] = 500L;	// 520 → 1020
			// One entry per level reached; the EXP_MAX of levels 6 (850) and 7 (1200) bound the
			// gauge, and MAX_AP is the AP after each level up.
			r["playerLevelUpInfo"] = MiniJSON.Json.Deserialize("[{\"LEVEL\": 6, \"EXP_MAX\": 850, \"MAX_AP\": 24}, {\"LEVEL\": 7, \"EXP_MAX\": 1200, \"MAX_AP\": 25}]");
		});
	}

	static void AssertEndFigures(SAUIPageBase page)
	{
		Assert.Equal("あと180", Text(page, "_labelNextUserExp"));
		// The EXP reaches 1020, which is 170 of the 350 between 850 and 1200, so the gauge ends
		// near 0.486; あと180 is 1200 − 1020.
		Assert.Equal((1020f - 850f) / (1200f - 850f), page.transform.Find("_sprExpGauge").localScale.x, 3);
		Assert.Equal("3520", Text(page, "_labelTotalPt"));
		var units = page.GetComponentsInChildren<UIObjResult_ExpInfo>();
		// Each unit's gauge is its EXP into its level over that level's span, for example (1270 −
		// 1200) / (1450 − 1200) = 0.28; FloatRound compares the values within 0.001.
		Assert.Equal(new[] { (1270f - 1200f) / (1450f - 1200f), (700f - 560f) / (720f - 560f), (2510f - 2400f) / (2750f - 2400f) },
			units.Select(u => u.transform.Find("_objGaugeValue").localScale.x), new FloatRound());
		Assert.Equal(new[] { "Lv11", "Lv7", "Lv16" }, page.GetComponentsInChildren<UIObj_CharacterThumbnail>().Select(t => t.transform.Find("_lvLabel").GetComponent<UILabel>().text));
		// btNext is shown only once all the figures are done.
		Assert.True(page.transform.Find("btNext").gameObject.activeSelf);
	}

	/// <summary>
	/// Compares floats within 0.001, as the gauge scales come from float division.
	/// </summary>
	sealed class FloatRound : IEqualityComparer<float>
	{
		public bool Equals(float a, float b) { return Math.Abs(a - b) < 0.001f; }
		/// <summary>
		/// Every float gets the same hash, so nearly equal values are never split by hash and are
		/// always left to Equals.
		/// </summary>
		public int GetHashCode(float f) { return 0; }
	}

	[Fact]
	public void TheExperienceGaugeStopsAtEachLevelUpAndEndsWhereSkippingEnds()
	{
		var page = Open("RES_ID_UIPAGERESULT_MAIN", TwoLevels());
		var levelUp = page.transform.Find("_playerLevelUpInfo").gameObject;
		foreach (var level in new[] { "6", "7" })
		{
			// Waits until the level-up panel shows the level that the loop expects.
			Assert.True(Scene.RunUntil(() => levelUp.activeSelf && Text(levelUp.transform, "_labelLvAft") == level));
			// Ten more frames show that the panel stays open rather than closing by itself.
			Scene.Frames(10);
			Assert.True(levelUp.activeSelf);	// the gauge waits for the tap
			Assert.Equal(level == "6" ? "あと250" : "あと350", Text(page, "_labelNextUserExp"));
			// At level 7, the AP before is level 6's MAX_AP, 24.
			Assert.Equal(level == "6" ? "23" : "24", Text(levelUp.transform, "_labelApBfr"));
			// btSkip closes the panel, and the gauge goes on toward the next level.
			Click(page, "btSkip");
			Assert.False(levelUp.activeSelf);
		}
		Assert.True(Scene.RunUntil(() => page.transform.Find("btNext").gameObject.activeSelf));
		AssertEndFigures(page);

		// Second pass: the same reward, skipped from the start instead of watched.
		page = Open("RES_ID_UIPAGERESULT_MAIN", TwoLevels());
		for (int i = 0; i < 5 && !page.transform.Find("btNext").gameObject.activeSelf; i++)	// to the next level, closed, ..., all at once
		{
			Click(page, "btSkip");
			Scene.Frames(2);
		}
		// Skipping must end on the same figures as watching.
		AssertEndFigures(page);
	}

	[Fact]
	public void TheRewardIsTheFirstOfTheListWithItsSoundAndNoRewardStillLetsTheResultGoOn()
	{
		// The console is captured to read the page-open and audio lines.
		var console = Console.Out;
		var log = new StringWriter();
		// A synchronized writer, so writes from more than one thread don't interleave in the
		// buffer.
		Console.SetOut(TextWriter.Synchronized(log));
		try
		{
			var page = Open("RES_ID_UIPAGERESULT_REWARDINFO", Reward());
			// The file's first reward is the slime: the unit label is a space, the amount 1 and
			// UNIT_NAME 体.
			Assert.Equal("森のスライム", Text(page, "_labelName"));
			Assert.Equal(" 1体", Text(page, "_labelUnit"));
			Assert.Contains("Audio: play RES_ID_SE_0109", log.ToString());

			// The list is reordered with the deal first; only the first entry is shown, and its
			// empty UNIT_NAME gives " 3000".
			page = Open("RES_ID_UIPAGERESULT_REWARDINFO", Reward(r => r["rewardList"] = MiniJSON.Json.Deserialize(
				"[{\"ITEM_CODE\": 40400001, \"AMOUNT\": 3000, \"FILE_PATH\": \"i40400001\", \"ITEM_NAME\": \"ディール\", \"UNIT_NAME\": \"\"}, {\"ITEM_CODE\": 50110019, \"AMOUNT\": 1, \"FILE_PATH\": \"i50110019\", \"ITEM_NAME\": \"森のスライム\", \"UNIT_NAME\": \"体\"}]")));
			Assert.Equal("ディール", Text(page, "_labelName"));
			Assert.Equal(" 3000", Text(page, "_labelUnit"));
			Assert.Contains("Audio: play RES_ID_SE_0110", log.ToString());	// the deal's own sound

			// An empty list leaves the name blank, and btNext still opens the user list.
			page = Open("RES_ID_UIPAGERESULT_REWARDINFO", Reward(r => r["rewardList"] = new List<object>()));
			Assert.Equal("", Text(page, "_labelName"));
			Click(page, "btNext");
			Assert.True(Scene.RunUntil(() => log.ToString().Contains("PageOpen: RES_ID_UIPAGERESULT_USERLIST")));
		}
		finally
		{
			// Restores the console even when an assert has failed.
			Console.SetOut(console);
		}
	}

	[Fact]
	public void NoOtherUserSaysSoAndTheResultEndsWhereTheBattleWasEnteredFrom()
	{
		var console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(TextWriter.Synchronized(log));
		var server = new GameServer(0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"));
		try
		{
			server.Start();
			Scene.Clear();
			AccountManager.UserId = "100001";	// the player, whom the list leaves out
			var settings = SAGameSettings.Instance;
			// Points the API layer, for the current environment, at this server.
			settings.apiBaseURL[settings.environment] = server.Url;
			var managers = new GameObject("Managers");
			// DontDestroyOnLoad keeps the managers through the Scene.Clear that Open calls on each
			// pass.
			UnityEngine.Object.DontDestroyOnLoad(managers);
			managers.AddComponent<DRWwwManager>();
			managers.AddComponent<ChatManager>();
			foreach (var back in new[] { "RES_ID_UIPAGEMYPAGE_TOP", null })	// my page's button to the user's battle sets it
			{
				// The page the result goes back to; null leads to the map.
				SAStackManager.set("BATTLE_END_BACK_PAGE", back);
				var page = Open("RES_ID_UIPAGERESULT_USERLIST", Reward(r =>
				{
					// Only the first joined user, the player, remains, and the list leaves the
					// player out, so it is empty.
					r["joinUserList"] = ((List<object>)r["joinUserList"]).Take(1).ToList();	// the player alone
					// Free text only on the my page pass, so the dialog appears in that pass
					// alone.
					r["freeText"] = back != null ? "イベント開催中！" : "";
				}));
				Assert.Equal("エールをくれたユーザー一覧", Text(page, "_labelTitle"));
				Assert.Equal("今回エールをくれたユーザーはいません", Text(page, "_labelNoUserInfo"));
				Assert.False(page.transform.Find("_objUserInfoRoot").gameObject.activeSelf);
				Click(page, "btNext");
				if (back != null)
				{
					Assert.True(Scene.RunUntil(() => Front() is UIPageCommon_OkDialog && Front().IsTouchEnable));	// the server's free text first
					Click(Front(), "btOk");
				}
				// The whole log is the failure message, to show where the flow stopped.
				Assert.True(Scene.RunUntil(() => log.ToString().Contains("ScreenChange: RES_ID_UISCREEN" + (back != null ? "MYPAGE" : "MAP"))), log.ToString());
				// Exactly one end-quest call per pass, because the log is cleared after each pass.
				Assert.Single(Regex.Matches(log.ToString(), "API: MAINGAME_END_QUEST"));
				log.GetStringBuilder().Clear();
			}
			// Destroyed here because DontDestroyOnLoad would keep it past Scene.Clear.
			UnityEngine.Object.Destroy(managers);
		}
		finally
		{
			Console.SetOut(console);
			// Resets the static user id, so later tests don't start as this user.
			AccountManager.UserId = "";
			server.Dispose();
			Scene.Clear();
		}
	}
}
