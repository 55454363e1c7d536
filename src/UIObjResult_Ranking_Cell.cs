/*
 * Fills one ranking row from a joined user's record. The rank sprite name ends in the ranking
 * formatted as two digits (for example, 3 gives "03"). The row also shows the user name and the
 * total damage followed by a damage suffix.
 */
using UnityEngine;

public class UIObjResult_Ranking_Cell : AppCustomBehaviour
{
	[SerializeField]
	private UILabel _labelName;
	[SerializeField]
	private UILabel _labelSoulPt;
	[SerializeField]
	private UISprite _sprRankImg;

	private API_maingame_getReward.joinUserList _joinUserInfo;

	public void SetData( API_maingame_getReward.joinUserList joinUserInfo )
	{
		AppDebug.Log( "SetData()" );
		_joinUserInfo = joinUserInfo;
		DisplayPage();
		AppDebug.Log( "SetData()_" );
	}

	private void DisplayPage()
	{
		//順位アイコン
		_sprRankImg.spriteName = "ResultScreen_UI_ico_result_" + _joinUserInfo.RANKING.ToString("D2");

		//ユーザー名
		_labelName.text = _joinUserInfo.USER_NAME;

		//ソウルポイント
		_labelSoulPt.text = _joinUserInfo.TOTAL_DAMAGE.ToString() + "ダメージ";


	}
}
