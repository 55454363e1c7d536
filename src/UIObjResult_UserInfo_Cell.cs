/*
 * Shows one participant row. SetData stores the user record and display type. DisplayPage creates
 * the character thumbnail once, then fills the name, friend state and level. In MVP mode it also
 * shows damage and a rank icon, and it switches between the co-op and cheer info sections. The
 * owning page can enable or disable the friend and MVP buttons and mark the row as MVP.
 */
using UnityEngine;

public class UIObjResult_UserInfo_Cell : AppCustomBehaviour
{
	public enum DISP_TYPE
	{
		MVP,
		CHEER,
		OTHER,
	}

	[SerializeField]
	private GameObject _objThumbRoot;
	[SerializeField]
	private UIObj_CharacterThumbnail _prefCharaThumbnail;
	/// <summary>
	/// Created on the first DisplayPage call and reused on later calls, so repeated SetData calls
	/// do not add extra thumbnails.
	/// </summary>
	private UIObj_CharacterThumbnail _charaThumbnail;

	[SerializeField]
	private UILabel _labelName;
	[SerializeField]
	private GameObject _objFriend;

	[SerializeField]
	private UILabel _labelUserLv;
	[SerializeField]
	private UILabel _labelDamagePt;
	[SerializeField]
	private UISprite _sprRankImg;

	[SerializeField]
	private GameObject _objCoopUserInfoRoot;
	[SerializeField]
	private GameObject _objCheerUserInfoRoot;
	[SerializeField]
	private UIButton[] _btFriendRequestList;
	[SerializeField]
	private UIButton _btMvp;

	[SerializeField]
	private GameObject _objMvp;

	private API_maingame_getReward.joinUserList _userInfo;
	public API_maingame_getReward.joinUserList UserInfo {
		get { return _userInfo; }
	}

	private DISP_TYPE _dispType = DISP_TYPE.OTHER;

	public void SetData( API_maingame_getReward.joinUserList userInfo, DISP_TYPE dispType )
	{
		AppDebug.Log( "SetData()" );
		_userInfo = userInfo;
		_dispType = dispType;
		DisplayPage();
		AppDebug.Log( "SetData()_" );
	}

	private void DisplayPage()
	{
		if( _charaThumbnail == null )
		{
			_charaThumbnail = CreateWork( _prefCharaThumbnail.gameObject, _objThumbRoot.transform )
				.GetComponent<UIObj_CharacterThumbnail>();
		}
		_charaThumbnail.SetData( _userInfo );
		//ユーザー名
		_labelName.text = _userInfo.USER_NAME;

		//フレンド申請済
		bool isFriend = ( 0 == _userInfo.IS_FRIEND ) ? false : true;
		_objFriend.SetActive( isFriend);
		//フレンド申請ボタン表示表示切替
		foreach( UIButton bt in _btFriendRequestList )
		{
			// Friend request buttons are hidden when IS_FRIEND is nonzero and shown when it is
			// zero.
			bt.gameObject.SetActive( !isFriend );
		}

		//ユーザーレベル
		_labelUserLv.text = _userInfo.USER_LEVEL.ToString();

		// Outside MVP mode, the damage label and rank icon are not touched and keep whatever state
		// the prefab or an earlier call left.
		if( _dispType == DISP_TYPE.MVP )
		{
			//ダメージポイント
			_labelDamagePt.text = _userInfo.TOTAL_DAMAGE.ToString() + "ダメージ";

			//順位
			_sprRankImg.gameObject.SetActive( true );

			//順位アイコン
			_sprRankImg.spriteName = "ResultScreen_UI_ico_result_" + _userInfo.RANKING.ToString( "D2" );
		}

		// The OTHER type hides both the co-op and the cheer sections.
		_objCoopUserInfoRoot.SetActive( ( _dispType == DISP_TYPE.MVP ) );
		_objCheerUserInfoRoot.SetActive( ( _dispType == DISP_TYPE.CHEER ) );
	}

	public void setFriendButtonEnable( bool isEnable )
	{
		foreach( UIButton bt in _btFriendRequestList )
		{
			setButtonEnable( bt, isEnable );
		}
	}
	public void setMvpButtonEnable( bool isEnable )
	{
		setButtonEnable( _btMvp, isEnable );
	}
	private void setButtonEnable( UIButton btn, bool isEnable )
	{
		btn.isEnabled = isEnable;
	}
	/// <summary>
	/// Only turns the MVP marker on. Nothing in this class turns it off.
	/// </summary>
	public void setMVP()
	{
		_objMvp.SetActive( true );
	}
}
