/*
 * Drives the player with scripted console commands to check the gacha top, the draws and the gem
 * shop. It also checks the gacha cost rule directly and runs one paid purchase frame by frame
 * inside the test process. The script tests each create a PlayerRun whose home holds prepared
 * PlayerPrefs and give it a command script that starts with ToMyPage. Shows splits the output so
 * each assertion reads one `show` snapshot by its index. The paid-purchase test sets static state
 * itself (AccountManager, GoogleIAB.paidProducts, the console writer) and undoes most of it in
 * finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using UnityEngine;
using WeldaNex;
using Xunit;

/// <summary>
/// Gacha (top, lineup, single and multi draws with the movie and the results, the refusal when too few gems)
/// and shop (the age check, billing that is never paid, items bought with gems, a purchase a test set as paid).
/// </summary>
public class GachaTests
{
	/// <summary>タイトルからマイページ (ログインボーナスの上のフッター) へ: ダウンロード、フェードのアニメーションの終わり</summary>
	const string ToMyPage = "wait 9\nclick btTitle\nwait 2\nclick btOk\nwait 3\nsend _objTransitionBoard moveToNext\nwait 4\n";

	/// <summary>
	/// Writes a PlayerPrefs.json under the run's home so the player starts signed in as user 100001
	/// with the tutorial finished. The caller owns the returned run and disposes it.
	/// </summary>
	static PlayerRun SignedIn()
	{
		var player = new PlayerRun();
		var dir = Path.Combine(player.Home, ".config", "unity3d", "Talrolio", "SoulsAlchemist");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"USER_ID\": \"100001\", \"PASSWORD\": \"pass\", \"USER_NAME\": \"アルケミスト\", \"TUTORIAL_STEP\": \"STEP_990_FINISHED\"}");
		return player;
	}

	/// <summary>show ごとの出力 (画面、ページのスタック、ラベル)</summary>
	static string[] Shows(string output)
	{
		// Each match starts at a line beginning with `screen: `, takes an optional `pages: ` line,
		// then every following line that is indented by two spaces or starts with `server: `. A
		// match ends at the first line of any other kind, so the indexes count show blocks only.
		// Carriage returns are removed first so that `\n` in the pattern also matches CRLF output.
		return Regex.Matches(output.Replace("\r", ""), @"^screen: .*\n(?:pages: .*\n)?(?:(?:  |server: ).*\n)*", RegexOptions.Multiline).Cast<Match>().Select(m => m.Value).ToArray();
	}

	[Fact]
	public void TheGachaTopShowsTheGachasOfEachTicketAndTheLineup()
	{
		using (var player = SignedIn())
		{
			// There are three shows: index 0 on the first tab, index 1 after btTab2, and index 2
			// on the lineup page opened over the top page.
			var output = player.Run(ToMyPage + "click bt_Gacha\nwait 3\nshow\nclick btTab2\nwait 1\nshow\nclick btLineup\nwait 2\nshow\nquit\n");
			var shows = Shows(output);
			Assert.Contains("API: GACHA_GETLIST2", output);
			Assert.Contains("btTab1: ソウルジェム", shows[0]);
			Assert.Contains("UIObj_GachaFrame_1/_lableTitle: プレミアム召喚", shows[0]);
			Assert.Contains("UIObj_GachaFrame_3/_labelNeedCount: 150個", shows[0]);
			Assert.Contains("UIObj_GachaFrame_4/_lableTitle: チケット召喚", shows[1]);
			// The second tab lists only its own frames, so a frame from the first tab must be
			// absent.
			Assert.DoesNotContain("UIObj_GachaFrame_1/", shows[1]);
			Assert.Contains("API: GACHA_ITEMLINEUP", output);
			Assert.Contains("pages: UIPageGacha_Top > UIPageGacha_Lineup", shows[2]);
			Assert.Contains("_nameText: 聖光のルミナ", shows[2]);
		}
	}

	[Fact]
	public void DrawTenThenDrawOneShowTheMovieAndEachUnitAndTooFewGemsLeadToTheShop()
	{
		using (var player = SignedIn())
		{
			// The #n suffix picks one of several buttons with the same name. The bare click after
			// each `wait 5` taps through the movie. The third draw, with btExecute#1, gets the
			// refusal dialog, and its btYes leads to the shop.
			var output = player.Run(ToMyPage + "click bt_Gacha\nwait 3\n"
				+ "click btExecute#3\nwait 1\nshow\nclick btYes\nwait 5\nclick\nwait 2\nshow\nclick btSkip\nwait 1\nshow\nclick btOk\nwait 3\n"
				+ "click btExecute#2\nwait 1\nclick btYes\nwait 5\nclick\nwait 2\nshow\nclick btOk\nwait 3\n"
				+ "click btExecute#1\nwait 1\nclick btYes\nwait 2\nshow\nclick btYes\nwait 3\nshow\nquit\n");
			// Show indexes: 0 is the confirm dialog of the ten-unit draw, 1 the multi result, 2
			// the list after btSkip, 3 the single result, 4 the refusal dialog and 5 the shop
			// screen.
			var shows = Shows(output);
			Assert.Contains("ソウルジェムを50個消費して", shows[0]);
			Assert.Contains("pages: UIPageGacha_ResultMulti", shows[1]);
			Assert.Contains("_labelCurrentPage: 1 / 10", shows[1]);
			Assert.Equal(10, Regex.Matches(shows[2], "UIObj_CharacterThumbnail\\(Clone\\)/_lvLabel: Lv1").Count);
			Assert.Contains("pages: UIPageGacha_ResultSingle", shows[3]);
			Assert.Contains("_labelGachaTitle: プレミアム召喚\n", shows[3]);
			Assert.Contains("_labelPhantomName: 炎刃のグレン", shows[3]);
			Assert.Contains("アルケミストさんが★4「炎刃のグレン」を手に入れました！", output);
			// Two movies and two GACHA_EXECUTE calls (checked below) mean the refused third draw
			// reached neither the movie nor the server.
			Assert.Equal(2, Regex.Matches(output, "PageOpen: RES_ID_UIPageGacha_Movie").Count);
			Assert.Contains("_titleLabel: 引けません", shows[4]);
			Assert.Contains("ソウルジェムが足りません", shows[4]);
			Assert.Contains("screen: UIScreenShop", shows[5]);
			Assert.Equal(2, Regex.Matches(output, "API: GACHA_EXECUTE").Count);
		}
	}

	[Fact]
	public void TheShopAsksTheAgeKeepsItsLimitLeavesUnpaidPurchasesUnpaidAndSellsForGems()
	{
		using (var player = SignedIn())
		{
			// Show indexes: 0 is the age page over the shop, 1 the shop after the age answer, 2
			// the limit dialog from btBuy, 3 the failed billing from btBuy#1, and 4 the result of
			// the purchase made with gems.
			var output = player.Run(ToMyPage + "click bt_Shop\nwait 3\nshow\nclick btButton_age_16\nwait 1\nclick btYes\nwait 4\nshow\n"
				+ "click btBuy\nwait 1\nshow\nclick btOk\nwait 1\nclick btBuy#1\nwait 2\nshow\nclick btOk\nwait 1\n"
				+ "click btSoulGem\nwait 1\nclick btBuy\nwait 1\nclick btYes\nwait 3\nshow\nquit\n");
			var shows = Shows(output);
			Assert.Contains("pages: UIPageGemShop > UIPageShop_CheckAge", shows[0]);
			Assert.Contains("_stoneLabel: 120", shows[1]);
			Assert.Contains("_labelItemPrice: 9800円", shows[1]);
			Assert.Contains("今月の購入金額が5000円を超えているため", shows[2]);
			// The item over the monthly limit is refused before billing, so no purchase line
			// exists for it.
			Assert.DoesNotContain("GoogleIAB: purchase jp.co.talrolio.soulsalchemist.gem500", output);
			Assert.Contains("GoogleIAB: purchase jp.co.talrolio.soulsalchemist.gem005: not paid", output);
			Assert.Contains("_titleLabel: 購入失敗", shows[3]);
			// The gem count is still 120 after the unpaid purchase.
			Assert.Contains("_stoneLabel: 120", shows[3]);
			// Only the purchase made with gems reaches SHOP_EXECUTE; neither billing attempt does.
			Assert.Single(Regex.Matches(output, "API: SHOP_EXECUTE"));
			Assert.Contains("_messageLabel: 召喚チケットを1枚購入しました。", shows[4]);
		}
	}

	[Fact]
	public void ADrawNeedsTheGemsTheUserHasOrTheTicketsOfTheList()
	{
		// For a gacha whose ticket item is the soul gem code, the user's GEM is compared with
		// TICKET_NUM: 149 fails and 150 passes, even though the ticket data says 150. A null user
		// fails.
		var gemGacha = new API_gacha_getList2.gachaData { TICKET_ITEM_CODE = UIPageGacha_Top.SOUL_GEM_ITEM_CODE, TICKET_NUM = 150 };
		var gems = new API_gacha_getList2.ticketData { ITEM_CODE = UIPageGacha_Top.SOUL_GEM_ITEM_CODE, AMOUNT = 150 };
		Assert.False(UIPageGacha_Top.CheckGachaCost(gemGacha, gems, new API_user_getUserInfo.userInfo { GEM = 149 }));
		Assert.True(UIPageGacha_Top.CheckGachaCost(gemGacha, gems, new API_user_getUserInfo.userInfo { GEM = 150 }));
		Assert.False(UIPageGacha_Top.CheckGachaCost(gemGacha, gems, null));

		// For any other ticket item, the ticket data's AMOUNT is compared instead: 1 of 2 fails
		// and 2 passes. Null ticket data fails even with 999 gems.
		var ticketGacha = new API_gacha_getList2.gachaData { TICKET_ITEM_CODE = 40500002, TICKET_NUM = 2 };
		var user = new API_user_getUserInfo.userInfo { GEM = 999 };
		Assert.False(UIPageGacha_Top.CheckGachaCost(ticketGacha, new API_gacha_getList2.ticketData { ITEM_CODE = 40500002, AMOUNT = 1 }, user));
		Assert.True(UIPageGacha_Top.CheckGachaCost(ticketGacha, new API_gacha_getList2.ticketData { ITEM_CODE = 40500002, AMOUNT = 2 }, user));
		Assert.False(UIPageGacha_Top.CheckGachaCost(ticketGacha, null, user));
	}

	[Fact]
	public void APurchaseTheTestSetAsPaidGoesToShopExecuteAndShowsItsResult()
	{
		// This test runs the game inside the test process instead of in a PlayerRun, so every
		// static it relies on is set here.
		Scene.Clear();
		// サインイン済みで今月の年齢確認を済ませた端末 (AccountManager が覚えている値も替える)
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "paid-" + Guid.NewGuid().ToString("N"));
		AccountManager.UserId = "100001";
		AccountManager.UserPassword = "pass";
		AccountManager.UserName = "アルケミスト";
		AccountManager.UserAge = "20";
		// An age check dated now counts as already done, so the shop opens on its item list
		// without the age page.
		AccountManager.UserAgeDay = DateTime.Now.ToString("yyyyMMddHHmmss");
		// Starting from 0, the final assertion of 120 shows only what this purchase added.
		AccountManager.UserPaySum = 0;
		AccountManager.TutorialStep = UIPageTutorial_Top.TUTORIAL_STATE.STEP_990_FINISHED.ToString();
		var console = Console.Out;
		var log = new StringWriter();
		// TextWriter.Synchronized locks on the writer it returns, so locking the same object here
		// keeps a read from interleaving with a log write from the game.
		var writer = TextWriter.Synchronized(log);
		Func<string> output = () => { lock (writer) return log.ToString(); };
		// Returns true only when the current screen's front page has the given name and accepts
		// touches, that is, once its opening has finished. The null checks cover frames before any
		// screen exists.
		Func<string, bool> front = name =>
		{
			var screen = SAUISystemManager.Instance == null ? null : SAUISystemManager.Instance.CurrentScreen;
			var page = screen == null ? null : screen.OwnerScreenManager.FrontPage;
			return page != null && page.name == name && page.IsTouchEnable;
		};
		// コンソールに1行ずつ打ち、そうなるまでフレームを進める (テストが終わった後に残る行は無い)
		Action<string, Func<bool>> type = (command, until) =>
		{
			PlayerConsole.Listen(new StringReader(command + "\n"));
			Assert.True(Scene.RunUntil(until, 30f), command + ":\n" + output());
		};
		Console.SetOut(writer);
		// Marks gem005 as paid for GoogleIAB so that its purchase succeeds. It is cleared in
		// finally so later tests see unpaid billing again.
		GoogleIAB.paidProducts.Add("jp.co.talrolio.soulsalchemist.gem005");
		try
		{
			// The game is pointed at server.Url rather than a fixed address. The server is
			// disposed before the assertions run.
			using (var server = new GameServer(0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")))
			{
				server.Start();
				Player.Start(server.Url, "RES_ID_UIScreenBoot");
				Assert.True(Scene.RunUntil(() => front("UIPageTitle_Top"), 30f), output());
				type("click btTitle", () => front("UIPageCommon_OkDialog"));
				// After btOk, the wait is for the logged sound effect instead of a page.
				type("click btOk", () => output().Contains("Audio: play RES_ID_SE_0003"));
				type("send _objTransitionBoard moveToNext", () => front("UIPageLoginBonus"));
				type("click bt_Shop", () => front("UIPageGemShop") && UnityEngine.Object.FindObjectsOfType(typeof(UIShopObj_GemCell)).Length > 0);
				type("click btBuy#1", () => front("UIPageCommon_OkDialog"));
				// The success dialog is stacked over the API connect dialog, which stays open
				// during the purchase.
				type("show", () => output().Contains("pages: UIPageGemShop > UIPageShop_APIConnectDialog > UIPageCommon_OkDialog"));
				type("click btOk", () => front("UIPageGemShopResult"));
				type("show", () => output().Contains("pages: UIPageGemShop > UIPageGemShopResult"));
			}
			// Show 0 is the success dialog and show 1 the result page, where the count goes from
			// 120 to 125.
			var shows = Shows(output());
			Assert.Contains("GoogleIAB: purchase jp.co.talrolio.soulsalchemist.gem005: paid", output());
			Assert.Single(Regex.Matches(output(), "API: SHOP_EXECUTE"));
			Assert.Contains("_titleLabel: 購入完了", shows[0]);
			Assert.Contains("GoogleIAB: consume jp.co.talrolio.soulsalchemist.gem005\n", output().Replace("\r", ""));
			Assert.Contains("_label: 所持数 120 ▶ 125", shows[1]);
			// The single row in PAYMENT_TBL must carry status 1 after the purchase completes.
			Assert.Equal("1", SADataManager.execSelectSQL(SADataManager.DB_KIND.USER, "SELECT STATUS FROM PAYMENT_TBL")[0]["STATUS"]);
			Assert.Equal(120, AccountManager.UserPaySum);
		}
		finally
		{
			// Resets the statics this test changed, destroys every root object, and runs one frame
			// so that the deferred Destroy calls take effect before the next test.
			GoogleIAB.paidProducts.Clear();
			Console.SetOut(console);
			foreach (var t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.parent == null))
			{
				UnityEngine.Object.Destroy(t.gameObject);
			}
			Scene.Frames(1);
		}
	}
}
