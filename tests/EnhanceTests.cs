/*
 * Signs a device in by writing its preferences, then boots through the title and my page to the
 * footer's unit pages and scripts enhance, arousal and sale there. The output is checked for API
 * calls, page stacks and labels. The bar widths and the answer checks are then run directly: the
 * bar from its prefab and the checks on the local server's JSON answers, each spoiled in one
 * field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Enhance (with rank up), arousal and sale, each reached from my page's footer; then the rules they rest on: the
/// enhance checks, the EXP bar's widths and the checks of the enhance and rank up answers (CharaEnhance_CheckData).
/// The list is sorted by rarity: enhance and arousal list 105 107 101 103 102 106 104 ..., sale 108 109 104 106 102 ...
/// </summary>
public class EnhanceTests
{
	/// <summary>a signed-in device: boot, the title, my page, then the footer's unit menu and its button</summary>
	static string FromMyPage(string footerButton, string commands)
	{
		// A new PlayerRun for each call, so every flow starts from the preferences written here.
		using (var player = new PlayerRun())
		{
			var prefs = Path.Combine(player.Home, ".config", "unity3d", "Talrolio", "SoulsAlchemist", "PlayerPrefs.json");
			// The home is new, and WriteAllText fails on a folder that does not exist.
			Directory.CreateDirectory(Path.GetDirectoryName(prefs));
			// These preferences sign in as user 100001 with the tutorial marked finished, so the
			// title leads to my page.
			File.WriteAllText(prefs, "{\"USER_ID\": \"100001\", \"PASSWORD\": \"pass\", \"TUTORIAL_STEP\": \"STEP_990_FINISHED\", \"VERSION_UPDATED_FLG\": 0}");
			// Boot takes the first nine seconds. The title button, the transition board's
			// moveToNext and the footer's unit button then lead to the chosen page.
			return player.Run("wait 9\nclick btTitle\nwait 2\nsend _objTransitionBoard moveToNext\nwait 3\nclick bt_Chara\nclick " + footerButton + "\nwait 3\n"
				+ commands + "quit\n");
		}
	}

	/// <summary>
	/// The pattern ".*" stops before a newline but keeps a carriage return, which TrimEnd removes;
	/// only the last page stack is returned.
	/// </summary>
	static string LastPages(string output)
	{
		return Regex.Matches(output, "pages: .*").Cast<Match>().Last().Value.TrimEnd();
	}

	[Fact]
	public void AUnitEnhancedWithAMaterialShowsItsGainThenItsNewLevelAndSkillInTheMovie()
	{
		// By the rarity order in the summary, the third and fifth cells are units 101 and 102.
		var output = FromMyPage("btn_Enhance", "click CharaItem#3\nclick CharaItem#5\nwait 1\nshow\nclick btEnhance\nwait 2\nshow\n"
			+ "click btYes\nwait 3\nshow\nclick\nwait 2\nshow\n");
		Assert.Contains("ScreenChange: RES_ID_UISCREENENHANCE", output);
		Assert.Matches("UIPageCharaEnhance/_statusList/_labelGetEXP\\d: 250", output);	// the material's EXP
		Assert.Contains("UIPageCharaEnhance/_needGoldLabel: 220", output);	// the unit's cost a material
		Assert.Contains("UIPageCharaEnhance_Confirmation/_titleLabel: 強化確認", output);
		Assert.Contains("API: ENHANCE_EXECUTE", output);
		Assert.Contains("pages: UIPageCharaEnhance_Result > UIPageEnhance_Movie", output);
		Assert.Contains("_expUpStatusArea/_labelPlusLv: 14/30", output);
		Assert.Contains("_expUpStatusArea/_labelPlusEXP: 375", output);
		Assert.Contains("_skillUpStatusArea/_labelPlusSHLv: 3/5", output);
		Assert.Equal("pages: UIPageCharaEnhance", LastPages(output));	// the tap ends the movie
	}

	[Fact]
	public void TheChecksRefuseNoMaterialAFullUnitAndAWrongRankUpAndARightOneRanksUp()
	{
		using (var player = new PlayerRun())
		{
			// Started on the enhance screen without boot. Enhance is pressed with no material,
			// then on the sixth unit, which is full; rank up is pressed on the seventh unit
			// without the rank 1 material, and then again after choosing it.
			var output = player.Run("wait 3\nclick CharaItem#5\nclick btEnhance\nclick CharaItem#6\nclick btEnhance\nwait 1\nshow\nclick btClose\nwait 1\n"
				+ "click CharaItem#7\nclick btEvolution\nwait 1\nshow\nclick btClose\nwait 1\nclick CharaItem#7\nclick btEvolution\nwait 2\n"
				+ "click btYes\nwait 3\nshow\nquit\n", "--screen RES_ID_UIScreenEnhance");
			Assert.Contains("click: btEnhance is disabled", output);
			Assert.Contains("UIPageCommon_OkDialog/_messageLabel: レベルとスキルレベルが最大のため強化できません。", output);
			Assert.Contains("UIPageCommon_OkDialog/_messageLabel: ランクアップさせるとレベルの上限を\\n解放することができます。\\n\\nランクアップさせるには[00ffb9]RANK1[-]のソウルユニットを\\n[00ffb9]1体[-]素材として選択してください。", output);
			// Only the final rank up reaches the confirmation page; the refusals before it open
			// none.
			Assert.Single(Regex.Matches(output, "PageOpen: RES_ID_UIPAGECHARAENHANCE_CONFIRMATION"));
			Assert.Contains("API: EVOLUTION_EXECUTE", output);
			Assert.DoesNotContain("API: ENHANCE_EXECUTE", output);
			Assert.Contains("_expUpStatusArea/_labelPlusRANK: 2", output);
			// After ranking up, the unit is at level 30 of a cap of 40.
			Assert.Contains("_expUpStatusArea/_statusList/_labelLv: 30/40", output);
		}
	}

	[Fact]
	public void AUnitLackingAMaterialIsRefusedAndOneWithAllIsAwakened()
	{
		var output = FromMyPage("btn_Arousal", "click CharaItem#2\nwait 1\nshow\nclick btArousal\nclick btArousalMaterial\nwait 2\nshow\nclick btOk\nwait 1\n"
			+ "click CharaItem#1\nwait 1\nshow\nclick btArousal\nwait 2\nclick btYes\nwait 3\nshow\nclick\nwait 2\nshow\n");
		Assert.Contains("UIPageArousal/_haveMaterialLabelList1: 所持数\\n-", output);	// none of the seal it needs
		Assert.Contains("click: btArousal is disabled", output);
		Assert.Contains("_nameLabel: 古の聖印", output);	// the materials owned
		Assert.Contains("_numLabel: 0個", output);
		Assert.Contains("UIPageArousal/_haveMaterialLabelList1: 所持数\\n5", output);
		// One arousal call is expected: the unit lacking its seal never reaches the API.
		Assert.Single(Regex.Matches(output, "API: EVOLUTION_AROUSAL"));
		Assert.Contains("pages: UIPageCharaArousal_Result > UIPageArousal_Movie", output);
		Assert.Contains("_expUpStatusArea/_labelName: 聖光のルミナ", output);
		Assert.Contains("_expUpStatusArea/_labelPlusHP: 1150", output);
		Assert.Equal("pages: UIPageArousal", LastPages(output));
	}

	[Fact]
	public void OnlyUnitsOutOfTheDecksAreChosenAndTheChosenAreSoldForTheirTotal()
	{
		// Builds nine lines, "click CharaItem#1" to "click CharaItem#9".
		var commands = string.Concat(Enumerable.Range(1, 9).Select(i => "click CharaItem#" + i + "\n"));
		var output = FromMyPage("btn_CharaSale", commands + "wait 1\nshow\nclick btClearSelection\nclick btOK\nclick CharaItem#1\nclick CharaItem#3\nwait 1\nshow\n"
			+ "click btOK\nwait 2\nshow\nclick btYes\nwait 2\nclick btYes\nwait 3\nshow\n");
		Assert.Contains("UIPageSale_Top/_selectCountNum: 5/10", output);	// of the 9, the 4 in decks are refused
		Assert.Contains("UIPageSale_Top/_tatalPriceNum: 1570", output);
		Assert.Contains("click: btOK is disabled", output);	// after clearing the choice
		// After the choice is cleared, only the first and third cells are chosen, and their prices
		// total 360.
		Assert.Contains("UIPageSale_Top/_tatalPriceNum: 360", output);
		Assert.Contains("UIPageSale_Confirmation/_label: 360", output);
		Assert.Contains("API: SELL_EXECUTE", output);
		Assert.Contains("PageOpen: RES_ID_UIPAGESALE_RESULT", output);
		Assert.Contains("PageOpen: RES_ID_UIPAGESALE_TOP", output);
		// After the sale the top page opens again with nothing chosen.
		Assert.Contains("UIPageSale_Top/_selectCountNum: 0/10", output);
	}

	/// <summary>
	/// Each row gives the level's EXP so far, the next level's EXP and the gain, then the expected
	/// widths of the EXP part and the gain part. The last-level row shows 172 as the full bar.
	/// </summary>
	[Theory]
	[InlineData(80, 120, 50, 67, 38)]	// the EXP of the level so far, then the gain in the rest of the bar
	[InlineData(80, 120, 250, 67, 109)]	// past the next level: the rest of the bar
	[InlineData(0, 50, 200, 0, 172)]	// nothing yet and past the next level: the whole bar
	[InlineData(80, 120, 1, 67, 9)]	// a small gain still shows
	[InlineData(0, 0, 0, 172, 0)]	// the last level: full
	[InlineData(-1, -1, -1, 0, 0)]	// no unit: empty
	public void TheEXPBarWidthsFollowTheLevelsEXPAndTheGain(int intervalGetExp, int nextLevelExp, int getExp, int expWidth, int plusWidth)
	{
		Scene.Clear();
		// The bar is made from its prefab alone and set directly, with no page around it.
		var bar = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("RES_ID_UIPageCharaEnhance_EXPBer"))).GetComponent<UIPageCharaEnhance_EXPBer>();
		bar.SetEXPBer(intervalGetExp, nextLevelExp, getExp);
		// The width is read from the tween's target, so no frames need to run for the bar to fill.
		Assert.Equal(expWidth, bar.transform.Find("_berEXP").GetComponent<TweenWidth>().to);
		Assert.Equal(plusWidth, bar.transform.Find("_berExpPlus").GetComponent<TweenWidth>().to);
	}

	/// <summary>the stand-in server's answer of the API, spoiled by the action</summary>
	static DRWwwBase.Header Answer(string api, Action<Dictionary<string, object>> spoil = null)
	{
		// Loads the answer file data/appli/<api>.json, lets spoil change its result in place, and
		// wraps that result in a Header.
		var json = (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "appli", api + ".json")));
		var result = (Dictionary<string, object>)json["result"];
		spoil?.Invoke(result);
		return new DRWwwBase.Header { _result = result };
	}

	static Dictionary<string, object> Chara(Dictionary<string, object> result) { return (Dictionary<string, object>)result["charaInfo"]; }

	[Fact]
	public void TheEnhanceAndRankUpAnswersAreCheckedForWhatThePagesRead()
	{
		// The second argument prefixes each code: "31" with a Header that has no result gives
		// "31_301", and a valid answer gives "NotError".
		Assert.Equal("NotError", CharaEnhance_CheckData.EnhanceExecute(Answer("enhance/execute"), "31"));
		Assert.Equal("31_301", CharaEnhance_CheckData.EnhanceExecute(new DRWwwBase.Header(), "31"));
		Assert.Equal("31_302", CharaEnhance_CheckData.EnhanceExecute(Answer("enhance/execute", r => r.Remove("charaInfo")), "31"));
		// A negative level is refused with its own code, as are a negative EXP before enhancing
		// and a negative maximum level.
		Assert.Equal("31_412", CharaEnhance_CheckData.EnhanceExecute(Answer("enhance/execute", r => Chara(r)["LEVEL"] = -1L), "31"));
		Assert.Equal("31_414", CharaEnhance_CheckData.EnhanceExecute(Answer("enhance/execute", r => Chara(r).Remove("beforeEnhanceInfo")), "31"));
		Assert.Equal("31_504", CharaEnhance_CheckData.EnhanceExecute(Answer("enhance/execute", r => ((Dictionary<string, object>)Chara(r)["beforeEnhanceInfo"])["EXP"] = -1L), "31"));

		Assert.Equal("NotError", CharaEnhance_CheckData.EvolutionExecute(Answer("evolution/execute"), "31"));
		Assert.Equal("31_713", CharaEnhance_CheckData.EvolutionExecute(Answer("evolution/execute", r => Chara(r)["MAX_LEVEL"] = -1L), "31"));
		Assert.Equal("31_806", CharaEnhance_CheckData.EvolutionExecute(Answer("evolution/execute", r => ((Dictionary<string, object>)Chara(r)["beforeInfo"])["LEVEL"] = -1L), "31"));

		Assert.Equal("NotError", CharaEnhance_CheckData.ItemGetList(Answer("item/getList"), "31"));
		// Only the third unit of the list is given a USE_FLG of 2, and that alone yields "31_203".
		Assert.Equal("31_203", CharaEnhance_CheckData.ItemGetList(Answer("item/getList", r => ((Dictionary<string, object>)((List<object>)r["charaList"])[2])["USE_FLG"] = 2L), "31"));
	}
}
