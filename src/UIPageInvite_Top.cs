/*
 * Invites users to the quest whose ID comes from the Sender. UIInit starts loading the friend-cell
 * prefab and requests the list of users who can be invited. When that list arrives, createList
 * waits for the prefab and then builds one cell per user. Each cell is named btInvite_ plus the
 * user ID and is recorded in _inviteButtons. Clicking a cell sends an invite for its user. When
 * the response pops, that user's button is disabled and a dialog says whether a reward was given.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// バトルへのユーザーの招待
/// </summary>
public class UIPageInvite_Top : UIPageAppBase
{
	public class Sender : SAUIContentBase.SenderBase
	{
		public int _questID;

		public Sender(int questID)
		{
			_questID = questID;
		}
	}

	/// <summary>
	/// クリップボード
	/// </summary>
	public static class ClipboardHelper
	{
		/// <summary>
		/// Kept in a static field and written to the debug log; null is stored as an empty string.
		/// </summary>
		private static string _clipBoard = string.Empty;

		public static string clipBoard
		{
			get { return _clipBoard; }
			set
			{
				_clipBoard = value ?? string.Empty;
				Debug.Log("Clipboard: " + _clipBoard);
			}
		}
	}

	[SerializeField]
	private UIGrid _gridRoot;
	[SerializeField]
	private UIScrollView _scrollView;
	[SerializeField]
	private UILabel _descriptionLabel;

	private int _questID;
	private API_maingame_getInviteUserList.result _userListResult;
	private API_invite_send.result _sendResult;
	// ユーザーIDごとの招待ボタン
	private Dictionary<int, UIButton> _inviteButtons = new Dictionary<int, UIButton>();
	/// <summary>
	/// User of the last invite sent; read back when the response pops to find that user's button.
	/// </summary>
	private int _invitedUserID;

	protected override void UIInit()
	{
		_questID = GetSenderObject<Sender>()._questID;

		StartCoroutine(setup());

		Dictionary<string, string> paramList = new Dictionary<string, string>(){
			{ "quest_id", _questID.ToString() }
		};
		AppPageBaseCallWebAPI(DRWwwManager.API.MAINGAME_GET_INVITEUSERLIST, paramList);
	}

	private IEnumerator setup()
	{
		SACB_GetObjectRequest("RES_ID_UIOBJECTMAP_FRIENDCELL", typeof(GameObject));
		while (!SACB_IsPrefabLoadEnd()) yield return 0;

		SetInitComplete();
	}

	private IEnumerator createList()
	{
		while (!SACB_IsPrefabLoadEnd()) yield return 0;

		// Each user is wrapped in a friend-type coopUserInfo so the map friend cell can display
		// it.
		foreach (API_maingame_getInviteUserList.userList user in _userListResult.userList)
		{
			API_maingame_getAreaInfo.coopUserInfo info = new API_maingame_getAreaInfo.coopUserInfo();
			info.QUEST_ID = _questID;
			info.USER_ID = user.USER_ID;
			info.USER_NAME = user.USER_NAME;
			info.USER_ICON = user.ICON_FILE_PATH;
			info.USER_TYPE = SQuestManager.MapFriendType.Friend;

			GameObject go = CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJECTMAP_FRIENDCELL"), _gridRoot.transform);
			go.GetComponent<UIObjectMap_FriendCell>().SetData(info);
			// The btInvite_ prefix routes clicks in UIButtonClicked; a duplicate user ID
			// overwrites the earlier entry in _inviteButtons.
			go.name = "btInvite_" + user.USER_ID;
			_inviteButtons[user.USER_ID] = go.GetComponent<UIButton>();
		}

		_descriptionLabel.text = (_userListResult.userList.Count > 0) ? "招待するユーザーを選んでください" : "招待できるユーザーがいません";

		updateButtonDelegate();
		_gridRoot.Reposition();
		_scrollView.ResetPosition();
	}

	protected override void UIButtonClicked(UIButton btn)
	{
		// The prefix is checked before the switch because invite buttons carry per-user names.
		if (btn.name.StartsWith("btInvite_"))
		{
			UIObjectMap_FriendCell cell = btn.GetComponent<UIObjectMap_FriendCell>();
			_invitedUserID = cell.CoopInfo.USER_ID;

			Dictionary<string, string> paramList = new Dictionary<string, string>(){
				{ "quest_id", _questID.ToString() },
				{ "target_user_id", _invitedUserID.ToString() }
			};
			AppPageBaseCallWebAPI(DRWwwManager.API.INVITE_SEND, paramList);
			return;
		}

		switch (btn.name)
		{
			// 自分のユーザーIDをコピー
			case "btCopy":
				ClipboardHelper.clipBoard = " ユーザID: " + AccountManager.UserId;
				break;

			case "btBack":
				OwnerScreenManager.BackPage();
				break;
		}
	}

	protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
	{
		switch (handle.APICode)
		{
			case DRWwwManager.API.MAINGAME_GET_INVITEUSERLIST:
				_userListResult = header.getResult<API_maingame_getInviteUserList.result>();
				StartCoroutine(createList());
				break;

			case DRWwwManager.API.INVITE_SEND:
				_sendResult = header.getResult<API_invite_send.result>();
				break;
		}
	}

	protected override bool AppPageBaseAPIPopOnStartPage()
	{
		switch (APILastCallhandler.APICode)
		{
			case DRWwwManager.API.INVITE_SEND:
				// 招待済みのユーザーは押せなくする
				UIButton invitedButton;
				// TryGetValue and the null check skip a user with no cell or a destroyed button.
				if (_inviteButtons.TryGetValue(_invitedUserID, out invitedButton) && invitedButton != null)
				{
					invitedButton.isEnabled = false;
				}
				// GET_REWARD chooses which of the two reward messages follows the first line.
				string message = "招待を送信しました\n" + (_sendResult.GET_REWARD ? WORD_LIST.INVITE_GET_REWARD : WORD_LIST.INVITE_NOT_GET_REWARD);
				return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "招待", message);
		}
		return false;
	}
}
