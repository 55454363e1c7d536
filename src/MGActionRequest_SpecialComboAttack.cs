/*
 * Builds the skill request for a special combo attack. The constructor takes the attacker list,
 * makes its first entry the owner and creates a one-level skill with a single attack effect. That
 * skill's name and wake effect code come from a static table keyed by combo type. The static
 * constructor fills the table before any instance is built. The request logs itself as a special
 * combo and attaches the matching action component to the owner's GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スペシャルコンボ攻撃Request
/// </summary>
public class MGActionRequest_SpecialComboAttack : MGActionRequest_SkillExecute
{
	/// <summary>
	/// Filled once by the static constructor with eight combo types; any other type has no entry.
	/// </summary>
	private static Dictionary<MGDef.UNIT_SPECIAL_COMBO_ATTACK, spComboInfo> spDic;

	//攻撃者リストBackup用
	public List<MGChrParam> _paramList;
	public MGDef.UNIT_SPECIAL_COMBO_ATTACK _spCombo;

	/// <summary>
	/// paramList needs at least one element, because its first entry goes to the base as owner; an
	/// empty list throws before the body runs.
	/// </summary>
	public MGActionRequest_SpecialComboAttack(List<MGChrParam> paramList, MGDef.UNIT_SPECIAL_COMBO_ATTACK spCombo)
		: base(paramList[0])
	{
		// The whole attacker list is kept, not only the owner passed to the base.
		_paramList = paramList;
		_spCombo = spCombo;

		API_maingame_startQuest.skillInfo cntSkill = new API_maingame_startQuest.skillInfo();
		cntSkill.SKILL_CODE = 0;
		cntSkill.SKILL_DIV = 1;
		// Indexing spDic throws KeyNotFoundException for a combo type the static constructor did
		// not add; for FLARE this gives the name "LV2 フレア".
		cntSkill.SKILL_NAME = spDic[spCombo].Name;
		cntSkill.SKILL_EFFECT_DETAIL = "フィニッシュブローの連続による複合攻撃";
		cntSkill.MAX_LEVEL = 1;
		cntSkill.NOW_LEVEL = 1;
		cntSkill.skillEffectList = new List<API_maingame_startQuest.skillEffectInfo>();
		// For FLARE this is "EF3003", taken from the same table entry as the name.
		cntSkill.WAKE_EFFECT_CODE = spDic[spCombo].EffCode;

		// The only effect in the skill, with fixed values that do not depend on the combo type.
		API_maingame_startQuest.skillEffectInfo cntEffect = new API_maingame_startQuest.skillEffectInfo();
		cntEffect.SKILL_EFFECT_CODE = 0;
		cntEffect.SKILL_EFFECT_NAME = "攻撃";
		cntEffect.SKILL_EFFECT_DIV = 2;
		cntEffect.ATK_PCT = 400;
		cntEffect.DEF_PCT = 0;
		cntEffect.SPD_PCT = 0;
		cntEffect.CRIT_PCT = 0;
		cntEffect.REGIST_PCT = 0;
		cntEffect.HP_PLUS = 0;
		cntEffect.HP_PCT = 0;
		cntEffect.TARGET_DIV = 1;
		cntEffect.TARGET_COUNT = 5;
		cntEffect.TARGET_ATTRIBUTE = 0;
		cntEffect.OPT_1 = 0;
		cntEffect.FINISH_TIMING_DIV = 0;
		cntEffect.EFFECT_TURN = 0;
		cntSkill.skillEffectList.Add(cntEffect);
		// Passes the finished skill, with its one effect, to the base request.
		base.SetSkInfo(cntSkill);
	}

	static MGActionRequest_SpecialComboAttack()
	{
		// The table is built in a local and assigned at the end, so spDic is never seen half
		// filled; Dictionary.Add throws on a duplicate key.
		Dictionary<MGDef.UNIT_SPECIAL_COMBO_ATTACK, spComboInfo> tmp = new Dictionary<MGDef.UNIT_SPECIAL_COMBO_ATTACK, spComboInfo>();
		tmp.Add(MGDef.UNIT_SPECIAL_COMBO_ATTACK.WAVE, new spComboInfo("LV1 ウェーブ", "EF3005G", 1));
		tmp.Add(MGDef.UNIT_SPECIAL_COMBO_ATTACK.BLAZE, new spComboInfo("LV1 ブレイズ", "EF2023G", 1));
		tmp.Add(MGDef.UNIT_SPECIAL_COMBO_ATTACK.STORM, new spComboInfo("LV1 ストーム", "EF3004", 1));
		tmp.Add(MGDef.UNIT_SPECIAL_COMBO_ATTACK.EARTH_BREAK, new spComboInfo("LV1 アースブレイク", "EF2024G", 1));
		tmp.Add(MGDef.UNIT_SPECIAL_COMBO_ATTACK.SPLASH_BOM, new spComboInfo("LV2 スプラッシュボム", "EF3010", 2));
		tmp.Add(MGDef.UNIT_SPECIAL_COMBO_ATTACK.FLARE, new spComboInfo("LV2 フレア", "EF3003", 2));
		tmp.Add(MGDef.UNIT_SPECIAL_COMBO_ATTACK.THUNDER_BREAK, new spComboInfo("LV2 サンダーブレイク", "EF3007", 2));
		tmp.Add(MGDef.UNIT_SPECIAL_COMBO_ATTACK.ABSOLUTE_CORE, new spComboInfo("LV2 アブソリュートコア", "EF3011", 2));

		spDic = tmp;
	}

	/// <summary>
	/// Returns SPECIAL_COMBO whatever owner is passed.
	/// </summary>
	public override MGDef.ATTACKLOG IsLogAction(MGChrParam owner)
	{
		AppDebug.LogWarning("スペシャルコンボの値を返却");
		return MGDef.ATTACKLOG.SPECIAL_COMBO;
	}

	/// <summary>
	/// Each call adds a new MGAction_SpecialComboAttack component to the given object.
	/// </summary>
	public override MGActionBase Create(GameObject owner)
	{
		return owner.AddComponent<MGAction_SpecialComboAttack>();
	}


	/// <summary>
	/// スペシャルコンボ名などを保存するクラス
	/// </summary>
	class spComboInfo
	{
		public spComboInfo(string name, string effectCode, int level)
		{
			Name = name;
			EffCode = effectCode;
			Level = level;
		}

		/// <summary>
		/// スペシャルコンボ名取得
		/// </summary>
		public string Name { get; private set; }
		/// <summary>
		/// エフェクトコード取得
		/// </summary>
		public string EffCode { get; private set; }
		/// <summary>
		/// スペシャルコンボレベル取得
		/// </summary>
		public int Level { get; private set; }
	}
}
