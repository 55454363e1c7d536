/*
 * Fills the quest-failure panel from the quest detail result. It shows the difficulty icon, area
 * name, boss icon, name and level (only for raids), end time, a failure message chosen by the
 * timeout flag, and one of two buttons. SetData stores the result and renders it once.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIObjResult_LoseInfo : AppCustomBehaviour
{
	[SerializeField]
	private UISprite _sprDifficulty;
	[SerializeField]
	private UILabel _labelAreaName;
	[SerializeField]
	private UISprite _sprBossThumbnail;
	[SerializeField]
	private UILabel _labelBossName;
	[SerializeField]
	private UILabel _labelBossLv;
	[SerializeField]
	private UILabel _labelEndTime;
	[SerializeField]
	private UILabel _labelMsg;
	[SerializeField]
	private GameObject _objButtonSelf;
	[SerializeField]
	private GameObject _objButtonOther;

	private API_maingame_getQuestDetail.result _rewardAPIResult;

	/// <summary>
	/// Keyed by IS_TIMEOVER_FLG converted to a string. The indexer lookup in DisplayPage throws
	/// KeyNotFoundException for any flag value other than 0 or 1.
	/// </summary>
	private Dictionary<string,string> DIC_RSULT_MSG = new Dictionary<string, string>()
{
	{ "0", "全滅\nクエスト攻略に失敗しました" },
	{ "1", "時間切れ\nクエスト攻略に失敗しました" },
};


	public void SetData( API_maingame_getQuestDetail.result rewardAPIResult )
	{
		AppDebug.Log( "SetData()" );
		_rewardAPIResult = rewardAPIResult;
		DisplayPage();
		AppDebug.Log( "SetData()_" );
	}

	private void DisplayPage()
	{
		bool isBossDisp = ( 0 == _rewardAPIResult.IS_RAID_FLG ) ? false : true;
		bool flg1 = (   0 == _rewardAPIResult.IS_TIMEOVER_FLG );
		bool isTimeOver = !flg1;
		// Both branches of the conditional evaluate to the timeout state, so the button choice
		// depends only on IS_TIMEOVER_FLG.
		bool isButtonChange = ( isBossDisp ) ? ( isTimeOver ) : ( !flg1 );
		//難易度
		_sprDifficulty.spriteName = "ResultScreen_UI_ico_difficulty_" + ( _rewardAPIResult.MODE + 1 ).ToString( "D2" );
		_sprDifficulty.gameObject.SetActive( true );

		//エリア名
		_labelAreaName.text = _rewardAPIResult.AREA_NAME;

		//ボス表示フラグ
		if( isBossDisp )
		{
			// The boss icon's resource id is built from the boss file path between a fixed prefix
			// and suffix.
			WeldaNex.SAResourceManager.SetSprite( "RES_ID_EN" + _rewardAPIResult.BOSS_CHARA_FILE_PATH + "_ICON", null, _sprBossThumbnail );
			_labelBossName.text = _rewardAPIResult.BOSS_NAME;
			_labelBossLv.text = _rewardAPIResult.BOSS_LEVEL.ToString();
		}

		//終了時間
		_labelEndTime.text = getStrEndDate( _rewardAPIResult.END_DATE );

		//メッセージ
		_labelMsg.text = DIC_RSULT_MSG[_rewardAPIResult.IS_TIMEOVER_FLG.ToString()];

		//ボタン表示切替
		_objButtonSelf.SetActive( !isButtonChange );
		// _objButtonOther is shown only on timeout, and _objButtonSelf in every other case.
		_objButtonOther.SetActive( isButtonChange );

	}

	//終了時間を表示形式に変更("2013-04-11 15:38:07" => "04/11 15:38")
	private string getStrEndDate( string strBase )
	{
		AppDebug.Log( "strBase = " + strBase );
		// Keeps the text after the first '-' up to, but not including, the last ':'. In the
		// example above, start is 5 and last is 16, so 11 characters are taken, and the remaining
		// '-' becomes '/'. A string with no ':' makes last -1, and Substring then throws
		// ArgumentOutOfRangeException.
		int start = strBase.IndexOf( "-" ) + 1;
		int last = strBase.LastIndexOf( ":" );
		string ret = strBase.Substring( start, last - start );
		ret = ret.Replace( "-", "/" );
		return ret;
	}

}
