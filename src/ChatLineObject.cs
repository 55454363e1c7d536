/*
 * Shows the newest message of the current ChatManager channel as one label. Each frame Update
 * takes the last entry of that channel's list and calls MessageUpdata when its marker differs from
 * the stored one or the channel changed. MessageUpdata replaces the previous label object, so this
 * component keeps at most one label.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatLineObject : MonoBehaviour {

	[SerializeField]private GameObject _textObject;
	[SerializeField]private Transform _textRoot;

	private GameObject currentText;
	/// <summary>
	/// Last shown marker per channel. Channels missing here are skipped by Update. RAID_CHAT stores
	/// a message count and the other channels store a _regId.
	/// </summary>
	private Dictionary<ChatManager.CHANNEL_TYPE, int> currentMsgCount = new Dictionary<ChatManager.CHANNEL_TYPE, int>(){{ChatManager.CHANNEL_TYPE.WORLD, -1},{ChatManager.CHANNEL_TYPE.RELIEF, -1},{ChatManager.CHANNEL_TYPE.GUILD, 0},{ChatManager.CHANNEL_TYPE.RAID_CHAT, 0}};
	private ChatManager.CHANNEL_TYPE _currentChannel;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		ChatManager chat = ChatManager.Instance;
		if( chat )
		{
			ChatManager.CHANNEL_TYPE	chanel = chat.ChannelType;

			// CHAT_TYPEのチャット未対応
			if( currentMsgCount.ContainsKey(chanel) )
			{
				ChatManager.ChatInfo		chatInfo = chat.GetChannelMessage(chanel);
				List<object>				chatList = chatInfo._messageList;

				if( chatList.Count != 0 )
				{
					ChatManager.ChatMessage		msg = (ChatManager.ChatMessage)chatList[chatList.Count-1];

					// チャンネル切り替えたら更新
					bool chanelUpdate = _currentChannel != chanel;

					// 同じメッセージなら更新しない
					int nowCount;

					// For RAID_CHAT the list length is the marker, so going from 4 to 5 messages
					// redraws the label. Other channels compare the last message's _regId.
					switch( chanel )
					{
					case ChatManager.CHANNEL_TYPE.RAID_CHAT:
						nowCount = chatList.Count;
						break;
					default:
						nowCount = msg._regId;
						break;
					}

					if( (currentMsgCount[chanel] != nowCount) || chanelUpdate )
					{
						MessageUpdata( msg._sender, msg._message, msg._id );
						currentMsgCount[chanel] = nowCount;
					}
				}
			}
			// This is recorded even for skipped or empty channels, so switching back later still
			// counts as a channel change.
			_currentChannel = chanel;
		}
	}

	private void MessageUpdata(string sender, string message, int id)
	{
		// 前のメッセージ削除
		if( currentText != null )
			Destroy(currentText);

		// メッセージ用のオブジェクト取得
		GameObject textObj = Instantiate(_textObject) as GameObject;
		textObj.SetActive(true);
		// The text uses NGUI colour tags. Id -1 is red, id 0 uses getGachaResultColor with
		// "FFD700" passed in, and any other id puts the coloured sender name before the message.
		UILabel			label = textObj.GetComponent<UILabel>();

		// キャラクター名と本文にレアリティによる色を取得
		if( id == -1 )
			label.text = "[FF0000]"+message+"[-]";	// 離脱メッセージ
		else if( id == 0 )
			label.text = "["+ChatManager.getGachaResultColor( message, "FFD700" )+"]"+message+"[-]";	// ガチャメッセージ
		else
			label.text = "["+"["+ChatManager.GetNameColor()+"]"+sender+"[-]"+"[FFFFFF]]"+message+"[-]";

		textObj.transform.parent = _textRoot.transform;
		textObj.transform.localScale = Vector3.one;
		textObj.transform.localPosition = new Vector3(-235f, 3f, 0f );

		currentText = textObj;
	}
}
