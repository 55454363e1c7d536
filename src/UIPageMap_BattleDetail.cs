/*
 * Shows the detail of one battle and lets the player go back into it, join it as a rescuer, or
 * invite users to it. UIInit picks the quest from the shared EncountInfo and requests its detail.
 * The API callback fills the labels and the countdown, and UIUpdate then ticks the countdown down
 * each frame. The battle button follows one of two paths. For the player's own quest it calls the
 * start-quest API, and AppPageBaseAPIPopOnStartPage changes to the main game screen. For any other
 * quest it pushes EncountInfo and the detail onto SAStackManager and swaps to the team select
 * page.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// 参加中・救援するバトルの詳細 (バトルに戻る・救援に参加する・ユーザーを招待する)
/// </summary>
public class UIPageMap_BattleDetail : UIPageAppBase
{
	public const string RES_ID = "RES_ID_UIPageMap_BattleDetail";

	[SerializeField]
	private UILabel _labelAreaName;
	[SerializeField]
	private UILabel _labelBossName;
	[SerializeField]
	private UILabel _labelBossLevel;
	[SerializeField]
	private UILabel _labelMember;
	[SerializeField]
	private UILabel _labelApCount;
	[SerializeField]
	private UILabel _timeLabel;

	private UIPageMap_Encount.EncountInfo _encountInfo;
	private API_maingame_getQuestDetail.result _detail;
	private API_maingame_startQuest.result _startQuestResult;

	// 表示するクエスト
	private int _questID;
	/// <summary>
	/// Seconds left until the battle disappears; set from DISAPPEARANCE_SEC and reduced by
	/// UIUpdate.
	/// </summary>
	private float _leftSec;

	protected override void UIInit()
	{
		_encountInfo = SAStackManager.get<UIPageMap_Encount.EncountInfo>();
		// A non-zero selected quest wins; with none selected the last quest is shown, which
		// isMyQuest then treats as the player's own.
		_questID = (_encountInfo._selectQuestID != 0) ? _encountInfo._selectQuestID : _encountInfo._lastQuestID;

		Dictionary<string, string> paramList = new Dictionary<string, string>(){
			{ "quest_id", _questID.ToString() }
		};
		AppPageBaseCallWebAPI(DRWwwManager.API.MAINGAME_GET_QUESTDETAIL, paramList);

		SetInitComplete();
	}

	protected override void UIUpdate()
	{
		base.UIUpdate();

		// Nothing ticks before the detail arrives, once the battle has ended, or when no time was
		// left to begin with.
		if (_detail == null || _detail.IS_TIMEOVER_FLG == 1 || _leftSec <= 0)
		{
			return;
		}
		_leftSec -= Time.deltaTime;
		if (_leftSec <= 0)
		{
			_leftSec = 0;
			// Marking the detail as over makes a later battle button press show the ended dialog
			// instead of calling the API.
			_detail.IS_TIMEOVER_FLG = 1;
			_timeLabel.text = "終了";
			return;
		}
		// Ceiling keeps the display from showing zero early: 61.2 seconds left becomes 62 and
		// shows "残り 00:01:02".
		TimeSpan t = new TimeSpan(0, 0, (int)Math.Ceiling(_leftSec));
		_timeLabel.text = "残り " + new DateTime(0).Add(t).ToString("HH:mm:ss");
	}

	/// <summary>
	/// 自分のクエストか
	/// </summary>
	private bool isMyQuest
	{
		get { return _questID == _encountInfo._lastQuestID; }
	}

	protected override void UIButtonClicked(UIButton btn)
	{
		switch (btn.name)
		{
			case "btBattle":
				if (_detail == null)
				{
					break;
				}
				if (_detail.IS_TIMEOVER_FLG == 1)
				{
					UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "バトル終了", "このバトルは終了しています");
					break;
				}
				if (isMyQuest)
				{
					// 自分のバトルに戻る
					Dictionary<string, string> paramList = new Dictionary<string, string>(){
						{ "quest_id", _questID.ToString() }
					};
					AppPageBaseCallWebAPI(DRWwwManager.API.MAINGAME_START_QUEST, paramList);
				}
				else
				{
					// 救援に参加する (デッキを確認して出撃)
					_encountInfo._reidJoinflg = true;
					// The team select page reads these values, and it uses the pushed detail only
					// when its QUEST_ID matches _selectQuestID.
					_encountInfo._selectQuestID = _questID;
					_encountInfo._mode = _detail.MODE;
					SAStackManager.set<UIPageMap_Encount.EncountInfo>(_encountInfo);
					SAStackManager.set<API_maingame_getQuestDetail.result>(_detail);
					OwnerScreenManager.SwapPage("RES_ID_UIPageMap_TeamSelect", string.Empty);
				}
				break;

			case "btInvite":
				// 自分のレイドバトルにユーザーを招待する
				if (_detail != null && isMyQuest && _detail.IS_RAID_FLG == 1)
				{
					OwnerScreenManager.PageOpen("RES_ID_UIPageInvite_Top", new UIPageInvite_Top.Sender(_questID), true);
				}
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
			case DRWwwManager.API.MAINGAME_GET_QUESTDETAIL:
				_detail = header.getResult<API_maingame_getQuestDetail.result>();

				string areaName = _detail.AREA_NAME ?? string.Empty;
				int blankIndex = areaName.IndexOf("_");
				// Only the first underscore becomes a space: "Forest_North" shows as "Forest
				// North". An underscore at index 0 is left as it is.
				_labelAreaName.text = (blankIndex > 0) ? areaName.Substring(0, blankIndex) + " " + areaName.Substring(blankIndex + 1) : areaName;
				_labelBossName.text = _detail.BOSS_NAME;
				_labelBossLevel.text = "Lv." + _detail.BOSS_LEVEL;
				_labelMember.text = _detail.JOIN_USER_CNT + "/" + _detail.MAX_USER_CNT;
				_labelApCount.text = _detail.USE_AP.ToString();
				_leftSec = _detail.DISAPPEARANCE_SEC;
				if (_detail.IS_TIMEOVER_FLG == 1)
				{
					_timeLabel.text = "終了";
				}
				// The invite button is shown only for the player's own raid, the same test the
				// btInvite case repeats.
				setButtonActive("btInvite", isMyQuest && _detail.IS_RAID_FLG == 1);
				break;

			case DRWwwManager.API.MAINGAME_START_QUEST:
				_startQuestResult = header.getResult<API_maingame_startQuest.result>();
				break;
		}
	}

	protected override bool AppPageBaseAPIPopOnStartPage()
	{
		switch (APILastCallhandler.APICode)
		{
			case DRWwwManager.API.MAINGAME_START_QUEST:
				//問題なければシーンを進める
				if (!_startQuestResult.isError)
				{
					SAStackManager.set(_startQuestResult);
					SAUISystemManager.setScreenChange("RES_ID_UIScreenMainGame");
					return true;
				}
				// On error the page stays and the dialog's return value is passed back to the
				// caller.
				return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "エラー", "バトルに戻れませんでした\n(" + _startQuestResult.errorCode + ")");
		}
		return false;
	}
}
