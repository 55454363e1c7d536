/*
 * Lists the battles the player has been invited to, and each entry leads to the battle detail page
 * as a rescuer. UIInit starts loading the cell prefab and calls the invite list API at the same
 * time. So createList waits again for the prefab before it builds one cell per invite. A cell
 * press stores the chosen quest in the shared EncountInfo and opens UIPageMap_BattleDetail, which
 * reads it back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// マルチプレイ: 招待されているバトルの一覧 (選ぶとバトル詳細から救援に参加する)
/// </summary>
public class UIPageMap_Multi : UIPageAppBase
{
	[SerializeField]
	private UIGrid _gridRoot;
	[SerializeField]
	private UIScrollView _scrollView;
	[SerializeField]
	private UILabel _descriptionLabel;

	private API_maingame_getRequestForInviteList.result _inviteListResult;

	protected override void UIInit()
	{
		// Init completes once the prefab is loaded, independently of when the API answers.
		StartCoroutine(setup());

		Dictionary<string, string> paramList = new Dictionary<string, string>();
		AppPageBaseCallWebAPI(DRWwwManager.API.MAINGAME_GET_REQUESTFORINVITELIST, paramList);
	}

	private IEnumerator setup()
	{
		SACB_GetObjectRequest("RES_ID_UIOBJECTMAP_RAIDFRIENDCELL", typeof(GameObject));
		while (!SACB_IsPrefabLoadEnd()) yield return 0;

		SetInitComplete();
	}

	protected override void AppPageBaseAPICallback(APICallHandler handle, DRWwwBase.Header header)
	{
		switch (handle.APICode)
		{
			case DRWwwManager.API.MAINGAME_GET_REQUESTFORINVITELIST:
				_inviteListResult = header.getResult<API_maingame_getRequestForInviteList.result>();
				StartCoroutine(createList());
				break;
		}
	}

	private IEnumerator createList()
	{
		while (!SACB_IsPrefabLoadEnd()) yield return 0;

		foreach (API_maingame_getRequestForInviteList.requestForInviteList invite in _inviteListResult.requestForInviteList)
		{
			// 招待してくれたユーザーのバトルを救援セルで出す
			API_maingame_getAreaInfo.coopUserInfo info = new API_maingame_getAreaInfo.coopUserInfo();
			info.QUEST_ID = invite.QUEST_ID;
			info.USER_ID = invite.INVITE_FROM_USER_ID;
			info.USER_NAME = invite.INVITE_FROM_USER_NAME;
			info.USER_ICON = invite.INVITE_FROM_USER_ICON_FILE_PATH;
			// INVITE_DIV 2 maps to Friend, and every other value maps to Helper.
			info.USER_TYPE = (invite.INVITE_DIV == 2) ? SQuestManager.MapFriendType.Friend : SQuestManager.MapFriendType.Helper;
			if (invite.questInfo != null)
			{
				info.BOSS_CHARA_NAME = invite.questInfo.BOSS_CHARA_NAME;
				info.COOPERATION_USER_CNT = invite.questInfo.COOPERATION_USER_CNT;
				info.MAX_HP = invite.questInfo.MAX_HP;
				System.DateTime endDate;
				if (System.DateTime.TryParse(invite.questInfo.DISAPPEARANCE_DATE, out endDate))
				{
					// Whole seconds from now until the parsed end time; it stays unset when there
					// is no questInfo or the date fails to parse.
					info.DISAPPEARANCE_SEC = (int)(endDate - System.DateTime.Now).TotalSeconds;
				}
			}

			GameObject go = CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJECTMAP_RAIDFRIENDCELL"), _gridRoot.transform);
			go.GetComponent<UIObjectMap_RaidFriendCell>().SetData(info);
			// Every cell shares this name so that UIButtonClicked routes all of them to the
			// btJoinRaid case.
			go.name = "btJoinRaid";
		}

		_descriptionLabel.text = (_inviteListResult.requestForInviteList.Count > 0) ? "招待されているバトル" : "招待されているバトルはありません";

		updateButtonDelegate();
		// Grid layout and scroll reset run after all cells are added so the list starts at the top
		// with final positions.
		_gridRoot.Reposition();
		_scrollView.ResetPosition();
	}

	protected override void UIButtonClicked(UIButton btn)
	{
		switch (btn.name)
		{
			case "btJoinRaid":
				UIObjectMap_RaidFriendCell cell = btn.GetComponent<UIObjectMap_RaidFriendCell>();
				UIPageMap_Encount.EncountInfo encountInfo = SAStackManager.get<UIPageMap_Encount.EncountInfo>();
				encountInfo._reidJoinflg = true;
				// BattleDetail prefers a non-zero _selectQuestID, so the invited quest is the one
				// it loads.
				encountInfo._selectQuestID = cell.CoopInfo.QUEST_ID;
				SAStackManager.set<UIPageMap_Encount.EncountInfo>(encountInfo);
				OwnerScreenManager.PageOpen(UIPageMap_BattleDetail.RES_ID, true);
				break;

			case "btBack":
				OwnerScreenManager.BackPage();
				break;
		}
	}
}
