using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using WeldaNex;
using Xunit;

// A screen whose first page stays below the talk page, for the in-process talk tests (RES_ID_TalkTestScreen).
public class TalkTestScreen : SAUIScreenBase
{
	protected override void UIInit() { _defaultPageResourceID = "RES_ID_TalkTestPage"; SetInitComplete(); }
}
/// <summary>
/// The page below the talk. Tests know the talk has closed when this page is front and touchable
/// again.
/// </summary>
public class TalkTestPage : SAUIPageBase
{
	protected override void UIInit() { SetInitComplete(); }
}

/// <summary>
/// The tutorial of a new user (its steps kept in AccountManager.TutorialStep: prologue, talks, battles fought on the
/// talk's commands, gacha, formation, tutorial map, ticket gacha and at the end my page) and the talk scenes
/// (UIPageCommon_Talk), through Player; then the step order and the talk's rules in-process.
/// </summary>
public class TutorialTests
{
	/// <summary>boot → title (tap, then the board's animation event): a registered device goes on at its kept step</summary>
	const string ToTutorial = "wait 9\nclick btTitle\nwait 2\nsend _objTransitionBoard moveToNext\nwait 3\n";

	static string PrefsFile(PlayerRun player)
	{
		return Path.Combine(player.Home, ".config", "unity3d", "Talrolio", "SoulsAlchemist", "PlayerPrefs.json");
	}

	/// <summary>A device registered as Taro, its tutorial at step</summary>
	static void Register(PlayerRun player, string step)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(PrefsFile(player)));
		// The run starts as an already registered user, so the title goes straight on to the
		// tutorial at the given step.
		File.WriteAllText(PrefsFile(player), "{\"USER_ID\": \"100001\", \"PASSWORD\": \"pass\", \"USER_NAME\": \"Taro\", \"TUTORIAL_STEP\": \"" + step + "\", \"VERSION_UPDATED_FLG\": 0}");
	}

	static string KeptStep(PlayerRun player)
	{
		// An empty string when the key is missing, since a failed Match has an empty group value.
		return Regex.Match(File.ReadAllText(PrefsFile(player)), "\"TUTORIAL_STEP\":\"([^\"]*)\"").Groups[1].Value;
	}

	/// <summary>an order in a battle: the command input's show animation ends, attack, its hide animation ends</summary>
	const string Order = "send UIObjectMainGame_CommandInput(Clone)#-1 ShowAnimationEnd\nclick btAttack\nsend UIObjectMainGame_CommandInput(Clone)#1 HideAnimationEnd\n";
	/// <summary>the enemy's motions end (the animation event), every half second for three seconds</summary>
	static readonly string EnemyMotions = string.Concat(Enumerable.Repeat("send _animator#1 TriggerNone\nwait 0.5\n", 6).ToArray());

	/// <summary>taps (click NAME) with a pause after each (a talk's line is typed out within 2 seconds)</summary>
	static string Taps(string name, int count, float pause = 2)
	{
		// The invariant culture keeps the pause written as 0.5 rather than 0,5 on machines with a
		// comma decimal separator.
		return string.Concat(Enumerable.Repeat("click " + name + "\nwait " + pause.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\n", count).ToArray());
	}

	[Fact]
	public void ThePrologueAndTheTalksRunInOrderAndARestartGoesOnAtTheKeptStepThroughTheFirstBattle()
	{
		using (var player = new PlayerRun())
		{
			Register(player, "STEP_10_TALK1");
			// the prologue: each page's first tap ends its typing, the next turns the page; then the first talk and the start of the second
			var output = player.Run(ToTutorial + Taps("btNext", 5, 0.5f) + "show\n" + Taps("btNext", 3, 0.5f) + "wait 2\n" + Taps("bt_TapArea", 2) + "show\nquit\n");
			Assert.Contains("PageOpen: RES_ID_UIPAGETUTORIAL_PROLOGUE", output);
			Assert.Contains("UIPageTutorial_Prologue/_talkTypeWriter/_labelSerif: アルティア王国のソウルズアルケミスト\\n“Taro”\\n\\nアルティア王国守備隊の少年“カイド”", output);
			Assert.Contains("_talkTypeWriter/_labelSerif: 大変だ！ガルド帝国の兵がもう村まで来てる！", output);
			Assert.Equal(3, Regex.Matches(output, "API: TRACKING_ACT").Count);	// each step reports its start
			// The run ended inside the second talk, so this is the step a restart resumes from.
			Assert.Equal("STEP_21_TALK", KeptStep(player));

			// after the restart: the second talk, then the first battle (the enemy's motions end on animation events): its
			// popup, the order its talk asks for, the fight to the enemy's defeat, its last line, and the talk after it
			var next = player.Run(ToTutorial + "show\n" + Taps("bt_TapArea", 2) + "wait 3\nsend _animator#1 TriggerNone\nwait 3\n" + Taps("bt_TapArea", 1)
				+ "show\nclick btOk\nwait 2\nshow\n" + Order + EnemyMotions + EnemyMotions + "show\nclick bt_TapArea\nwait 4\nshow\nquit\n");
			Assert.Contains("pages: UIPageTutorial_Top > UIPageCommon_Talk", next);
			Assert.Contains("_labelSerif: 大変だ！ガルド帝国の兵がもう村まで来てる！", next);
			Assert.DoesNotContain("PROLOGUE", next);
			Assert.Contains("PageOpen: RES_ID_UIPAGEMAINGAME_STARTTUTORIALBATTLE", next);
			Assert.Contains("UIPageMainGame_PopUpTutorial/_labelCaption: ファントムに命令して敵を倒そう", next);
			Assert.Contains("UIObjectMainGame_CommandInput(Clone)/_labelPhantomName: 炎の剣士", next);
			Assert.Matches(@"RES_ID_UIOBJECTMAINGAME_DAMAGEDISP\(Clone\)/_labelNumber: [1-9]", next);	// a critical hit or not
			Assert.Contains("UIPageMainGame_Tutorial/_talkTypeWriter/_labelSerif: やったね！", next);
			Assert.Contains("_labelSerif: なんとか追い払えたね。", next);
			Assert.Equal("STEP_31_TALK", KeptStep(player));
		}
	}

	[Fact]
	public void TheFirstGachaTheFormationAndTheMapLeadToTheirBattleAndTheTicketGachaEndsTheTutorialAtMyPage()
	{
		using (var player = new PlayerRun())
		{
			Register(player, "STEP_50_GACHA");
			// the gacha screen's single pull (the movie's taps), its talk; the formation's two talks (the second one puts
			// the new phantom in at its line 30); a talk; the first tutorial map (the point's appear animation events)
			var output = player.Run(ToTutorial + "click btExecute#2\nwait 1\nclick btYes\nwait 5\nclick\nwait 3\nshow\n" + Taps("bt_TapArea", 2) + "wait 4\n"
				+ Taps("bt_TapArea", 2) + "wait 3\nshow\n" + Taps("bt_TapArea", 4) + "wait 3\n" + Taps("bt_TapArea", 2) + "wait 3\n"
				+ "send UIPageMap_Normal_Appear(Clone) finishAnimation\nwait 1\nsend _animatorWork finishAnimation\nwait 2\nshow\n"
				+ "click bt_TapArea\nwait 2\nclick btMapPointObject\nwait 2\nshow\nclick btFrameBack\nclick btFrameBack#1\nwait 3\nclick bt_TapArea\nwait 4\nquit\n");
			Assert.Contains("ScreenChange: RES_ID_UIScreenGacha", output);
			Assert.Contains("pages: UIPageGacha_ResultSingle > UIPageCommon_Talk", output);
			Assert.Contains("ScreenChange: RES_ID_UIScreenCharaFormation", output);
			Assert.Contains("pages: UIPageCharaFormation_Change > UIPageCommon_Talk", output);
			Assert.Contains("UIObj_TutorialAreaCell(Clone)/_labelAreaName: 戦闘の基本", output);
			Assert.Contains("click: btFrameBack is disabled", output);	// only the current mission can be chosen
			Assert.Contains("ScreenChange: RES_ID_UISCREENMAINGAME", output);
			// The run ends once the map's battle starts, so the kept step is that battle.
			Assert.Equal("STEP_101_BATTLE", KeptStep(player));

			// the ticket gacha after the last battle: its talk, the pull, the result, the last talk and my page
			Register(player, "STEP_160_GACHA");
			var last = player.Run(ToTutorial + "show\n" + Taps("bt_TapArea", 2) + "click btExecuteGacha\nwait 5\nclick\nwait 3\nshow\nclick btNext\nwait 3\n"
				+ Taps("bt_TapArea", 1) + "show\n" + Taps("bt_TapArea", 1) + "wait 3\nquit\n");
			Assert.Contains("UIPageTutorial_GachaTop/_lableTitle: ツバサチケットガチャ", last);
			Assert.Contains("pages: UIPageTutorial_GachaResult", last);
			Assert.Contains("_labelSerif: さあ、王国を守る旅の始まりだ！", last);
			Assert.Contains("ScreenChange: RES_ID_UIScreenMyPage", last);
			Assert.Equal("STEP_990_FINISHED", KeptStep(player));
		}
	}

	[Fact]
	public void ATalkSceneShowsItsLinesOnTapsBranchesOnTheChosenAnswerAndHandsBackToItsPage()
	{
		using (var player = new PlayerRun())
		{
			// the debug menu's talk test (the debug screen opened as the editor plays a scene)
			var output = player.Run("wait 2\nclick bt_DebugTalk\nwait 1\nclick bt_Test01\nwait 2\nshow\nclick bt_TapArea\nwait 2\nshow\nclick btChoice2\nwait 2\nshow\n"
				+ "click bt_TapArea\nwait 2\nshow\nquit\n", "--screen RES_ID_UIScreenDebug");
			Assert.Contains("pages: UIPageDebug_Top > UIPageDebug_Talk > UIPageCommon_Talk", output);
			Assert.Contains("UIPageCommon_Talk/_talkTypeWriter/_labelSerif: 会話のテストです。", output);
			Assert.Contains("UIPageCommon_Talk/_talkChoiceList/lblChoice2: いいえ", output);
			Assert.Contains("_labelSerif: 「いいえ」が選ばれました。", output);
			Assert.DoesNotContain("「はい」が選ばれました。", output);
			// The last show must be the debug talk page itself, so the talk has closed and handed
			// back.
			Assert.EndsWith("pages: UIPageDebug_Top > UIPageDebug_Talk", output.Replace("\r", "").TrimEnd());
		}
	}

	[Fact]
	public void TheStepsFollowOneOrderFromThePrologueToTheEndAndAnOldStepStartsOverAtThePrologue()
	{
		// Each step advance writes AccountManager.TutorialStep, so the value is restored in
		// finally for later tests.
		var kept = AccountManager.TutorialStep;
		try
		{
			var steps = new List<string>();
			// The count limit ends the loop if the order never reaches FINAL_STEP; the full order
			// has 26 steps.
			for (var step = UIPageTutorial_Top.START_STEP; step != UIPageTutorial_Top.FINAL_STEP && steps.Count < 40;)
			{
				step = UIPageTutorial_Top.ProgressTutorialStep(step);
				Assert.Equal(step.ToString(), AccountManager.TutorialStep);
				Assert.Equal(step, UIPageTutorial_Top.GetCurrentTutorialStep());
				// Steps are recorded by enum number. START_STEP is advanced before the first add,
				// so it is not in the list.
				steps.Add(((int)step).ToString());
			}
			Assert.Equal("100 110 210 300 310 400 410 500 600 700 1000 1010 1100 1110 1200 1210 1220 1240 1300 1310 1320 1500 1510 1600 1610 9900", string.Join(" ", steps.ToArray()));
			// FINAL_STEP advances to itself.
			Assert.Equal(UIPageTutorial_Top.FINAL_STEP, UIPageTutorial_Top.ProgressTutorialStep(UIPageTutorial_Top.FINAL_STEP));
			foreach (var old in new[] { UIPageTutorial_Top.TUTORIAL_STATE.STEP_10_TALK3, UIPageTutorial_Top.TUTORIAL_STATE.STEP_20_BATTLE, UIPageTutorial_Top.TUTORIAL_STATE.STEP_71_TALK, UIPageTutorial_Top.TUTORIAL_STATE.STEP_72_TALK })
			{
				// Steps that are no longer in the order start over at STEP_10_TALK1.
				Assert.Equal(UIPageTutorial_Top.TUTORIAL_STATE.STEP_10_TALK1, UIPageTutorial_Top.ProgressTutorialStep(old));
			}
		}
		finally { AccountManager.TutorialStep = kept; }
	}

	[Fact]
	public void ATapEndsATypingLineTheNextGoesOnAChoiceNotOfferedIsIgnoredAndNextEndClosesTheTalk()
	{
		Scene.Clear();
		new GameObject("UI Root").AddComponent<SAUISystemManager>();
		SAUISystemManager.setScreenChange("RES_ID_TalkTestScreen");
		Func<SAUIPageBase> front = () => SAUISystemManager.Instance.CurrentScreen == null ? null : SAUISystemManager.Instance.CurrentScreen.OwnerScreenManager.FrontPage;
		Assert.True(Scene.RunUntil(() => front() is TalkTestPage && front().IsTouchEnable));

		var steps = new List<string>();
		// Set before PageOpen so that they are in place when the talk page opens.
		SAStackManager.set(UIPageCommon_Talk.STACK_KEY_TALK_JSON_RESID, "talk_test001_json");
		SAStackManager.set(UIPageCommon_Talk.STACK_KEY_IS_HIDE_SKIP_BUTTON, true);
		SAStackManager.set(UIPageCommon_Talk.STACK_KEY_ON_CHANGE_SCENE_NO, new UIPageCommon_Talk.OnChangeTalkStep(steps.Add));
		front().OwnerScreenManager.PageOpen("RES_ID_UIPageCommon_Talk");
		// The first report shows that the talk has opened and is front.
		Assert.True(Scene.RunUntil(() => steps.Count == 1));
		var talk = front();
		var serif = talk.transform.Find("_talkTypeWriter/_labelSerif").GetComponent<UILabel>();
		Scene.Frames(2);
		Assert.NotEqual("会話のテストです。", serif.text);	// still typing

		Click(talk, "bt_TapArea");
		Assert.True(Scene.RunUntil(() => serif.text == "会話のテストです。"));
		// Extra frames let any late report show up in the list before it is checked.
		Scene.Frames(3);
		Assert.Equal(new[] { "10" }, steps);
		Click(talk, "bt_Skip");	// hidden: no skip
		Click(talk, "bt_TapArea");
		Assert.True(Scene.RunUntil(() => steps.Count == 2));
		Click(talk, "btChoice3");	// two answers only
		// Frames run so that an ignored choice would have time to report; the list must stay at
		// two.
		Scene.Frames(5);
		Assert.Equal(new[] { "10", "20" }, steps);
		Click(talk, "btChoice1");
		Assert.True(Scene.RunUntil(() => steps.Count == 3));
		Assert.True(Scene.RunUntil(() => serif.text == "「はい」が選ばれました。"));
		Click(talk, "bt_TapArea");
		// The talk has ended once the test page is front and touchable again.
		Assert.True(Scene.RunUntil(() => front() is TalkTestPage && front().IsTouchEnable));
		Assert.Equal(new[] { "10", "20", "30" }, steps);
		Scene.Clear();
	}

	/// <summary>ボタン name を押す (ページに無ければ足して、ページにつながせる)</summary>
	static void Click(Component page, string name)
	{
		// Inactive buttons count too (true), so a hidden one like bt_Skip is clicked as it is
		// instead of a new button being added and wired to the page.
		var button = page.GetComponentsInChildren<UIButton>(true).FirstOrDefault(b => b.name == name);
		if (button == null)
		{
			button = (UIButton)Resources.AddPlaceholder(page.gameObject, name, typeof(UIButton));
			page.SendMessage("_setUIButtonClickHandler");
		}
		button.SendMessage("OnClick");
	}
}
