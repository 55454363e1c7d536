/*
 * Adapts library skill data to the base cell's item skill format, copying the division, name and
 * effect text and fixing the level and max level at 1.
 */
using UnityEngine;

/// <summary>
/// キャラ詳細画面のスキル情報セルクラス
/// </summary>
public class UIPageLibrary_SkillInfoCell : UIObjCommon_SkillInfoCell
{
	public void SetData(API_library_getList.skillInfo info)
	{
		API_item_getList.skillInfo temp = new API_item_getList.skillInfo ();

		temp.LEVEL = 1;
		temp.MAX_LEVEL = 1;

		temp.SKILL_DIV = info.SKILL_DIV;
		temp.SKILL_EFFECT_DETAIL = info.SKILL_EFFECT_DETAIL;
		temp.SKILL_NAME = info.SKILL_NAME;

		SetData (temp.SKILL_DIV, temp);
	}
}
