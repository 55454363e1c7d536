/*
 * Page that lists battle evaluation conditions. UIInit reads two SAStackManager values, the list
 * kind and whether to show the button area, then builds the title and a bulleted list from a fixed
 * table. The close button returns to the previous page.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// バトル評価の一覧 (評価の条件)。
/// SAStackManager の STACK_EVALUATION_INFO_TYPE (INFO_TYPE) で一覧を選び、STACK_EVALUATION_BTN_ENABLE でボタンを出す
/// </summary>
public class UIPageCommon_EvaluationList : UIPageAppBase
{
	/// <summary>
	/// 評価の種類
	/// </summary>
	public enum INFO_TYPE
	{
		NORMAL,
		RAID,
		EVENT,
	}

	/// <summary>
	/// 種類ごとの評価の条件
	/// </summary>
	static readonly Dictionary<INFO_TYPE, string[]> EVALUATION_LIST = new Dictionary<INFO_TYPE, string[]>()
	{
		{ INFO_TYPE.NORMAL,	new string[]{ "あきらめない", "コンボ数４０以上", "連続キャンセル５回以上" } },
		{ INFO_TYPE.RAID,	new string[]{ "あきらめない", "コンボ数４０以上", "連続キャンセル５回以上", "ダメージ貢献１０％以上" } },
		{ INFO_TYPE.EVENT,	new string[]{ "あきらめない", "コンボ数４０以上", "連続キャンセル５回以上" } },
	};

	[SerializeField] UILabel _labelTitle;
	[SerializeField] UILabel _labelList;
	[SerializeField] GameObject _goButtonRoot;

	protected override void UIInit()
	{
		INFO_TYPE infoType = INFO_TYPE.NORMAL;
		object type = SAStackManager.get("STACK_EVALUATION_INFO_TYPE");
		// A missing value or one of another type falls back to NORMAL.
		if (type is INFO_TYPE)
		{
			infoType = (INFO_TYPE)type;
		}
		object btnEnable = SAStackManager.get("STACK_EVALUATION_BTN_ENABLE");
		// The buttons show only when the stacked value is the bool true; a missing or non-bool
		// value hides them.
		_goButtonRoot.SetActive(btnEnable is bool && (bool)btnEnable);

		_labelTitle.text = infoType == INFO_TYPE.RAID ? "レイドバトル評価" : "バトル評価";
		_labelList.text = string.Empty;
		// Each condition becomes a line "・condition" ending in a newline; NORMAL gives three
		// lines.
		foreach (string evaluation in EVALUATION_LIST[infoType])
		{
			_labelList.text += "・" + evaluation + "\n";
		}
		SetInitComplete();
	}

	protected override void UIButtonClicked(UIButton btn)
	{
		if (btn.name == "btClose")
		{
			OwnerScreenManager.BackPage();
		}
	}
}
