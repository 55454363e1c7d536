/*
 * Chat page: shows the latest messages of the current ChatManager channel, sends input, and
 * switches channels. updateMessage runs at init and every UIUpdate, but rebuilds the label only
 * when the channel or the message count has changed since the last build. Channel changes only set
 * ChatManager's channel type, and the next update redraws the list.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// チャットページ: 表示中のチャンネルの発言一覧と発言、チャンネルの切り替え
/// </summary>
public class UIPageChat : UIPageAppBase
{
	/// <summary>一覧に出す発言の数</summary>
	private const int DISP_MESSAGE_MAX = 20;

	[SerializeField] private UILabel _channelLabel;
	[SerializeField] private UILabel _messageLabel;
	[SerializeField] private UIInput _input;

	/// <summary>
	/// Also serves as the list of channels this page may show; any other channel is reset to WORLD
	/// at init.
	/// </summary>
	private Dictionary<ChatManager.CHANNEL_TYPE, string> _channelName = new Dictionary<ChatManager.CHANNEL_TYPE, string>(){
		{ChatManager.CHANNEL_TYPE.WORLD, "ワールド"},
		{ChatManager.CHANNEL_TYPE.RELIEF, "救援"},
		{ChatManager.CHANNEL_TYPE.GUILD, "ギルド"},
		{ChatManager.CHANNEL_TYPE.RAID_CHAT, "レイド"}
	};

	private ChatManager.CHANNEL_TYPE _dispChannel;
	/// <summary>
	/// Starts at -1, which no list count can equal, so the first updateMessage always builds the
	/// text.
	/// </summary>
	private int _dispCount = -1;

	protected override void UIInit()
	{
		EventDelegate.Add(_input.onSubmit, OnSubmit);
		//レイド戦闘情報のチャンネルは表示しない
		if (!_channelName.ContainsKey(ChatManager.Instance.ChannelType))
		{
			ChatManager.Instance.ChannelType = ChatManager.CHANNEL_TYPE.WORLD;
		}
		updateMessage();
		SetInitComplete();
	}

	protected override void UIUpdate()
	{
		base.UIUpdate();
		updateMessage();
	}

	/// <summary>
	/// チャンネルが変わったか発言が増えたら一覧を作り直す
	/// </summary>
	private void updateMessage()
	{
		ChatManager chat = ChatManager.Instance;
		List<object> list = chat.GetChannelMessage(chat.ChannelType)._messageList;
		// Nothing is rebuilt while the channel and count are unchanged, so the per-frame call is
		// cheap.
		if (_dispChannel == chat.ChannelType && _dispCount == list.Count)
		{
			return;
		}
		_dispChannel = chat.ChannelType;
		_dispCount = list.Count;
		_channelLabel.text = _channelName[_dispChannel];

		StringBuilder text = new StringBuilder();
		// Shows at most the last 20 messages; with 35 messages, indices 15 to 34 are shown, and
		// with 5, all of them from 0.
		for (int i = Mathf.Max(0, list.Count - DISP_MESSAGE_MAX); i < list.Count; i++)
		{
			ChatManager.ChatMessage msg = (ChatManager.ChatMessage)list[i];
			if (text.Length > 0)
			{
				text.Append("\n");
			}
			// A sender ID of -1 marks a leave message shown in red; 0 marks a gacha message whose
			// color comes from ChatManager with gold as the default; any other ID shows the sender
			// name in the name color before the message.
			if (msg._id == -1)
				text.Append("[FF0000]" + msg._message + "[-]");	// 離脱メッセージ
			else if (msg._id == 0)
				text.Append("[" + ChatManager.getGachaResultColor(msg._message, "FFD700") + "]" + msg._message + "[-]");	// ガチャメッセージ
			else
				text.Append("[" + "[" + ChatManager.GetNameColor() + "]" + msg._sender + "[-]" + "[FFFFFF]]" + msg._message + "[-]");
		}
		_messageLabel.text = text.ToString();
	}

	private void changeChannel(ChatManager.CHANNEL_TYPE type)
	{
		if (type == ChatManager.CHANNEL_TYPE.GUILD && !ChatManager.Instance.IsActiveGuild)
		{
			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "お知らせ", "ギルドに加入していません");
			return;
		}
		// A channel ID of "0" means no raid is joined, so the switch is refused with a notice.
		if (type == ChatManager.CHANNEL_TYPE.RAID_CHAT && ChatManager.Instance.GetChannelMessage(type)._channelId == "0")
		{
			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "お知らせ", "レイドに参加していません");
			return;
		}
		// Only the manager's channel changes here; the label and list follow on the next
		// updateMessage.
		ChatManager.Instance.ChannelType = type;
	}

	private void send()
	{
		// Whitespace-only input trims to empty and sends nothing.
		string message = _input.value.Trim();
		if (message == string.Empty)
		{
			return;
		}
		if (StringManager.Instance.containsNGWord(message))
		{
			UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "入力エラー", "入力された文字は使用できません");
			return;
		}
		ChatManager.Instance.SendChatMessage(message, ChatManager.Instance.ChannelType, false);
		// Input is cleared only after a message is sent; rejected input stays for editing.
		_input.value = string.Empty;
	}

	protected override void UIButtonClicked(UIButton btn)
	{
		switch (btn.name)
		{
		case "bt_World":
			changeChannel(ChatManager.CHANNEL_TYPE.WORLD);
			break;
		case "bt_Relief":
			changeChannel(ChatManager.CHANNEL_TYPE.RELIEF);
			break;
		case "bt_Guild":
			changeChannel(ChatManager.CHANNEL_TYPE.GUILD);
			break;
		case "bt_Raid":
			changeChannel(ChatManager.CHANNEL_TYPE.RAID_CHAT);
			break;
		case "bt_Send":
			send();
			break;
		case "bt_Close":
			OwnerScreenManager.BackPage();
			// After the page closes, the footer animator flag is set if a footer exists.
			if (UIObj_GNaviFooter.Instance != null)
			{
				UIObj_GNaviFooter.Instance.SetAnimetorFlg(true);
			}
			break;
		}
	}

	/// <summary>
	/// 入力を確定したら発言する
	/// </summary>
	public void OnSubmit()
	{
		// Submitting from the keyboard is ignored while the page refuses touch, matching the send
		// button.
		if (IsTouchEnable)
		{
			send();
		}
	}
}
