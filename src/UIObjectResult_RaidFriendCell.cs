/*
 * Shows a joined user's name in a raid friend row and keeps the record for reading through
 * UserInfo. The level label is set to an empty string.
 */
using WeldaNex;
using UnityEngine;

public class UIObjectResult_RaidFriendCell : SACustomBehaviour
{
	[SerializeField]
	private UILabel _labelUserName;
	[SerializeField]
	private UILabel _labelUserLevel;

	private API_maingame_getReward.joinUserList _userInfo;
	public API_maingame_getReward.joinUserList UserInfo {
		get { return _userInfo; }
	}

	public void SetData( API_maingame_getReward.joinUserList info )
	{
		_userInfo = info;

		_labelUserName.text = info.USER_NAME;
		_labelUserLevel.text = string.Empty;
	}
}
