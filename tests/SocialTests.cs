/*
 * Tests friends, guild and chat both through full player runs and in process. Play puts ToMyPage's
 * takeover commands first, turns the "; "-separated steps into lines and adds quit. It then runs
 * the player for up to 180 seconds, fails on any printed Exception and hands the output to Shows,
 * which splits it into one block per show. Each test then checks those blocks by position. The
 * in-process tests call StringManager's name check directly, and drive ChatManager against a
 * GameServer on the data folder while reading the server's request log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Server;
using UnityEngine;
using WeldaNex;
using Xunit;

/// <summary>
/// Friends, guild and chat: the jobs from the start (a device taken over as a user, title, my page), then the
/// rules they rest on (the name check, the chat's channels and message order).
/// </summary>
public class SocialTests
{
	/// <summary>Boot, take over as the user, tap the title, download, reach my page and close its login pages.</summary>
	static string ToMyPage(int userId)
	{
		// The takeover takes a code (here a) and the user id; the btOk after btTitle answers the
		// prompt before the download, and the four bare clicks with btBack and backBtn close my
		// page's login pages.
		return "wait 9\nclick btTakeOver\nwait 0.5\ninput _takeOverInputLabel a\ninput _userIDInputLabel " + userId + "\nclick btRegist\nwait 1\nclick btOk\nwait 1\n"
			+ "click btTitle\nwait 2\nclick btOk\nwait 3\nsend _objTransitionBoard moveToNext\nwait 4\n"
			+ "click\nwait 0.5\nclick\nwait 0.5\nclick\nwait 0.5\nclick\nwait 1\nclick btBack\nwait 1\nclick backBtn\nwait 1\n";
	}

	/// <summary>What each `show` printed (the screen, the pages and the labels), in order.</summary>
	static List<string> Shows(string output)
	{
		// Splitting on "\nscreen: " drops the output before the first show; each block keeps its
		// first two lines and the lines after them indented by two spaces, stopping at the first
		// line that isn't, so logs printed after a show are left out.
		return output.Replace("\r", "").Split(new[] { "\nscreen: " }, StringSplitOptions.None).Skip(1)
			.Select(part => part.Split('\n')).Select(lines => string.Join("\n", lines.Take(2).Concat(lines.Skip(2).TakeWhile(l => l.StartsWith("  "))))).ToList();
	}

	static List<string> Play(string commands, int userId = 1)
	{
		using (var player = new PlayerRun())
		{
			// Signs in as user 1 unless the test passes another id.
			var output = player.Run(ToMyPage(userId) + commands.Replace("; ", "\n") + "\nquit\n", "", 180);
			// A printed exception fails the test even if the shows look right.
			Assert.DoesNotContain("Exception", output);
			return Shows(output);
		}
	}

	[Fact]
	public void FriendsListRequestsAcceptedOrRefusedSearchRequestAndConfirm()
	{
		var shows = Play("click bt_Friend; wait 2; show; "
			+ "click btn_wait; wait 1.5; click _button1; wait 0.5; click btYes; wait 1.5; show; "
			+ "click btOk; wait 0.5; click _button2; wait 0.5; click btYes; wait 1; click _button1; wait 0.5; click btYes; wait 1.5; show; "
			+ "click btn_search; wait 1; input inputUserId 99999; click btn_enter; wait 1.5; show; "
			+ "click btOk; wait 0.5; input inputUserId 200-31; click btn_enter; wait 1.5; click _button1; wait 0.5; click btYes; wait 1.5; show; "
			+ "click btOk; wait 0.5; click btn_app; wait 1.5; show");
		// The count is checked first, so that a lost show fails here rather than shifting every
		// later index.
		Assert.Equal(6, shows.Count);
		Assert.Contains("pages: UIPageFriend\n", shows[0]);
		Assert.Contains("memberNumber: フレンド数  3/50", shows[0]);
		Assert.Contains("_name: 魔石のエリカ", shows[0]);
		// 承認: 相手のフレンド上限ではエラー、拒否と承認では一覧から消える
		Assert.Contains("_messageLabel: フレンド人数上限です(-100)", shows[1]);
		Assert.Contains("_name: 白銀のミナ", shows[1]);
		Assert.Contains("pages: UIPageFriend > UIPageFriend_Request\n", shows[2]);
		Assert.DoesNotContain("白銀のミナ", shows[2]);
		Assert.DoesNotContain("蒼のリュウ", shows[2]);
		// 知らないIDはコードのメッセージ、知っているIDには申請
		Assert.Contains("_messageLabel: 該当のユーザーが見つかりません", shows[3]);
		// The typed 200-31 reads back as 20031, because the input keeps only the digits.
		Assert.Contains("inputUserId (input): 20031", shows[4]);
		Assert.Contains("_messageLabel: フレンド申請を送信しました", shows[4]);
		// The confirm page lists the sent request.
		Assert.Contains("UIPageFriend_Confirm\n", shows[5]);
		Assert.Contains("_name: 旅人ケン", shows[5]);
	}

	[Fact]
	public void WithoutAGuildRecommendDetailSearchRequestCancelAndCreate()
	{
		// User 1 has no guild, so the guild button opens the recommend page.
		var shows = Play("click bt_Guild; wait 2; click _statusButton; wait 1.5; show; "
			+ "click btn_back; wait 0.5; click btn_searchPage; wait 1; click btn_enter; wait 0.5; show; "
			+ "click btOk; wait 0.5; input _input 1002; click btn_enter; wait 1.5; click _button; wait 0.5; click btYes; wait 1.5; show; "
			+ "click btOk; wait 0.5; click btn_myRequestPage; wait 1.5; click _button; wait 0.5; click btYes; wait 1.5; show; "
			+ "click btOk; wait 0.5; click btn_createPage; wait 1; click btn_create; wait 0.5; show; "
			+ "click btOk; wait 0.5; input inputName バカの集い; click btn_create; wait 0.5; show; "
			+ "click btOk; wait 0.5; input inputName 錬金の森; click btn_create; wait 2; click btOk; wait 2; show");
		Assert.Equal(7, shows.Count);
		Assert.Contains("pages: UIPageGuild_Recommend > UIPageGuild_DetailDialog\n", shows[0]);
		Assert.Contains("UIPageGuild_DetailDialog/_guildName: レイド攻略隊", shows[0]);
		Assert.Contains("UIPageGuild_DetailDialog/menberNum: 2/30", shows[0]);
		// btn_enter with nothing typed asks for a guild name or ID.
		Assert.Contains("_messageLabel: ギルド名かギルドIDを入力して下さい", shows[1]);
		Assert.Contains("_messageLabel: 加入申請を行いました", shows[2]);
		Assert.Contains("UIPageGuild_MyRequest > UIPageCommon_OkDialog\n", shows[3]);
		Assert.Contains("_messageLabel: 申請を取消しました", shows[3]);
		// ギルド名: 空と使えない言葉は作らない
		Assert.Contains("_messageLabel: ギルド名を入力して下さい", shows[4]);
		// The name is refused for an NG word; the name test below checks the same word directly.
		Assert.Contains("_messageLabel: 入力された名前は使用できません", shows[5]);
		// A name without an NG word creates the guild, and the player becomes its master.
		Assert.Contains("UIPageGuild_Create_Dialog > UIPageGuild\n", shows[6]);
		Assert.Contains("UIPageGuild/_guildName: 錬金の森", shows[6]);
		Assert.Contains("UIPageGuild/_masterNameLabel: あなた", shows[6]);
	}

	[Fact]
	public void WithAGuildItsMasterPermitsRejectsChangesStatusForceQuitsChangesMasterAndQuits()
	{
		// User 300001 is the master of a guild with members.
		var shows = Play("click bt_Guild; wait 2; show; click _button1; wait 0.5; show; "
			+ "click btOk; wait 0.5; click btn_RequestPage; wait 1.5; click _button1; wait 0.5; click btYes; wait 2; show; "
			+ "click btOk; wait 0.5; click _button2; wait 0.5; click btYes; wait 1.5; show; "
			+ "click btOk; wait 0.5; click btn_InformationPage; wait 1.5; click btn_change; wait 1; input inputDescription 強い人募集; click btn_create; wait 2; show; "
			+ "click btOk; wait 1.5; click btn_menber; click _button2; wait 0.5; click btYes; wait 2; click btOk; wait 0.5; "
			+ "click _button1; wait 0.5; click btYes; wait 2; click btOk; wait 0.5; show; "
			+ "click _button1; wait 0.5; click btYes; wait 2; show; click btOk; wait 1.5; show", 300001);
		Assert.Equal(8, shows.Count);
		Assert.Contains("pages: UIPageGuild\n", shows[0]);
		Assert.Contains("UIPageGuild/_menberNumLabel: 3/30", shows[0]);
		// マスターは他にメンバーがいる間は抜けられない
		Assert.Contains("_messageLabel: ギルドマスターを変更して下さい", shows[1]);
		Assert.Contains("_messageLabel: 加入を承認しました", shows[2]);
		Assert.Contains("_messageLabel: 申請を拒否しました", shows[3]);
		Assert.Contains("UIPageGuild_ChangeStatus_Dialog > UIPageCommon_OkDialog\n", shows[4]);
		Assert.Contains("_messageLabel: ギルド情報を変更しました", shows[4]);
		// After the force quit the count goes from 3 to 2, and the master label shows the member
		// chosen as the new master.
		Assert.Contains("UIPageGuild/_menberNumLabel: 2/30", shows[5]);
		Assert.Contains("UIPageGuild/_masterNameLabel: ソウル太郎", shows[5]);
		Assert.Contains("_messageLabel: ギルドを脱退しました", shows[6]);
		// After quitting, the user has no guild, so the recommend page is on top.
		Assert.Contains("> UIPageGuild_Recommend\n", shows[7]);
	}

	[Fact]
	public void ChatLineShowsTheNewestMessageOfTheChannelAndASentMessage()
	{
		// The first show is my page's chat line; bt_Relief switches the channel before the second
		// show.
		var shows = Play("show; click bt_chat; wait 1; click bt_Relief; wait 1.5; show; "
			+ "click bt_Guild; wait 0.5; show; click btOk; wait 0.5; click bt_World; wait 1; input _input こんばんは; wait 1.5; click bt_Close; wait 1; show");
		Assert.Equal(4, shows.Count);
		// The text uses NGUI color tags: [RRGGBB] opens a color and [-] closes it, around both the
		// name and the message.
		Assert.Contains("_textObject(Clone): [[87CEEB]錬金花子[-][FFFFFF]]レイド手伝ってください[-]", shows[0]);
		Assert.Contains("UIPageChat/_channelLabel: 救援", shows[1]);
		Assert.Contains("_textObject(Clone): [[87CEEB]ソウル太郎[-][FFFFFF]]救援に行きます[-]", shows[1]);
		// The guild channel refuses a user without a guild with a dialog.
		Assert.Contains("_messageLabel: ギルドに加入していません", shows[2]);
		Assert.Contains("pages: UIPageMypage_Top\n", shows[3]);
		// Only the end is matched, with the sent text as the newest message.
		Assert.Matches("_textObject\\(Clone\\): .*\\]こんばんは\\[-\\]", shows[3]);
	}

	[Fact]
	public void NamesWithAnNGWordAreRefusedWhateverTheWidthCaseOrSpaces()
	{
		// The check must ignore full-width letters, full-width spaces and case.
		var names = StringManager.Instance;
		Assert.True(names.containsNGWord("バカの集い"));
		Assert.True(names.containsNGWord("バ　カ"));
		Assert.True(names.containsNGWord("ＦＵＣＫ団"));
		Assert.True(names.containsNGWord("Shit guild"));
		Assert.False(names.containsNGWord("錬金の森"));
		// Empty and null are not NG words.
		Assert.False(names.containsNGWord(""));
		Assert.False(names.containsNGWord(null));
	}

	[Fact]
	public void TheChatKeepsEachChannelsMessagesOnceInOrderAndTheLineFollowsTheChannel()
	{
		Scene.Clear();
		var requests = new List<string>();
		using (var server = new GameServer(0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")))
		{
			// Each request line the server logs is kept under a lock, so the test can check what
			// the chat asked for.
			server.Log = line => { lock (requests) requests.Add(line); };
			server.Start();
			var settings = SAGameSettings.Instance;
			settings.apiBaseURL[settings.environment] = server.Url;
			var managers = new GameObject("Managers");
			managers.AddComponent<DRWwwManager>();
			var chat = managers.AddComponent<ChatManager>();
			// A placeholder ChatLineObject under the managers stands for the chat line; shown
			// reads the text of its labels.
			var line = Resources.AddPlaceholder(managers, "line", typeof(ChatLineObject)).gameObject;
			// A channel's kept messages by registration id, in order, to check both order and that
			// nothing is repeated.
			Func<ChatManager.CHANNEL_TYPE, int[]> regIds = type => chat.GetChannelMessage(type)._messageList.Cast<ChatManager.ChatMessage>().Select(m => m._regId).ToArray();
			Func<string> shown = () => string.Join("|", line.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray());

			chat.ConnectFlg = true;
			// Waits until the world channel has messages and the line shows one.
			Assert.True(Scene.RunUntil(() => regIds(ChatManager.CHANNEL_TYPE.WORLD).Length > 0 && shown() != ""));
			Assert.Equal(new[] { 1, 2, 3 }, regIds(ChatManager.CHANNEL_TYPE.WORLD));
			Assert.EndsWith("レイド手伝ってください[-]", shown());

			// 切り替えるとすぐそのチャンネルを取りに行き、戻っても同じ発言は重ねない
			chat.ChannelType = ChatManager.CHANNEL_TYPE.RELIEF;
			Assert.True(Scene.RunUntil(() => shown().EndsWith("救援に行きます[-]")));
			Assert.Equal(new[] { 11, 12 }, regIds(ChatManager.CHANNEL_TYPE.RELIEF));
			// Cleared so the wait below sees a new getMessage request after switching back.
			requests.Clear();
			chat.ChannelType = ChatManager.CHANNEL_TYPE.WORLD;
			Assert.True(Scene.RunUntil(() => requests.Contains("POST /appli/bbs/getMessage.json") && shown().EndsWith("レイド手伝ってください[-]")));
			// Still 1, 2, 3 after fetching again, so the repeated messages were not added twice.
			Assert.Equal(new[] { 1, 2, 3 }, regIds(ChatManager.CHANNEL_TYPE.WORLD));

			// 自分の発言は最後に付く。入っていないギルドには送らない
			chat.SendChatMessage("またね", ChatManager.CHANNEL_TYPE.WORLD, false);
			chat.SendChatMessage("やあ", ChatManager.CHANNEL_TYPE.GUILD, false);
			Assert.True(Scene.RunUntil(() => shown().EndsWith("]またね[-]")));
			// The sent message comes back with id 31, at the end of the list.
			Assert.Equal(new[] { 1, 2, 3, 31 }, regIds(ChatManager.CHANNEL_TYPE.WORLD));
			// Sending to the guild made no request, because user 1 is in no guild.
			Assert.DoesNotContain("POST /appli/bbs/postGuildMessage.json", requests);

			// レイドの戦闘情報は届いた分を一度だけ渡す
			chat.ChannelChange(ChatManager.CHANNEL_TYPE.RAID, "7");
			ChatManager.SendRaidParam("attack:1");
			// Waits for the raid channel to receive the one sent parameter.
			Assert.True(Scene.RunUntil(() => regIds(ChatManager.CHANNEL_TYPE.RAID).Length == 1));
			Assert.Equal(new object[] { "attack:1" }, chat.GetRaidBattleParameter().ToArray());
			Assert.Empty(chat.GetRaidBattleParameter());
		}
	}
}
