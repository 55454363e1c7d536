/*
 * Boots the player as a signed-in user and scripts taps through my page and the screens opened
 * from it. Assertions check the labels the `show` command logs, the API calls made, and the number
 * of page opens. The last test uses a second server user to check AP recovery, an empty present
 * box and a refused report. Most scripts first close the login pages with LoginPagesClosed,
 * because those pages sit over my page after ToMyPage. The options test starts a second run on the
 * same home to see its saved settings read back.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// My page (its login bonus, news and notice), the menu screens it and its footer open (present box, ranking, library,
/// achievements, other and option), for a signed-in user from boot; then the rules they rest on.
/// </summary>
public class MypageTests
{
	/// <summary>boot → title (tap, then the board's animation event) → my page</summary>
	const string ToMyPage = "wait 7\nclick btTitle\nwait 2\nsend _objTransitionBoard moveToNext\nwait 3\n";
	/// <summary>the login bonus (three taps), the news and the notice closed</summary>
	const string LoginPagesClosed = "click\nwait 1\nclick\nwait 1\nclick\nwait 2\nclick btBack\nwait 2\nclick backBtn\nwait 1\n";

	static string PrefsFile(PlayerRun player)
	{
		return Path.Combine(player.Home, ".config", "unity3d", "Talrolio", "SoulsAlchemist", "PlayerPrefs.json");
	}

	/// <summary>A device already signed in, its tutorial done (100002: the server's user with nearly full AP, no presents)</summary>
	static void SignIn(PlayerRun player, string userId = "100001")
	{
		Directory.CreateDirectory(Path.GetDirectoryName(PrefsFile(player)));
		// userId picks which server user the run signs in as; the other keys are the same in every
		// test.
		File.WriteAllText(PrefsFile(player), "{\"USER_ID\": \"" + userId + "\", \"PASSWORD\": \"pass\", \"TUTORIAL_STEP\": \"STEP_990_FINISHED\", \"VERSION_UPDATED_FLG\": 0}");
	}

	[Fact]
	public void MyPageShowsTheUserThenTheLoginBonusTheNewsTheNoticeAndOpensTheReliefListAndTheStatus()
	{
		using (var player = new PlayerRun())
		{
			SignIn(player);
			// The three bare clicks step through the login bonus. btBack then closes the news and
			// backBtn the notice, the same order LoginPagesClosed uses.
			var output = player.Run(ToMyPage + "show\nclick\nwait 1\nclick\nwait 1\nclick\nwait 2\nshow\nclick btBack\nwait 2\nshow\nclick backBtn\nwait 1\n"
				+ "click bt_CharaChangeRight\nwait 2\nclick bt_NowRelief\nwait 2\nshow\nclick btBack\nwait 1\nclick bt_Profile\nwait 2\nshow\nquit\n");
			Assert.Contains("UIPageMypage_Top/_labelUserName: アルケミスト", output);
			Assert.Contains("UIPageMypage_Top/_labelAp: 42/60", output);
			Assert.Contains("UIPageLoginBonus/_comment: ログインボーナス3日目♪", output);
			Assert.Contains("pages: UIPageMypage_Top > UIPageInfo_Top", output);
			Assert.Contains("UIObjOther_InfoCell(Clone)2/_labelTitle: 期間限定ガチャ開催のお知らせ", output);
			Assert.Contains("API: INFO_SETINFO", output);
			Assert.Contains("UIPageLoginNotice/_title: 新ユニット「紅蓮のカグラ」登場！", output);
			Assert.Contains("API: MAINGAME_GET_REQUEST", output);
			Assert.Contains("UIMypageObj_ReliefListCell(Clone)/_nameLabel: ハルカ", output);
			Assert.Contains("UIPagePlayerStatus/_idLabel: 100001", output);
			Assert.Contains("\"CURRENT_CHARA_NUMBER\":1", File.ReadAllText(PrefsFile(player)));	// the right button brings the next of the four
		}
	}

	[Fact]
	public void ThePresentBoxReceivesOneThenAllAndShowsWhatCame()
	{
		using (var player = new PlayerRun())
		{
			SignIn(player);
			// btReceive takes a single present, then btButton_bunch with btYes receives the rest.
			var output = player.Run(ToMyPage + LoginPagesClosed + "click bt_Present\nwait 2\nshow\nclick btReceive\nwait 2\nclick btButton_bunch\nwait 1\nclick btYes\nwait 2\n"
				+ "show\nclick btOk\nwait 2\nclick btBack\nwait 2\nquit\n");
			Assert.Contains("UIPagePresent_Top/_presentNumLabel: プレゼント件数3件", output);
			Assert.Contains("UIObjPresent_ItemCell(Clone)/_labelItemName: 風弓のシルフ", output);
			// There are two receive calls: one for a single present and one for everything left.
			Assert.Equal(2, Regex.Matches(output, "API: PRESENT_RECEIVEPRESENT").Count);
			Assert.Contains("UIPagePresent_Result/_labelInfo: 全てのアイテムを受け取りました。 (3/3)", output);
			Assert.Equal(3, Regex.Matches(output, "API: PRESENT_GETLIST").Count);	// the first, after one, after all
			// My page opens at start and again after btBack from the present box.
			Assert.Equal(2, Regex.Matches(output, "PageOpen: RES_ID_UIPageMypage_Top").Count);
		}
	}

	[Fact]
	public void TheRankingShowsTheRankersAndTheRewards()
	{
		using (var player = new PlayerRun())
		{
			SignIn(player);
			var output = player.Run(ToMyPage + LoginPagesClosed + "click bt_Ranking\nwait 2\nshow\nclick bt_Reward\nwait 1\nshow\nquit\n");
			Assert.Contains("API: RANKING_INFO", output);
			Assert.Contains("_gridRoot_RankerInfo/001ルミナ使い/_labelSoulPt: 4820", output);
			Assert.Contains("_gridRoot_RankerInfo/004アルケミスト/_labelRank: 4位", output);
			Assert.Contains("_prefReward_Cell(Clone)/_labelRank: 2 ～ 10位かつ ", output);
			Assert.Contains("_prefRewardInfoUnit(Clone)/_labelItemName: 紅蓮のカグラ", output);
		}
	}

	[Fact]
	public void FromTheFooterTheLibraryListsAnAttributesUnitsOpensOneAndBackReturnsToMyPage()
	{
		using (var player = new PlayerRun())
		{
			SignIn(player);
			var output = player.Run(ToMyPage + "click bt_Other\nwait 2\nclick btLibrary\nwait 2\nshow\nclick UIObj_CharacterThumbnail\nwait 2\nshow\nclick btBack\nwait 1\n"
				+ "click btWater\nwait 1\nshow\nclick btBack\nwait 2\nclick bt_MyRoom\nwait 2\nshow\nquit\n");
			Assert.Contains("API: LIBRARY_GETLIST", output);
			Assert.Contains("UIPageLibrary_Chara/_sortMenu/_numLabelText: 1/2", output);
			Assert.Contains("pages: UIPageLibrary_Chara > UIPageLibrary_Detail", output);
			Assert.Contains("UIPageLibrary_Detail/_phantomInfoFrame/_labelPhantomName: 紅蓮のカグラ", output);
			Assert.Contains("_skillInfoCellList0/_labelName: 紅蓮舞", output);
			Assert.Contains("UIPageLibrary_Chara/_sortMenu/_numLabelText: 2/2", output);
			Assert.Equal(2, Regex.Matches(output, "ScreenChange: RES_ID_UIScreenOther", RegexOptions.IgnoreCase).Count);
			// The last logged stack must be my page alone, so bt_MyRoom left the library screens
			// with nothing stacked on top.
			Assert.Equal("pages: UIPageMypage_Top", Regex.Matches(output, "pages: [^\r\n]*").Cast<Match>().Last().Value);
		}
	}

	[Fact]
	public void AClearedAchievementIsReportedAndItsRewardShown()
	{
		using (var player = new PlayerRun())
		{
			SignIn(player);
			var output = player.Run(ToMyPage + LoginPagesClosed + "click bt_Achivement\nwait 2\nclick UIAchivementObj_Cell(Clone)\nwait 2\nshow\nclick bt_ok\nwait 1\n"
				+ "click btn_normal\nwait 2\nshow\nquit\n");
			Assert.Contains("API: MISSION_REPORTCLEAR", output);
			// The label is compared with its inline color markup, as it is logged.
			Assert.Contains("UIPageAchive_resultDialog/itemLabel: ソウルジェム[00FA9A]×1[-]GET!!", output);
			Assert.Contains("UIPageAchivement/_dailyClearObject: 1", output);
			Assert.Contains("UIAchivementObj_Cell(Clone)/_achieveNameLabel: レイドバトルで勝利", output);
			Assert.Contains("UIAchivementObj_Cell(Clone)/_percentLabel: 40％", output);
		}
	}

	[Fact]
	public void TheOptionsVolumesAndPushSettingAreKeptAcrossARestartItShowsTheCurrencyAndTheManualPages()
	{
		using (var player = new PlayerRun())
		{
			SignIn(player);
			// `input` sets the slider values directly. The toggle switches all notifications off
			// before btEnter saves.
			var output = player.Run(ToMyPage + "click bt_Other\nwait 2\nclick btOption\nwait 2\ninput _scrollBerBGM 0.3\ninput _scrollBerSE 0.2\n"
				+ "click allNotificationsSettingToggle\nclick btEnter\nwait 2\nshow\nclick btOk\nwait 1\nclick btBack\nwait 2\n"
				+ "click bt_Chara\nwait 1\nclick btn_CharaFormation\nwait 3\nclick btTips\nwait 2\nclick btRightArrow\nwait 1\nshow\nclick btRightArrow\nwait 1\nshow\nquit\n");
			Assert.Contains("FelloPush: notifications off", output);
			Assert.Contains("API: OPTION_GETCURRENCYINFO", output);
			// The dialog text is logged with literal \n sequences, hence the doubled backslashes.
			Assert.Contains("UIPageOption_CurrencyItemDialog/_lbItemDetail: 購入分 100個\\n無料配布分 20個", output);
			Assert.Contains("UIPageOther_Manual/_lblTitle: 属性について", output);
			Assert.Contains("UIPageOther_Manual/_lblTitle: ソウルチェンジについて", output);

			// A second run on the same home reads the saved prefs. The title tap's sound must play
			// at the SE volume of 0.2 set in the first run.
			var next = player.Run("wait 7\nclick btTitle\nwait 2\nquit\n");
			Assert.Contains("Audio: play RES_ID_SE_0003 volume 0.2", next);
			var prefs = File.ReadAllText(PrefsFile(player));
			// The dot is escaped so the pattern matches the saved number 0.3 exactly.
			Assert.Matches("\"USER_BGM\":0\\.3", prefs);
			Assert.Contains("\"IS_PLAY_ALL_NOTIFICATION\":\"false\"", prefs);
		}
	}

	[Fact]
	public void ApRecoversOnePerIntervalUpToTheMaxAnEmptyBoxSaysSoAndARefusedReportShowsAnError()
	{
		using (var player = new PlayerRun())
		{
			SignIn(player, "100002");	// AP 58/60, one more every 3 seconds
			// ToMyPage's only `wait 3` becomes `wait 1` so that the first show catches AP 58
			// before any recovery. Seven more seconds at one AP per 3 seconds add 2, reaching the
			// cap of 60.
			var output = player.Run(ToMyPage.Replace("wait 3\n", "wait 1\n") + "show\nwait 7\nshow\n" + LoginPagesClosed
				+ "click bt_Present\nwait 2\nshow\nclick btBack\nwait 2\nclick bt_Achivement\nwait 2\nclick UIAchivementObj_Cell(Clone)\nwait 2\nshow\nquit\n");
			Assert.Contains("UIPageMypage_Top/_labelAp: 58/60", output);
			Assert.Contains("UIPageMypage_Top/_labelAp: 60/60", output);
			Assert.DoesNotContain("61/60", output);
			// From the first 60/60 onward no remaining-time label appears, because the AP is full.
			Assert.DoesNotContain("_labelApTime: 残り時間", output.Substring(output.IndexOf("_labelAp: 60/60")));
			Assert.Contains("API: MVP_GETMYLIST", output);
			Assert.Contains("UIPagePresent_Top/_presentNumLabel: プレゼント件数0件", output);
			// This user's report is refused, so an error dialog opens and the result dialog never
			// does.
			Assert.Contains("UIPageCommon_OkDialog/_messageLabel: 受け取れませんでした", output);
			Assert.DoesNotContain("PageOpen: RES_ID_UIPageAchive_resultDialog", output);
		}
	}
}
