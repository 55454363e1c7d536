/*
 * Confirms the deck and the AP cost, then starts a quest. UIInit takes the area name and AP cost
 * from one of two places. In raid join mode it uses the quest detail pushed by the battle detail
 * page. Otherwise it uses the map or event area dictionary found on SAStackManager. The start
 * button checks AP, calls the start-quest API, and on success changes to the main game screen.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// 出撃するデッキの確認とクエスト開始
/// </summary>
public class UIPageMap_TeamSelect : UIPageAppBase
{
	[SerializeField]
	private UILabel _labelPlaceName;
	[SerializeField]
	private UILabel _labelApCount;
	[SerializeField]
	private UILabel _labelDeckNo;

	private UIPageMap_Encount.EncountInfo _encountInfo;
	private API_maingame_startQuest.result _startQuestResult;

	// クエストで使うAP
	private int _useAp;

	protected override void UIInit()
	{
		_encountInfo = SAStackManager.get<UIPageMap_Encount.EncountInfo>();

		string areaName = string.Empty;
		if (_encountInfo._reidJoinflg)
		{
			// 救援に参加する
			API_maingame_getQuestDetail.result detail = SAStackManager.get<API_maingame_getQuestDetail.result>();
			// The pushed detail is used only if it belongs to the selected quest, so a stale
			// detail from another quest is ignored.
			if (detail != null && detail.QUEST_ID == _encountInfo._selectQuestID)
			{
				areaName = detail.AREA_NAME;
				_useAp = detail.USE_AP;
			}
		}
		else
		{
			API_maingame_getMapInfo.areaDict areaDict = SAStackManager.get<API_maingame_getMapInfo.areaDict>();
			API_maingame_getEventAreaInfo.areaDict eventAreaDict = SAStackManager.get<API_maingame_getEventAreaInfo.areaDict>();
			// When both dictionaries are on the stack, the normal map one is used and the event
			// one is ignored.
			if (areaDict != null)
			{
				API_maingame_getMapInfo.areaInfo info = areaDict.areaList.Find(a => a.QUEST_AREA_CODE == _encountInfo._selectAreaCode);
				if (info != null)
				{
					areaName = info.QUEST_AREA_NAME;
					_useAp = info.USE_AP;
				}
			}
			else if (eventAreaDict != null)
			{
				API_maingame_getEventAreaInfo.areaInfo info = eventAreaDict.areaList.Find(a => a.QUEST_AREA_CODE == _encountInfo._selectAreaCode);
				if (info != null)
				{
					areaName = info.QUEST_AREA_NAME;
					_useAp = info.USE_AP;
				}
			}
		}

		int blankIndex = areaName.IndexOf("_");
		// Only the first underscore is turned into a space, as on the battle detail page; an empty
		// name stays empty.
		_labelPlaceName.text = (blankIndex > 0) ? areaName.Substring(0, blankIndex) + " " + areaName.Substring(blankIndex + 1) : areaName;
		_labelApCount.text = _useAp.ToString();
		_labelDeckNo.text = AccountManager.activeDeck.ToString();

		SetInitComplete();
	}

	protected override void UIButtonClicked(UIButton btn)
	{
		switch (btn.name)
		{
			case "btStartBattle":
				// APが足りなければ出撃できない
				UIPageMap_Base mapPage = SAStackManager.get<UIPageMap_Base>();
				// The AP check is skipped when no map page is on the stack, and the quest is then
				// started without it.
				if (mapPage != null && mapPage.NowAp < _useAp)
				{
					UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "AP不足", "APが足りません\n\n必要AP : " + _useAp + "\n現在のAP : " + mapPage.NowAp);
					break;
				}
				StartQuest();
				break;

			case "btBack":
				OwnerScreenManager.BackPage();
				break;
		}
	}

	/// <summary>
	/// クエスト開始
	/// </summary>
	private void StartQuest()
	{
		Dictionary<string, string> paramList = new Dictionary<string, string>(){
			{ "area_code", _encountInfo._selectAreaCode.ToString() },
			{ "type_code", _encountInfo._mode.ToString() },
			{ "deck_code", AccountManager.activeDeck.ToString() },
		};
		if (_encountInfo._reidJoinflg)
		{
			// Only a raid join sends quest_id, naming the existing battle to join.
			paramList.Add("quest_id", _encountInfo._selectQuestID.ToString());
		}
		AppPageBaseCallWebAPI(DRWwwManager.API.MAINGAME_START_QUEST, paramList);
	}

	protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
	{
		switch (handle.APICode)
		{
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
				// On error the dialog's return value is what the caller gets.
				return UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "エラー", "クエストを開始できませんでした\n(" + _startQuestResult.errorCode + ")");
		}
		return false;
	}
}
