/*
 * Shows a quest area in two labels by splitting QUEST_AREA_NAME at underscores: the first part is
 * the area and the second the title.
 */
using WeldaNex;
using UnityEngine;

/// <summary>
/// シナリオ選択した時の一つ一つのセル
/// </summary>
public class UIObjOther_ScenarioConfirmationCell : SACustomBehaviour
{
	[SerializeField]
	private UILabel	_areaLabel;
	[SerializeField]
	private UILabel	_titleLabel;
	
	private API_user_getClearQuestInfo.questAreaInfo	_questAreaInfo;

	public API_user_getClearQuestInfo.questAreaInfo	QuestAreaInfo
	{
		get
		{
			return _questAreaInfo;
		}
	}

	public void SetData(API_user_getClearQuestInfo.questAreaInfo setInfo)
	{
		_questAreaInfo	= setInfo;
		
		if(setInfo.QUEST_AREA_NAME == null)
		{
			AppDebug.LogError("QUEST_AREA_NAME=NULL");
			return ;
		}
		// For example, "A_B_C" sets area A and title B. A name with no underscore logs an error
		// and leaves both labels unchanged, although the info is already stored.
		string[] strList = setInfo.QUEST_AREA_NAME.Split('_');
		if(strList.Length < 2)
		{
			AppDebug.LogError("strList=NULL");
			return ;
		}
		
		_areaLabel.text = strList[0];
		_titleLabel.text = strList[1];
	}
}
