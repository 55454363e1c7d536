/*
 * Drives the player with text scripts of wait, click, input, send, show and quit commands, and
 * checks the log lines it prints for each debug page and for the rules behind them. Each test
 * keeps one PlayerRun for its whole body, so a later run sees the prefs and user DB that earlier
 * runs wrote. Prefs reads the saved prefs file from that run's home folder.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The debug menu (UIScreenDebug: the normal flow never opens it, so the player opens it by --screen as the editor
/// plays a chosen scene) and its checks; then the rules they rest on: the payment rows of the user DB, the change of
/// user ID and its refusals, the LWF check's parameter text.
/// </summary>
public class DebugTests
{
	/// <summary>
	/// Passed as the second argument to PlayerRun.Run so the run starts on the debug screen; a run
	/// given no argument starts from boot instead.
	/// </summary>
	const string DebugScreen = "--screen RES_ID_UIScreenDebug";

	/// <summary>
	/// Read after the runs, so it holds what the last run stored.
	/// </summary>
	static string Prefs(PlayerRun player)
	{
		return File.ReadAllText(Path.Combine(player.Home, ".config", "unity3d", "Talrolio", "SoulsAlchemist", "PlayerPrefs.json"));
	}

	[Fact]
	public void TheMenuOpensEachCheckPageAndItsCheckRuns()
	{
		using (var player = new PlayerRun())
		{
			player.Run("wait 7\nquit\n");	// boot: the DB the checks list from
			// Starts on the debug screen and visits each check page in turn, backing out between
			// them. The show commands print the label texts, the screen and the page stack that
			// the asserts below search for.
			var output = player.Run("wait 1\n"
				+ "click bt_DebugCheckLwf\nwait 1\ninput _sentenceLabel GACHA_ITEM_FILE_PATH:60100001,SENARIO_CHARA_ITEM_CODE:60100001,RARE_RANK:50,PAGE_DIV:1\n"
				+ "click btGacha\nwait 3\nclick\nwait 1\nclick btBack\nwait 1\n"
				+ "click bt_DebugTalk\nwait 1\nclick bt_Test01\nwait 2\nshow\nclick bt_Skip\nwait 2\nclick bt_Back\nwait 1\n"
				+ "click bt_DebugCheckImage\nwait 1\ninput _searchKey i50110000\nclick btSearch\nclick RES_ID_UIObjDebug_CheckImage_Cell#1\nwait 1\nclick btBack\nwait 1\n"
				+ "click bt_DebugSound\nwait 1\nclick RES_ID_SE_0003\nclick bt_close\nwait 1\n"
				+ "click bt_DebugEffect\nwait 1\nclick EF0002\nshow\nclick bt_close\nwait 1\n"
				+ "click bt_DebugSetting\nwait 1\nshow\nclick bt_Back\nwait 1\n"
				+ "click bt_DebugManual\nwait 1\nshow\nclick btBack\nwait 1\n"
				+ "click bt_CheckCharaAnime\nwait 2\nclick bt_attack\nwait 2\nclick bt_evolution\nwait 1\nclick I50110019\nwait 1\nshow\nclick bt_Return\nwait 1\n"
				+ "click bt_Return\nwait 2\nshow\nquit\n", DebugScreen);
			Assert.Contains("LWF: initialize LWF_GACHA_", output);
			Assert.Contains("UIPageCommon_Talk/_talkTypeWriter/_labelSerif: 会話のテストです。", output);
			Assert.Contains("PageOpen: RES_ID_UIPageDebug_CheckImage", output);
			Assert.Contains("Audio: play RES_ID_SE_0003", output);
			Assert.Contains("UIPageDebug_CheckEffect/_labelNowSelectEffect: EF0002", output);
			Assert.Contains("UIPageDebug_Setting/lblWwwLogState: OFF", output);
			Assert.Contains("pages: UIPageDebug_Top > UIPageOther_Manual", output);
			// The doubled backslash matches a literal backslash-n in the log text, not a line
			// break.
			Assert.Contains("UIPageDebug_CheckCharaAnime/_debug_text: 武器:0\\n性別:MALE\\n進化先:I50110019", output);
			Assert.Contains("ScreenChange: RES_ID_UIScreenOther", output);
			Assert.Contains("pages: UIPageOther_Top", output);
			// No page visited in the whole run may log an exception.
			Assert.DoesNotContain("[Exception]", output);
		}
	}

	[Fact]
	public void TheMotionTestSceneTheSystemErrorCheckAndTheTutorialRestartLeaveTheMenu()
	{
		using (var player = new PlayerRun())
		{
			// Each of the three runs starts on the debug screen again, because each one leaves the
			// menu.
			var motion = player.Run("wait 1\nclick bt_MotionTest\nwait 3\nshow\nquit\n", DebugScreen);
			// After the motion test scene loads, no UI screen is left, which show prints as
			// (none).
			Assert.Contains("screen: (none)", motion);
			Assert.DoesNotContain("[Exception]", motion);

			var error = player.Run("wait 1\nclick bt_DebugCheckSystemError\nwait 2\nshow\nquit\n", DebugScreen);
			Assert.Contains("UIScreenSystemError(Clone)/_labelTitle: アップデート", error);

			var tutorial = player.Run("wait 1\nclick bt_DebugCheckTutorial\nwait 3\nshow\nquit\n", DebugScreen);
			Assert.Contains("pages: UIPageTutorial_Top > UIPageTutorial_Prologue", tutorial);
		}
	}

	[Fact]
	public void TheSettingPageWritesPaymentRowsToTheUserDbAndReadsThemByStatus()
	{
		using (var player = new PlayerRun())
		{
			// This run only inserts a row, and the next run reads it back, so the row must stay in
			// the user DB between runs.
			player.Run("wait 1\nclick bt_DebugSetting\nwait 1\nclick bt_InsertPaymentData\nquit\n", DebugScreen);
			var output = player.Run("wait 1\nclick bt_DebugSetting\nwait 1\nclick bt_FinishPaymentData\nshow\nclick bt_GetPaymentData\nshow\n"
				+ "click bt_InsertFinishedPaymentData\nclick bt_FinishPaymentData\nshow\nclick bt_DeletePaymentData\nclick bt_GetPaymentData\nshow\nquit\n", DebugScreen);
			// Splitting at each show's screen header and dropping the text before the first one
			// leaves one chunk per show, in script order.
			var shows = Regex.Split(output, "screen: UIScreenDebug").Skip(1).ToArray();
			Assert.Equal(4, shows.Length);
			Assert.Contains("paymentDataReceipt: RECEIPT=>empty", shows[0]);	// the row of the first run is unpaid
			Assert.Contains("paymentDataReceipt: RECEIPT=>receipt", shows[1]);
			Assert.Contains("paymentDataProduct: ,PRODUCT_NAME=>30", shows[1]);
			Assert.Contains("paymentDataProduct: PRODUCT_NAME=>30", shows[2]);
			Assert.Contains("paymentDataReceipt: RECEIPT=>empty", shows[3]);
			// Searched in the whole output, since the consume line is not part of any show chunk.
			Assert.Contains("GoogleIAB: consume 30", output);
		}
	}

	[Fact]
	public void ChangeUserIdRefusesAnEmptyOrUnknownIdAndTakesAKnownOneThatMyPageThenUses()
	{
		using (var player = new PlayerRun())
		{
			// The search is tried with an empty id, then an unknown id, then a known id. btOk is
			// clicked after the unknown id to check that it stays disabled, and after the known id
			// to confirm the change.
			var output = player.Run("wait 1\nclick bt_ChangeUserID\nwait 1\ninput _inputUserIDLabel \nclick btSearch\nwait 1\n"
				+ "input _inputUserIDLabel 999\nclick btSearch\nwait 1\nshow\nclick btOk\n"
				+ "input _inputUserIDLabel 100002\nclick btSearch\nwait 1\nclick btOk\nwait 1\nshow\nclick btOk\nwait 1\nclick btBack\nwait 1\n"
				+ "click bt_ReturnMyPage\nwait 3\nshow\nquit\n", DebugScreen);
			// Only the log before the move to my page is checked, so any info call that my page
			// makes is left out of the count.
			var menu = output.Substring(0, output.IndexOf("ScreenChange: RES_ID_UIScreenMyPage"));
			Assert.Equal(2, Regex.Matches(menu, "API: USER_GET_INFO").Count);	// the empty id is not asked for
			Assert.Contains("UIPageDebug_ChangeUserID/_sentenceLabel: userInfo : データなし", menu);
			Assert.Contains("[Warning] click: btOk is disabled", menu);
			Assert.Contains("UIPageCommon_OkDialog/_messageLabel: 下記のユーザに変更されました\\n\\nユーザーID：100002\\nユーザー名：デバッグ太郎", menu);
			Assert.Contains("UIPageMypage_Top/_labelUserName: ミスト", output);
			// The new user is written to the saved prefs, so the change lasts after the run ends.
			Assert.Contains("\"USER_ID\":\"100002\",\"USER_NAME\":\"デバッグ太郎\",\"PASSWORD\":\"Tz5sIl8Cv0Zb4Ex2\"", Prefs(player));
		}
	}

	[Fact]
	public void TheLwfCheckOpensThePageItsTextNamesAndRefusesOtherText()
	{
		using (var player = new PlayerRun())
		{
			// Plain RES_ID and a parameter text are tried first; only the full page id should open
			// a page.
			var output = player.Run("wait 1\nclick bt_DebugCheckLwf\nwait 1\ninput _sentenceLabel RES_ID\nclick btOk\n"
				+ "input _sentenceLabel RARE_RANK:50\nclick btOk\nwait 1\ninput _sentenceLabel RES_ID_UIPageDebug_Setting\nclick btOk\nwait 2\nshow\nquit\n", DebugScreen);
			// One screen change in all, so neither refused text added another.
			Assert.Single(Regex.Matches(output, "ScreenChange: RES_ID_UISCREENDEBUG"));
			Assert.Contains("pages: UIPageDebug_Setting", output);
		}
	}
}
