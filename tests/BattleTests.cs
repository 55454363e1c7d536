using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using WeldaNex;
using Xunit;

/// <summary>
/// The battle: a quest started from the map, its waves, orders, skills, pause, raid, win and loss, through Player (the
/// console stands for the animation events: an enemy's motion ends on `send _animator#N TriggerNone`, the N-th enemy of
/// the wave; the command input takes orders after its show animation and goes after its hide animation); then the rules
/// of a battle built in-process (MGManager in a tutorial step: no network).
/// </summary>
public class BattleTests
{
	/// <summary>boot → title → my page → the map → area 1 → quest 1-1 → its encounter → the team → the quest starts</summary>
	const string StartQuest = ToMap + "click UIObj_MapPoint(Clone)#1\nwait 2\nclick btArea_101\nwait 2\nclick btStartBattle\nwait 2\nclick btStartBattle\nwait 8\n";
	/// <summary>
	/// `wait 9` gives the boot time to reach the title, as in BootTests. Sending moveToNext stands
	/// for the transition board's animation event.
	/// </summary>
	const string ToMap = "wait 9\nclick btTitle\nwait 2\nsend _objTransitionBoard moveToNext\nwait 3\nclick bt_Quest\nwait 3\n";

	/// <summary>an order: the newest command input's show animation ends, the buttons, then the ordered (oldest) input's hide animation ends</summary>
	static string Order(string buttons)
	{
		// #-1 is the newest command input and #1 the oldest, which is the one that takes the
		// order. A new order is only asked once the ordered input's hide animation has ended.
		return "send UIObjectMainGame_CommandInput(Clone)#-1 ShowAnimationEnd\n" + buttons + "send UIObjectMainGame_CommandInput(Clone)#1 HideAnimationEnd\n";
	}

	/// <summary>the enemies' motions end (the animation event), every half second</summary>
	static string EnemyMotions(int times, params string[] enemies)
	{
		// Each round sends TriggerNone to every named enemy, then waits half a second. For
		// example, EnemyMotions(2, "a", "b") gives "send a TriggerNone", "send b TriggerNone",
		// "wait 0.5", twice.
		return string.Concat(Enumerable.Repeat(string.Concat(enemies.Select(e => "send " + e + " TriggerNone\n").ToArray()) + "wait 0.5\n", times).ToArray());
	}

	/// <summary>A device already signed in (the server's data: 100060's quest is two weak waves, 100061's a deadly enemy, 100005 is in a raid)</summary>
	static void SignIn(PlayerRun player, string userId)
	{
		// This is written before Run, so the started game reads the user as already signed in,
		// with the tutorial step finished.
		var prefs = Path.Combine(player.Home, ".config", "unity3d", "Talrolio", "SoulsAlchemist", "PlayerPrefs.json");
		Directory.CreateDirectory(Path.GetDirectoryName(prefs));
		File.WriteAllText(prefs, "{\"USER_ID\": \"" + userId + "\", \"USER_NAME\": \"Taro\", \"PASSWORD\": \"pass\", \"TUTORIAL_STEP\": \"STEP_990_FINISHED\", \"VERSION_UPDATED_FLG\": 0}");
	}

	[Fact]
	public void AQuestFromTheMapFightsItsWavesAndTheLastWaveWonReportsTheQuestAndOpensTheResult()
	{
		using (var player = new PlayerRun())
		{
			SignIn(player, "100060");
			// The first order is a plain attack, and auto battle orders the rest. 24 rounds of the
			// enemy's motion events, half a second apart, carry both waves to the end.
			var output = player.Run(StartQuest + "send _animator#1 TriggerNone\nwait 3\nshow\n" + Order("click btAttack\n") + "click btAutoBattle\n"
				+ EnemyMotions(24, "_animator#1") + "wait 3\nquit\n");
			Assert.Contains("API: MAINGAME_START_QUEST", output);
			Assert.Contains("PageOpen: RES_ID_UIPAGECOMMON_BATTLESTARTLWFMOVIE", output);
			Assert.Contains("pages: UIPageMainGame_StartWaveBattle > UIPageMainGame_Main\n", output.Replace("\r", ""));
			Assert.Contains("_objectRoot/RES_ID_MGUNITOBJECT(Clone): セレナ", output);	// the deck
			Assert.Contains("_objectRoot/RES_ID_MGUNITSPRITEOBJECT(Clone): サンドゴブリン", output);	// the quest's enemy
			Assert.Contains("UIObjectMainGame_CommandInput(Clone)/_labelPhantomName: 疾風の魂装衣", output);	// the fastest orders first
			Assert.Contains("_labelRushCount: 1/2", output);
			// One win page per wave: user 100060's quest has two waves.
			Assert.Equal(2, Regex.Matches(output, "PageOpen: RES_ID_UIPAGEMAINGAME_WINBATTLE").Count);
			Assert.Contains("PageOpen: RES_ID_UIPAGECOMMON_BOSSBATTLELWFMOVIE", output);	// the last wave
			Assert.Contains("API: MAINGAME_UPDATE_QUEST", output);
			Assert.Contains("ScreenChange: RES_ID_UISCREENRESULT", output);
			Assert.DoesNotContain("LOSEBATTLE", output);
		}
	}

	[Fact]
	public void WhenAllUnitsAreDownTheLosePageLeadsToTheResultOfTheLostQuest()
	{
		using (var player = new PlayerRun())
		{
			SignIn(player, "100061");
			// No order is ever given. 12 rounds of the deadly enemy's motions bring every unit
			// down.
			var output = player.Run(StartQuest + EnemyMotions(12, "_animator#1") + "show\nquit\n");
			Assert.Contains("PageOpen: RES_ID_UIPAGEMAINGAME_LOSEBATTLE", output);
			Assert.Contains("PageOpen: RES_ID_UIPAGECOMMON_LOSELWFMOVIE", output);
			Assert.Contains("ScreenChange: RES_ID_UISCREENRESULT", output);
			Assert.Contains("pages: UIPageResult_First > UIPageResult_Lose", output);
			Assert.DoesNotContain("WINBATTLE", output);
		}
	}

	[Fact]
	public void ThePauseMenuResumesAShapeChangeSwapsTheUnitAutoBattleOrdersUntilCancelledAndGivingUpReturnsToTheMap()
	{
		using (var player = new PlayerRun())
		{
			SignIn(player, "100001");
			var output = player.Run(StartQuest + "send _animator#1 TriggerNone\nsend _animator#2 TriggerNone\nclick btMenu\nwait 1\nshow\nclick btResumeBattle\nwait 3\n"
				+ Order("click btShapeChange\nclick btChangeBtn01\n") + "wait 2\nsend _anHelper TriggerNone\nwait 1\nsend _anHelper TriggerErace\nwait 3\nshow\n"
				+ "click btAutoBattle\n" + Order("") + EnemyMotions(8, "_animator#1", "_animator#2") + "click btAutoBattleCancel\n"
				+ EnemyMotions(12, "_animator#1", "_animator#2") + "show\nclick btMenu\nwait 1\nclick btEndBattle\nwait 1\nshow\nclick btYes\nwait 3\nquit\n");
			// Skip(1) drops the output before the first show, so shows[i] holds the i-th show:
			// pause menu, after the shape change, under auto battle, give-up confirmation.
			var shows = output.Split(new[] { "screen: " }, StringSplitOptions.None).Skip(1).ToArray();	// what each show printed
			Assert.Contains("pages: UIPageMainGame_StartWaveBattle > UIPageMainGame_Main > UIPageMainGame_PauseMenu", shows[0]);
			Assert.Contains("UIPageMainGame_PauseMenu/_labelQuitButton: ギブアップ", shows[0]);
			Assert.Contains("_labelNumber: 翠風の祈り", shows[1]);	// the shape change's skill
			Assert.Contains("UIObjectMainGame_GaugePlayer(Clone)/_labelInfo: 1300/1300", shows[1]);	// 翠風の魂装衣's HP
			Assert.Contains("_labelNumber: 通常攻撃", shows[2]);	// ordered by the auto battle
			Assert.Contains("UIObjectMainGame_CommandInput(Clone)/_labelPhantomName:", shows[2]);	// asks again once cancelled
			Assert.Contains("_titleLabel: ギブアップの確認", shows[3]);
			Assert.Contains("ScreenChange: RES_ID_UISCREENMAP", output);
			// Giving up is counted in the prefs file, which is read after the player has quit.
			var prefs = File.ReadAllText(Path.Combine(player.Home, ".config/unity3d/Talrolio/SoulsAlchemist/PlayerPrefs.json"));
			Assert.Contains("\"QUEST_RESIGN_CNT\":1", prefs);
		}
	}

	[Fact]
	public void ARaidStartsWithItsBossAsksForHelpShowsTheFriendsDamageAndBurstsItsSoulOnTheSharedGauge()
	{
		using (var player = new PlayerRun())
		{
			SignIn(player, "100005");
			var output = player.Run(ToMap + "click btNowConnectBattle\nwait 2\nclick btBattle\nwait 6\nsend _anmHelper TriggerNone\nwait 3\nshow\nclick btOk\nwait 2\n"
				+ "click btAutoBattle\n" + EnemyMotions(16, "RES_ID_MGUNITBOSSSPRITEOBJECT(Clone)/_animator") + "show\nquit\n");
			Assert.Contains("PageOpen: RES_ID_UIPAGEMAINGAME_STARTRAIDANIME", output);
			Assert.Contains("pages: UIPageMainGame_StartRaidBattle > UIPageMainGame_CallRescueMenu", output);	// the quest's owner calls for help
			Assert.Contains("UIObjectMainGame_GaugeRaidBoss(Clone)/_labelHP: 50000", output);
			Assert.Contains("API: MAINGAME_SEND_REQUEST", output);
			Assert.Contains("PageOpen: RES_ID_UIPAGEMAINGAME_OTHERDAMAGE", output);
			Assert.Contains("RES_ID_UIOBJECTMAINGAME_DAMAGEDISPSP(Clone)/_labelNumber: 2000", output);	// the others' damage since the start
			Assert.Contains("PageOpen: RES_ID_UIPAGECOMMON_SOULBURST_START_MOVIE", output);	// ソラ's gauge fills the shared one
			Assert.Contains("MG: ソラさんのユニットがタイムラインに出現！", output);
			Assert.Contains("_labelNumber: ライトニングスピア", output);	// the helper's leader skill
		}
	}

	//=========================
	// The rules, in-process: a battle as UIPageMainGame_StartWaveBattle builds it, orders carried out by MGAction
	//=========================

	static API_maingame_startQuest.skillEffectInfo Effect(MGDef.SKILL_EFFECT_DIV div, MGDef.TARGET_DIV target, int atkPct = 100, int hits = 1, int turn = 0)
	{
		// OPT_1 carries the hit count, which the special sets to 4. A positive turn ends the
		// effect on ACTION; zero leaves the finish timing at 0.
		return new API_maingame_startQuest.skillEffectInfo { SKILL_EFFECT_DIV = (int)div, TARGET_DIV = (int)target, ATK_PCT = atkPct, OPT_1 = hits, EFFECT_TURN = turn,
			FINISH_TIMING_DIV = turn > 0 ? (int)MGDef.SKILL_FINISH_TIMING_DIV.ACTION : 0, ATOUCH_EFFECT_CODE = "" };
	}

	static API_maingame_startQuest.skillInfo Skill(MGDef.SKILL_MASTER_DIV div, params API_maingame_startQuest.skillEffectInfo[] effects)
	{
		return new API_maingame_startQuest.skillInfo { SKILL_DIV = (int)div, SKILL_NAME = div.ToString(), WAKE_EFFECT_CODE = "", skillEffectList = effects.ToList() };
	}

	/// <summary>
	/// The normal attack: one ATTACK_1 effect at 100 % on the attack target.
	/// </summary>
	static readonly API_maingame_startQuest.skillInfo Attack = Skill(MGDef.SKILL_MASTER_DIV.NONE, Effect(MGDef.SKILL_EFFECT_DIV.ATTACK_1, MGDef.TARGET_DIV.ATACK_BIT));

	/// <summary>the fire unit: ATK 200, DEF 50, no critical hit (even on a weak target's 20 %); its special strikes the target 4 times</summary>
	static API_maingame_startQuest.formationInfo Unit(params API_maingame_startQuest.skillInfo[] skills)
	{
		// CRIT_PCT -20 offsets the 20 % a weak target adds, so every damage below is exact and
		// never critical.
		var unit = new API_maingame_startQuest.phantomInfo { CHARA_ID = 1, ITEM_NAME = "炎", FILE_PATH = "5010001", RARE_RANK = "30", HP = 1000, ATK = 200, DEF = 50, SPD = 100,
			CRIT_PCT = -20, CRIT_DAMAGE_RATE = 50, ATTRIBUTE_CODE = (int)AppDef.Element.FIRE, WEAPON = 1,
			skillList = new[] { Attack, Skill(MGDef.SKILL_MASTER_DIV.SPECIAL, Effect(MGDef.SKILL_EFFECT_DIV.ATTACK_1, MGDef.TARGET_DIV.ATACK_BIT, 100, 4)) }.Concat(skills).ToList() };
		return new API_maingame_startQuest.formationInfo { ITEM_CODE = 1, ITEM_NAME = "炎", phantomList = { unit } };
	}

	/// <summary>an enemy of ATK 100, DEF 40, SPD 10 whose attack strikes one unit</summary>
	static API_maingame_startQuest.monsterInfo Enemy(int code, AppDef.Element element, int hp, params API_maingame_startQuest.skillInfo[] skills)
	{
		return new API_maingame_startQuest.monsterInfo { BOSS_CHARA_CODE = code, BOSS_CHARA_NAME = element.ToString(), FILE_PATH = "0201", SIZE = 8, HP = hp, ATK = 100, DEF = 40, SPD = 10,
			ATTRIBUTE_CODE = (int)element, skillList = new[] { Skill(MGDef.SKILL_MASTER_DIV.NONE, Effect(MGDef.SKILL_EFFECT_DIV.ATTACK_1, MGDef.TARGET_DIV.ENEMY_1)) }.Concat(skills).ToList() };
	}

	static API_maingame_startQuest.result Quest(API_maingame_startQuest.formationInfo unit, params API_maingame_startQuest.monsterInfo[] enemies)
	{
		var quest = new API_maingame_startQuest.result { questId = 1, questInfo = new API_maingame_startQuest.questInfo { DISAPPEARANCE_DATE = "2099-12-31 23:59:59", BG_FILE_PATH = "0002" } };
		quest.waveList.Add(new API_maingame_startQuest.waveInfo { WAVE_NO = 1, monsterList = enemies.ToList() });
		quest.formationList.Add(unit);
		return quest;
	}

	/// <summary>the battle's screen and its first wave (a tutorial step: no network; ChatManager for a raid's gauge)</summary>
	static void Battle(API_maingame_startQuest.result quest)
	{
		// Each battle starts from an empty scene; the DB coroutine is run to its end by hand
		// before the managers start.
		Scene.Clear();
		for (var open = SADataManager.OpenDB(false); open.MoveNext();) { }
		new GameObject("Managers").AddComponent<ChatManager>();
		AccountManager.UserId = "100001";
		SAStackManager.set(quest);
		var screen = new GameObject("UIScreenMainGame");
		screen.AddComponent<SAUIOverFrameManager>();
		// A tutorial step, so the battle runs without the network.
		screen.AddComponent<MGManager>().setTutorialState(UIPageTutorial_Top.TUTORIAL_STATE.STEP_30_BATTLE);
		Assert.True(Scene.RunUntil(() => MGManager.InitEnd));
		// The first wave is built the way UIPageMainGame_StartWaveBattle builds it: enemy
		// parameters are decoded before the enemies' work objects are created.
		MGManager.ResetWaveRoot();
		MGManager.Wave.DecodeCurrentWaveEnemyParam();
		MGManager.Wave.CreatePlayerWork();
		MGManager.Wave.CreateEnemyWork();
		Settle();
	}

	/// <summary>frames until every action and motion has ended (the enemies' motions end on their animation event)</summary>
	static void Settle()
	{
		Scene.Frames(2);
		Assert.True(Scene.RunUntil(() => {
			// Without this animation event, an enemy's motion never ends and the battle never
			// reaches standby. DontRequireReceiver keeps it from failing on an object with no
			// receiver.
			foreach (var enemy in MGManager.Battle.Enemies) enemy.Work.transform.Find("_animator").SendMessage("TriggerNone", SendMessageOptions.DontRequireReceiver);
			return MGManager.Battle.IsStandby(MGDef.TEAM.ALL);
		}));
	}

	/// <summary>an order carried out on the target (the order list's action)</summary>
	static void Act(MGChrParam prm, MGDef.ATTACKLOG log, List<MGActionBase.RequestBase> request, MGChrParam target = null)
	{
		// A null target is passed through as it is when none is given.
		MGManager.Battle.setEnemyTarget(target);
		prm.Order.SetRequest(log, request);
		prm.Order.setNowActionMode();
		MGManager.Action.setActiveRequest(-1, request);
		Settle();
	}

	/// <summary>
	/// HP before minus HP after; a heal gives a negative number.
	/// </summary>
	static int Damage(MGChrParam target, Action act)
	{
		int hp = target.NowHp;
		act();
		return hp - target.NowHp;
	}

	[Fact]
	public void DamageIsTheAttackAgainstFiveTimesTheDefenceByTheElementsAndTheComboAndASpecialCancelsAChargingEnemy()
	{
		var counter = Skill(MGDef.SKILL_MASTER_DIV.ABILITY, Effect(MGDef.SKILL_EFFECT_DIV.COUNTER, MGDef.TARGET_DIV.ME, 100, 100));
		Battle(Quest(Unit(), Enemy(1, AppDef.Element.EARTH, 5000), Enemy(2, AppDef.Element.WATER, 5000, counter), Enemy(3, AppDef.Element.WIND, 5000)));
		var unit = MGManager.Battle.Players[0];
		var enemies = MGManager.Battle.Enemies;
		// A request with no action mode set leaves the enemy charging its attack.
		enemies[0].Order.SetRequest(MGDef.ATTACKLOG.NORMAL_ATTACK, MGManager.Action.getAttackRequest(enemies[0]));	// charging

		// 200 x 200 / (200 + 40 x 5): fire strikes earth 2.5 times, water half as hard; a normal attack cancels nothing
		Assert.Equal(250, Damage(enemies[0], () => Act(unit, MGDef.ATTACKLOG.NORMAL_ATTACK, MGManager.Action.getAttackRequest(unit), enemies[0])));
		Assert.Equal(MGDef.ORDER_MODE.ACTION_WAIT, enemies[0].Order.Mode);
		Assert.Equal(1, MGManager.Combo.GetCount);
		Assert.Equal(30, unit.NowSp);
		Assert.Equal(1, enemies[0].NowSp);
		// the water enemy counters (100 x 100 / (100 + 50 x 5), water strikes fire 1.5 times) and its hit ends the combo
		int unitHp = unit.NowHp;
		Assert.Equal(50, Damage(enemies[1], () => Act(unit, MGDef.ATTACKLOG.NORMAL_ATTACK, MGManager.Action.getAttackRequest(unit), enemies[1])));
		// 10000 / 350 = 28.57, times 1.5 = 42.86, counted as 42.
		Assert.Equal(42, unitHp - unit.NowHp);
		Assert.Equal(0, MGManager.Combo.GetCount);
		Assert.Equal(10 + 30 + 30, unit.NowSp);

		// 4 hits: the combo rate is 1, 1, 1.1, 1.2; each hit adds the combo so far to the soul burst gauge; a special knocks a charging enemy back
		enemies[2].Order.SetRequest(MGDef.ATTACKLOG.NORMAL_ATTACK, MGManager.Action.getAttackRequest(enemies[2]));
		int gauge = MGManager.SoulBurst.NowGauge;
		// Wind is neutral, so each hit's base is 100; combo rates 1.1 and 1.2 make 110 and 120.
		Assert.Equal(100 + 100 + 110 + 120, Damage(enemies[2], () => Act(unit, MGDef.ATTACKLOG.SPECIAL_ATTACK, MGManager.Action.getSpecialRequest(unit), enemies[2])));
		Assert.Equal(4, MGManager.Combo.GetCount);
		// The counter's hit reset the combo to 0, so the four hits add 0, 1, 2 and 3: 6 in all.
		Assert.Equal(gauge + 0 + 1 + 2 + 3, MGManager.SoulBurst.NowGauge);
		Assert.Equal(MGDef.ORDER_MODE.DEFAULT, enemies[2].Order.Mode);
		// A cancelled enemy is sent back from the command point by the knock-back, not to zero.
		Assert.Equal(MGTimeline.COMMAND_POINT - MGTimeline.CANCEL_KNOCK_BACK, enemies[2].Order.TimeCount);
		Assert.Equal(1, MGManager.Battle.CancelAttackMax);
	}

	[Fact]
	public void BuffsAndDebuffsChangeTheDamageARevivalTakesOneKnockOutAbilitiesHealAfterActionsAndTheLastSideStandingEndsTheBattle()
	{
		var stance = Skill(MGDef.SKILL_MASTER_DIV.SHAPE_CHANGE, Effect(MGDef.SKILL_EFFECT_DIV.BUF, MGDef.TARGET_DIV.ME, 50, 0, 3), Effect(MGDef.SKILL_EFFECT_DIV.DEBUF, MGDef.TARGET_DIV.ENEMY_1, 0, 0, 3),
			Effect(MGDef.SKILL_EFFECT_DIV.RESURRECTION, MGDef.TARGET_DIV.ME, 0, 0, 3));
		stance.skillEffectList[1].DEF_PCT = 50;
		stance.skillEffectList[2].HP_PCT = 50;
		var recover = Effect(MGDef.SKILL_EFFECT_DIV.LIFE_RECOVER, MGDef.TARGET_DIV.ME, 0);
		recover.HP_PCT = 10;
		Battle(Quest(Unit(stance, Skill(MGDef.SKILL_MASTER_DIV.ABILITY, recover)), Enemy(1, AppDef.Element.WIND, 5000)));
		var unit = MGManager.Battle.Players[0];
		var enemy = MGManager.Battle.Enemies[0];
		// The shape change comes first so its buff and debuff, three turns each, are on for the
		// next attack.
		Act(unit, MGDef.ATTACKLOG.CHANGE, MGManager.Action.getSkillRequest(unit, stance));
		// ATK x 1.5 against DEF x 0.5: 300 x 200 / (200 + 20 x 5)
		Assert.Equal(200, Damage(enemy, () => Act(unit, MGDef.ATTACKLOG.NORMAL_ATTACK, MGManager.Action.getAttackRequest(unit), enemy)));

		// A blow equal to all the HP would knock the unit out, but the revival catches it.
		unit.subHP(unit.NowHp);
		Assert.False(unit.IsDead);
		// The revival gives back 50 % of the 1000 HP.
		Assert.Equal(500, unit.NowHp);
		// The recovery ability heals 100 after the action, 10 % of the 1000 HP: 500 + 100.
		Act(unit, MGDef.ATTACKLOG.NORMAL_ATTACK, MGManager.Action.getAttackRequest(unit), enemy);
		Assert.Equal(600, unit.NowHp);	// 10 % of the HP after the action
		Assert.False(MGManager.IsBattleEnd());
		unit.subHP(unit.NowHp);
		// The revival was spent on the first knock-out, so the second one is final.
		Assert.True(unit.IsDead);
		Assert.True(MGManager.IsBattleEnd());
		Assert.True(Scene.RunUntil(() => MGManager.UI.FrontPage is UIPageMainGame_LoseBattle));

		// An enemy of 100 HP falls to one normal attack: 40000 / 400 = 100 damage.
		Battle(Quest(Unit(), Enemy(1, AppDef.Element.WIND, 100)));
		Act(MGManager.Battle.Players[0], MGDef.ATTACKLOG.NORMAL_ATTACK, MGManager.Action.getAttackRequest(MGManager.Battle.Players[0]), MGManager.Battle.Enemies[0]);
		Assert.True(MGManager.Battle.Enemies[0].IsDead);
		Assert.True(MGManager.IsBattleEnd());
		Assert.True(Scene.RunUntil(() => MGManager.UI.FrontPage is UIPageMainGame_WinBattle));
	}

	[Fact]
	public void TheTimelineGivesTheFirstAtTheCommandPointItsOrderRunsTheOrderedOnTwiceAsFastToActAndAStunStopsIt()
	{
		var fast = Enemy(1, AppDef.Element.WIND, 5000);
		// SPD 50 against the unit's 100, so it has gone half as far when the unit reaches the
		// command point.
		fast.SPD = 50;
		Battle(Quest(Unit(), fast, Enemy(2, AppDef.Element.WIND, 5000)));
		var unit = MGManager.Battle.Players[0];
		var enemies = MGManager.Battle.Enemies;
		// The stun keeps the second enemy's time count at 0 all through.
		enemies[1].AddSkillEffect(unit.UniqID, Effect(MGDef.SKILL_EFFECT_DIV.STATE_ERROR_STUN, MGDef.TARGET_DIV.ENEMY_1, 0, 0, 3));
		// Up to 300 frames, about 10 seconds. Time passes for real, so the positions below are
		// checked as ranges.
		Func<bool> order = () => {	// frames at 30 a second, as Main updates the order list
			for (int i = 0; i < 300 && MGManager.Battle.UpdateOrderList() == false; i++) { System.Threading.Thread.Sleep(33); Engine.Frame(); }
			return MGManager.Battle.OrderCurrentParam != null || MGManager.Battle.OrderRequestParam != null;
		};

		Assert.True(order());
		Assert.Same(unit, MGManager.Battle.OrderCurrentParam);
		Assert.Equal(MGTimeline.COMMAND_POINT, unit.Order.TimeCount);
		Assert.InRange(enemies[0].Order.TimeCount, 4800, 5200);	// half the unit's speed
		// The stun keeps this count at 0, where an unstunned SPD 10 enemy would have moved.
		Assert.Equal(0, enemies[1].Order.TimeCount);
		MGManager.Battle.UpdateOrderList();
		Assert.InRange(enemies[0].Order.TimeCount, 4800, 5200);	// nobody moves while an order is awaited

		// Once the unit has its order, it runs on from the command point to the action point.
		unit.Order.SetRequest(MGDef.ATTACKLOG.NORMAL_ATTACK, MGManager.Action.getAttackRequest(unit));
		Assert.True(order());
		Assert.Same(unit, MGManager.Battle.OrderRequestParam);
		Assert.Equal(MGTimeline.ACTION_POINT, unit.Order.TimeCount);
		Assert.InRange(enemies[0].Order.TimeCount, 6000, 6500);	// a quarter of the unit's way
	}

	[Fact]
	public void TheRaidBossTakesEveryonesDamageAndTheSoulBurstFillsFromAllPlayersGaugesUpToARisingMark()
	{
		var quest = Quest(Unit(), Enemy(9, AppDef.Element.WIND, 1000));
		// The main boss code names the raid boss, the enemy of code 9.
		quest.questInfo.IS_RAID_BATTLE = 1;
		quest.questInfo.MAIN_BOSS_CHARA_CODE = 9;
		// RES_HP 600 of 1000 HP: the others dealt 400 before this player joined.
		quest.waveList[0].monsterList[0].RES_HP = 600;
		Battle(quest);
		var burst = MGManager.SoulBurst;
		burst.AddGauge(100);
		// 100 is cut to the 40 cap.
		Assert.Equal(40, burst.NowGauge);	// at most 40 a hit
		// 40 + 24 x 40 = 1000 fills the first burst's gauge.
		for (int i = 0; i < 24; i++) burst.AddGauge(40);
		Scene.Frames(2);
		Assert.True(burst.IsReady);
		burst.AddGauge(40);
		Assert.Equal(1000, burst.NowGauge);	// nothing is added while it waits to burst
		burst.setActiveSoulBurst(true);
		burst.ResetStartTrg();
		Assert.False(burst.IsReady);
		Assert.Equal(0, burst.NowGauge);
		Scene.Frames(2);
		burst.UpdateSoulBurstGauge(10);
		Assert.InRange(burst.getSoulBurstActiveTime, 1, 19999);
		burst.setShatDownSoulBurst();
		Assert.Equal(0, burst.getSoulBurstActiveTime);
		burst.setActiveSoulBurst(false);

		// After the first burst the gauge starts again from 0; 74 x 40 = 2960.
		for (int i = 0; i < 74; i++) burst.AddGauge(40);
		Scene.Frames(2);
		Assert.False(burst.IsReady);	// the second burst needs 3000
		burst.DecodeParam(new List<object> { "100120:S:ソラ:雷槍:5010002:0:0:300:200:150:0:0:900", "100121:S:カイ:炎槍:5010003:0:0:300:200:150:0:1:40" });
		Scene.Frames(2);
		// 2960 + 40 = 3000 reaches the second mark.
		Assert.True(burst.IsReady);	// カイ's 40 of the same burst count; ソラ's gauge is for the first

		var boss = MGManager.Battle.BossParam;
		Assert.Equal(400, MGManager.Battle.RaidFriendDealDamage);	// dealt before this player joined
		// Wind is neutral: 200 x 200 / (200 + 40 x 5) = 100.
		Assert.Equal(100, Damage(boss, () => Act(MGManager.Battle.Players[0], MGDef.ATTACKLOG.NORMAL_ATTACK, MGManager.Action.getAttackRequest(MGManager.Battle.Players[0]), boss)));
		Assert.Equal(100, MGManager.Battle.RaidMyDealDamage);
		// 900 is the others' total so far: 1000 - 900 - my 100 = 0.
		MGManager.Battle.setFriendDamage(900);
		Assert.Equal(0, boss.NowHp);
		Assert.True(boss.IsDead);
	}
}
