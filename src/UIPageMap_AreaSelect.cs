/*
 * Lists the quests in one area, using either map area data or event area data from the stack; map
 * data wins when both are present. setup loads two cell prefabs, builds one cell per quest, names
 * each cell's button btArea_ plus the area code, and completes init. A click copies the chosen
 * cell's area info into the stacked EncountInfo and opens the encounter page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// エリア内のクエスト選択 (マップのエリア、またはイベントのエリア)
/// </summary>
public class UIPageMap_AreaSelect : UIPageAppBase
{
	[SerializeField]
	private UILabel _labelAreaName;
	[SerializeField]
	private UIGrid _gridRoot;
	[SerializeField]
	private UIScrollView _scrollView;

	private API_maingame_getMapInfo.areaDict _areaDict;
	private API_maingame_getEventAreaInfo.areaDict _eventAreaDict;

	protected override void UIInit()
	{
		_areaDict = SAStackManager.get<API_maingame_getMapInfo.areaDict>();
		_eventAreaDict = SAStackManager.get<API_maingame_getEventAreaInfo.areaDict>();

		StartCoroutine(setup());
	}

	private IEnumerator setup()
	{
		SACB_GetObjectRequest("RES_ID_UIOBJECTMAP_AREASELECTCELL", typeof(GameObject));
		SACB_GetObjectRequest("RES_ID_UIOBJECTMAP_CRYSTALAREASELECTCELL", typeof(GameObject));
		while (!SACB_IsPrefabLoadEnd()) yield return 0;

		if (_areaDict != null)
		{
			_labelAreaName.text = getAreaNameSplit(_areaDict.QUEST_AREA_GROUP_NAME);
			// 前のクエストをクリアすると次のクエストが選べる
			bool beforeIsClear = true;
			foreach (API_maingame_getMapInfo.areaInfo info in _areaDict.areaList)
			{
				// Crystal areas use their own cell and skip the clear-order lock.
				if (_areaDict.AREA_TYPE == SQuestManager.MapAreaType.Crystal)
				{
					GameObject go = CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJECTMAP_CRYSTALAREASELECTCELL"), _gridRoot.transform);
					UIObjectMap_CrystalAreaSelectCell cell = go.GetComponent<UIObjectMap_CrystalAreaSelectCell>();
					cell.SetData(info, _areaDict);
					setCellButtonName(go, info.QUEST_AREA_CODE);
				}
				else
				{
					GameObject go = CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJECTMAP_AREASELECTCELL"), _gridRoot.transform);
					UIObjectMap_AreaSelectCell cell = go.GetComponent<UIObjectMap_AreaSelectCell>();
					cell.SetData(info);
					if (!beforeIsClear)
					{
						cell.SetDisable();
					}
					beforeIsClear = (info.IS_CLEAR == 1);
					setCellButtonName(go, info.QUEST_AREA_CODE);
				}
			}
		}
		else if (_eventAreaDict != null)
		{
			_labelAreaName.text = getAreaNameSplit(_eventAreaDict.QUEST_AREA_GROUP_NAME);
			bool beforeIsClear = true;
			foreach (API_maingame_getEventAreaInfo.areaInfo info in _eventAreaDict.areaList)
			{
				GameObject go = CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJECTMAP_AREASELECTCELL"), _gridRoot.transform);
				UIObjectMap_AreaSelectCell cell = go.GetComponent<UIObjectMap_AreaSelectCell>();
				cell.SetData(info);
				if (!beforeIsClear)
				{
					cell.SetDisable();
				}
				beforeIsClear = (info.IS_CLEAR == 1);
				setCellButtonName(go, info.QUEST_AREA_CODE);
			}
		}
		else
		{
			AppDebug.LogError("エリア情報=NULL");
		}

		// Also reached when neither data source was found, so init still completes with an empty
		// list.
		updateButtonDelegate();
		_gridRoot.Reposition();
		_scrollView.ResetPosition();

		SetInitComplete();
	}

	/// <summary>
	/// セルのボタンの名前をエリアコードにする (btArea_エリアコード)
	/// </summary>
	private void setCellButtonName(GameObject cell, int areaCode)
	{
		// Inactive children are searched too; a cell without a button keeps its name.
		UIButton button = cell.GetComponentInChildren<UIButton>(true);
		if (button != null)
		{
			button.name = "btArea_" + areaCode;
		}
	}

	private string getAreaNameSplit(string baseName)
	{
		string areaName = baseName ?? string.Empty;
		// Only the first underscore becomes a space, and only if it is not the first character.
		// For example, "A_B_C" gives "A B_C", and "_A" stays unchanged.
		int index = areaName.IndexOf("_");
		if (0 < index)
		{
			areaName = areaName.Substring(0, index) + " " + areaName.Substring(index + 1);
		}
		return areaName;
	}

	protected override void UIButtonClicked(UIButton btn)
	{
		if (btn.name == "btBack")
		{
			OwnerScreenManager.BackPage();
			return;
		}

		UIPageMap_Encount.EncountInfo encountInfo = SAStackManager.get<UIPageMap_Encount.EncountInfo>();
		if (encountInfo == null)
		{
			AppDebug.LogError("EncountInfo=NULL");
			return;
		}

		// The crystal cell is checked first. For a normal cell, map info wins over event info. A
		// button in neither kind of cell returns without opening a page.
		UIObjectMap_CrystalAreaSelectCell crystalCell = btn.GetComponentInParent<UIObjectMap_CrystalAreaSelectCell>();
		UIObjectMap_AreaSelectCell cell = btn.GetComponentInParent<UIObjectMap_AreaSelectCell>();
		if (crystalCell != null)
		{
			encountInfo.UpdateEncountInfo(crystalCell.AreaInfo);
		}
		else if (cell != null && cell.AreaInfo != null)
		{
			encountInfo.UpdateEncountInfo(cell.AreaInfo);
		}
		else if (cell != null && cell.EventAreaInfo != null)
		{
			encountInfo.UpdateEncountInfo(cell.EventAreaInfo);
		}
		else
		{
			return;
		}

		// 選んだクエストの詳細へ
		encountInfo._reidJoinflg = false;
		// The join flag is cleared and the info is put back on the stack before the encounter page
		// opens.
		SAStackManager.set<UIPageMap_Encount.EncountInfo>(encountInfo);
		OwnerScreenManager.PageOpen("RES_ID_UIPageMap_Encount", true);
	}
}
