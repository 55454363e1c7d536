/*
 * Fills one skill row from a skill type and optional skill info. The type picks the icon sprite
 * and the name color; a null info greys the row and blanks its labels.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;
	
public class UIObjCommon_SkillInfoCell : SACustomBehaviour {

	/// <summary>
	/// Name colors keyed by skill type; a type without an entry throws on lookup when a skill name
	/// is present.
	/// </summary>
	Dictionary<int, Color> SKILL_COLOR = new Dictionary<int, Color>
	{
		//1=武器、2=謎道具、3=リーダー
		{ 1, new Color(	0.333333f,	0.890196f,	0.929412f)	},
		{ 2, new Color(	0f,			1f,			0.007843f)	},
		{ 3, new Color(	0.894118f,	0f,			0.686275f)	},
	};

	[SerializeField]
	UISprite _sprBg;
	[SerializeField]
	UISprite _sprSkillIcon;
	[SerializeField]
	UILabel _labelName;
	[SerializeField]
	UISprite _sprLv;
	[SerializeField]
	UILabel _labelLv;
	[SerializeField]
	UILabel _labelDetail;
	API_item_getList.skillInfo _skillInfo;

	public void SetData( int skillType,API_item_getList.skillInfo info)
	{
		AppDebug.Log ("_skillInfo = " + _skillInfo);
		_skillInfo = info;

		AppDebug.Log ("skillType = " + skillType);

		// e.g. skillType 2 gives "CharaFormationScreen_ico_skill_02"; the icon is set even for an
		// empty slot.
		_sprSkillIcon.spriteName = "CharaFormationScreen_ico_skill_" + string.Format("{0:D2}",skillType);
		if (_skillInfo == null) {
			_sprBg.color = Color.gray;
			_sprSkillIcon.color = Color.gray;
			_sprLv.color = Color.gray;
			_labelName.text = string.Empty;
			_labelLv.text = string.Empty;
			_labelDetail.text = string.Empty;
			return;
		}
		// Colors go back to white because the same cell may have been greyed by an earlier call
		// with null info.
		_sprBg.color = Color.white;
		_sprSkillIcon.color = Color.white;
		_sprLv.color = Color.white;

		AppDebug.Log ("_skillInfo.SKILL_NAME = " + _skillInfo.SKILL_NAME);
		if (_skillInfo.SKILL_NAME != null ){
			_labelName.text = _skillInfo.SKILL_NAME;
			_labelName.color = SKILL_COLOR[skillType];

			AppDebug.Log ("SKILL_COLOR[" + skillType +"] = " + SKILL_COLOR[skillType]);

		}
		AppDebug.Log ("_skillInfo.LEVEL = " + _skillInfo.LEVEL);
		_labelLv.text = _skillInfo.LEVEL.ToString ();
		AppDebug.Log ("_skillInfo.SKILL_EFFECT_DETAIL = " + _skillInfo.SKILL_EFFECT_DETAIL);
		// A null detail leaves the label's previous text in place.
		if (_skillInfo.SKILL_EFFECT_DETAIL != null) {
			_labelDetail.text = _skillInfo.SKILL_EFFECT_DETAIL;
		}
	}

}
