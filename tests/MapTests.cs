/*
 * Starts the player as a signed-in user and scripts taps through the map: the areas shown and the
 * new-area demo, an area's quests and the AP refusal, the event map, joining a helper's raid, and
 * sending an invitation. A last test checks directly that the list of areas already shown survives
 * a PlayerPrefs reload. SignIn writes the prefs file that each run reads, optionally including
 * that list in serialized form. The first test reads the file back after the run to see what the
 * game saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The map: areas and their quests, the event map, the encounter and its helpers, the invitation, up to the start
/// of a quest (the screen change to the battle), for a signed-in user from boot.
/// </summary>
public class MapTests
{
	/// <summary>boot → title (tap, then the board's animation event) → my page → the footer's quest button</summary>
	const string ToMap = "wait 9\nclick btTitle\nwait 2\nsend _objTransitionBoard moveToNext\nwait 4\nclick bt_Quest\nwait 4\n";

	static string PrefsFile(PlayerRun player)
	{
		return Path.Combine(player.Home, ".config", "unity3d", "Talrolio", "SoulsAlchemist", "PlayerPrefs.json");
	}

	/// <summary>A device already signed in (its tutorial done); seen: the areas AccountManager.AreaFirstShowList holds.</summary>
	static void SignIn(PlayerRun player, string userId, params int[] seen)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(PrefsFile(player)));
		// AREA_FIRST_SHOW holds the list as Base64 of BinaryFormatter output. With no seen areas
		// the key is left out entirely, so the game uses its default list.
		File.WriteAllText(PrefsFile(player), "{\"USER_ID\": \"" + userId + "\", \"PASSWORD\": \"pass\", \"TUTORIAL_STEP\": \"STEP_990_FINISHED\", \"VERSION_UPDATED_FLG\": 0"
			+ (seen.Length > 0 ? ", \"AREA_FIRST_SHOW\": \"" + Serialize(new List<int>(seen)) + "\"" : "") + "}");
	}

	/// <summary>
	/// The BinaryFormatter bytes are encoded as Base64 so they fit in a JSON string value.
	/// </summary>
	static string Serialize(object value)
	{
		var stream = new MemoryStream();
		new BinaryFormatter().Serialize(stream, value);
		return Convert.ToBase64String(stream.ToArray());
	}

	[Fact]
	public void TheMapShowsTheOpenAreasAndPlaysTheNewAreaOnce()
	{
		using (var player = new PlayerRun())
		{
			// No seen list is written, so every area beyond the default one plays its demo.
			SignIn(player, "100001");
			// The first bt_MyRoom comes while the demo runs and is refused. After the demo, the
			// map is left, reopened and left again. The #-1 suffix picks the last of the matching
			// objects.
			var output = player.Run(ToMap + "show\nclick bt_MyRoom\n"
				// the new area's demo: the last road marker, the area's effect, the point; then the crystal area's
				+ "send _objPrefPoint(Clone)#-1 showTarget\nwait 1\nsend _objNewAreaEffect(Clone) finishAnimation\nwait 1\nsend UIObj_MapPoint(Clone)#2 finishAnimation\nwait 3\n"
				+ "send _objShowAreaEffect(Clone) finishAnimation\nwait 1\nsend UIObj_MapPoint(Clone)#-1 finishAnimation\nwait 1\nshow\nclick btOk\nwait 1\n"
				+ "click bt_MyRoom\nwait 3\nclick bt_Quest\nwait 4\nclick bt_MyRoom\nwait 3\nquit\n");
			Assert.Contains("API: MAINGAME_GET_MAPINFO", output);
			Assert.Contains("UIObj_MapPoint(Clone)/_labelAreaName: 始まりの森", output);
			Assert.Contains("UIObj_MapPoint(Clone)/_labelAreaName: ささやきの砂漠", output);
			Assert.Contains("UIObj_MapPoint(Clone)/_labelAreaName: 幻影の塔", output);
			Assert.Contains("UIObj_MapPoint(Clone)/_labelAreaName: 炎のクリスタル", output);
			Assert.DoesNotContain("凍てつく峡谷", output);	// the area after one not cleared stays hidden
			Assert.Contains("_titleLabel: エリア解放", output);
			// the footer waits for the demo the first time only
			Assert.Single(Regex.Matches(output, "click: bt_MyRoom is disabled"));
			// The map opens twice. My page opens three times: at start, and after each bt_MyRoom
			// that went through.
			Assert.Equal(2, Regex.Matches(output, "PageOpen: RES_ID_UIPageMap_Main").Count);
			Assert.Equal(3, Regex.Matches(output, "PageOpen: RES_ID_UIPageMypage_Top").Count);
			var kept = Regex.Match(File.ReadAllText(PrefsFile(player)), "\"AREA_FIRST_SHOW\":\"([^\"]*)\"").Groups[1].Value;
			// The saved list now holds each area whose demo played, after the default first area:
			// 1, 2, 801, 1001.
			Assert.Equal(new[] { 1, 2, 801, 1001 }, new BinaryFormatter().Deserialize(new MemoryStream(Convert.FromBase64String(kept))) as List<int>);
		}
	}

	[Fact]
	public void AnAreaListsItsQuestsOpenOneAfterAnotherAndAQuestBeyondTheApIsRefused()
	{
		using (var player = new PlayerRun())
		{
			// All four areas are already seen, so no demo blocks the taps.
			SignIn(player, "100001", 1, 2, 801, 1001);
			var output = player.Run(ToMap + "click UIObj_MapPoint(Clone)#2\nwait 2\nshow\nclick btArea_203\nclick btBack\nwait 1\n"
				+ "click UIObj_MapPoint(Clone)#-1\nwait 2\nclick btArea_1101\nwait 2\nshow\nclick btStartBattle\nwait 1\nclick btStartBattle\nwait 1\nshow\nquit\n");
			Assert.Contains("UIPageMap_AreaSelect/_labelAreaName: 2 ささやきの砂漠", output);
			Assert.Contains("UIObjectMap_AreaSelectCell(Clone)/_labelName: 2-3 砂の神殿", output);
			Assert.Contains("click: btArea_203 is disabled", output);	// 2-2 is not cleared yet
			Assert.Contains("UIObjectMap_CrystalAreaSelectCell(Clone)/_labelCrystalAreaName: 灼熱の間", output);
			Assert.Contains("UIPageMap_Encount/_labelApCount: 50", output);
			// The logged message keeps literal \n sequences, hence the doubled backslashes. The
			// user has 42 AP, below the 50 the quest needs, so MAINGAME_START_QUEST is never
			// called.
			Assert.Contains("_messageLabel: APが足りません\\n\\n必要AP : 50\\n現在のAP : 42", output);
			Assert.DoesNotContain("MAINGAME_START_QUEST", output);
		}
	}

	[Fact]
	public void TheEventMapLeadsToTheEventsQuests()
	{
		using (var player = new PlayerRun())
		{
			SignIn(player, "100001", 1, 2, 801, 1001);
			var output = player.Run(ToMap + "click btEvent\nwait 3\nshow\nclick UIMapEventBannerCell(Clone)#1\nwait 2\nclick btArea_9012\nwait 2\n"
				+ "click btStartBattle\nwait 1\nshow\nquit\n");
			Assert.Contains("API: MAINGAME_GET_EVENTMAPINFO", output);
			Assert.Contains("UIMapEventBannerCell(Clone)/_lorelabel: 期間限定クエスト開催中！", output);
			Assert.Contains("UIPageMap_AreaSelect/_labelAreaName: E1 星降る夜の錬金祭", output);
			Assert.Contains("UIObjectMap_AreaSelectCell(Clone)/_labelName: E1-1 星降る丘", output);
			Assert.Contains("UIPageMap_TeamSelect/_labelPlaceName: E1-2 流星の祭壇", output);
			Assert.Contains("UIPageMap_TeamSelect/_labelApCount: 15", output);
		}
	}

	[Fact]
	public void JoiningAHelpersRaidStartsTheQuestAndHandsOnToTheBattle()
	{
		using (var player = new PlayerRun())
		{
			SignIn(player, "100001", 1, 2, 801, 1001);
			// The helper list is shown before joining. The join goes through the quest detail and
			// team select pages to the change to the battle screen.
			var output = player.Run(ToMap + "click UIObj_MapPoint(Clone)#3\nwait 2\nclick btArea_8001\nwait 2\nshow\n"
				+ "click btJoinRaid#2\nwait 2\nclick btBattle\nwait 2\nclick btStartBattle\nwait 3\nquit\n");
			Assert.Contains("UIPageMap_Encount/_descriptionLabel: レイドバトル救援リスト", output);
			Assert.Contains("btJoinRaid/_labelUserName: カイト", output);
			Assert.Contains("API: MAINGAME_GET_QUESTDETAIL", output);
			Assert.Contains("PageOpen: RES_ID_UIPageMap_TeamSelect", output);
			Assert.Contains("API: MAINGAME_START_QUEST", output);
			Assert.Contains("ScreenChange: RES_ID_UIScreenMainGame", output);
		}
	}

	[Fact]
	public void InvitingAUserToOnesRaidSendsTheInvitationOnce()
	{
		using (var player = new PlayerRun())
		{
			SignIn(player, "100005", 1, 2);	// a user in a raid battle (the server's data for uid 100005)
			var output = player.Run(ToMap + "click btNowConnectBattle\nwait 2\nclick btInvite\nwait 2\nclick btInvite_100121\nwait 2\nshow\n"
				+ "click btOk\nwait 1\nclick btInvite_100121\nwait 1\nquit\n");
			Assert.Contains("API: MAINGAME_GET_INVITEUSERLIST", output);
			Assert.Contains("btInvite_100121/_labelUserName: ミナト", output);
			// The second tap on the same invite button is refused as disabled, so INVITE_SEND
			// appears exactly once.
			Assert.Single(Regex.Matches(output, "API: INVITE_SEND"));
			Assert.Contains("_messageLabel: 招待を送信しました\\n招待褒賞を獲得しました。", output);
			Assert.Contains("click: btInvite_100121 is disabled", output);
		}
	}

	[Fact]
	public void TheFirstShowListStartsWithTheFirstAreaAndIsKeptAcrossARestart()
	{
		// The static data path is saved so that later tests see it restored.
		var saved = Application.persistentDataPath;
		var folder = Path.Combine(Path.GetTempPath(), "map-" + Guid.NewGuid().ToString("N"));
		try
		{
			Application.persistentDataPath = folder;
			// A new, empty folder has no prefs, so the list falls back to the first area alone.
			Assert.Equal(new[] { 1 }, AccountManager.AreaFirstShowList);
			AccountManager.AreaFirstShowList = new List<int> { 1, 2, 1001 };
			PlayerPrefs.Save();
			Application.persistentDataPath = folder;	// PlayerPrefs read again from the file, as at a start
			Assert.Equal(new[] { 1, 2, 1001 }, AccountManager.AreaFirstShowList);
		}
		finally
		{
			Application.persistentDataPath = saved;
			// The temporary folder is removed whether or not the assertions passed.
			if (Directory.Exists(folder)) Directory.Delete(folder, true);
		}
	}
}
