/*
 * Describes one skill for a battle character to run and creates the component that runs it. Three
 * constructors cover three cases: a given skill; a counter built from a single effect; and a
 * subclass path that supplies the skill later through SetSkInfo, with the attack motion turned
 * off. IsLogAction maps the skill category to a battle-log kind. IsCanRequest checks that a skill
 * has at least one effect before it is requested.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スキル実行 (攻撃・必殺技・カウンター) のリクエスト
/// </summary>
public class MGActionRequest_SkillExecute : MGActionBase.RequestBase
{
	private API_maingame_startQuest.skillInfo _skInfo;
	private bool _isCounter = false;
	private bool _isMotion = true;

	/// <summary>
	/// スキルを実行する
	/// </summary>
	public MGActionRequest_SkillExecute(MGChrParam owner, API_maingame_startQuest.skillInfo skInfo)
	{
		_ownerPrm = owner;
		_skInfo = skInfo;
	}

	/// <summary>
	/// カウンター (スキル効果ひとつを通常攻撃として返す)
	/// </summary>
	public MGActionRequest_SkillExecute(MGChrParam owner, API_maingame_startQuest.skillEffectInfo counterEffect)
	{
		_ownerPrm = owner;
		_isCounter = true;

		// カウンターは攻撃してきた相手への単発の攻撃
		API_maingame_startQuest.skillEffectInfo atkEffect = new API_maingame_startQuest.skillEffectInfo();
		atkEffect.SKILL_EFFECT_CODE = counterEffect.SKILL_EFFECT_CODE;
		atkEffect.SKILL_EFFECT_NAME = counterEffect.SKILL_EFFECT_NAME;
		atkEffect.SKILL_EFFECT_DIV = (int)MGDef.SKILL_EFFECT_DIV.ATTACK_1;
		// A zero or negative ATK_PCT falls back to 100. An effect with 0 counters at 100 percent,
		// while one with 150 keeps 150.
		atkEffect.ATK_PCT = counterEffect.ATK_PCT > 0 ? counterEffect.ATK_PCT : 100;
		atkEffect.TARGET_DIV = (int)MGDef.TARGET_DIV.ENEMY_1;
		atkEffect.TARGET_COUNT = 1;
		atkEffect.OPT_1 = 1;

		// The wrapping skill gets code 0, category NONE, level 1 of 1 and empty strings rather
		// than nulls, and its only effect is the single attack built above.
		_skInfo = new API_maingame_startQuest.skillInfo();
		_skInfo.SKILL_CODE = 0;
		_skInfo.SKILL_DIV = (int)MGDef.SKILL_MASTER_DIV.NONE;
		_skInfo.SKILL_NAME = "カウンター";
		_skInfo.SKILL_EFFECT_DETAIL = string.Empty;
		_skInfo.MAX_LEVEL = 1;
		_skInfo.NOW_LEVEL = 1;
		_skInfo.WAKE_EFFECT_CODE = string.Empty;
		_skInfo.skillEffectList = new List<API_maingame_startQuest.skillEffectInfo>();
		_skInfo.skillEffectList.Add(atkEffect);
	}

	/// <summary>
	/// スキル情報は後から SetSkInfo で渡す (スペシャルコンボ。モーションは呼び出し側で再生する)
	/// </summary>
	protected MGActionRequest_SkillExecute(MGChrParam owner)
	{
		// _skInfo stays null until the subclass calls SetSkInfo, so SKInfo and IsLogAction must
		// not be used before that.
		_ownerPrm = owner;
		_isMotion = false;
	}

	/// <summary>
	/// 実行するスキル
	/// </summary>
	public API_maingame_startQuest.skillInfo SKInfo { get { return _skInfo; } }

	/// <summary>
	/// カウンターによる実行 (カウンターを返さない)
	/// </summary>
	public bool IsCounter { get { return _isCounter; } }

	/// <summary>
	/// 攻撃モーションを再生する
	/// </summary>
	public bool IsMotion { get { return _isMotion; } }

	protected void SetSkInfo(API_maingame_startQuest.skillInfo skInfo)
	{
		_skInfo = skInfo;
		// A missing WAKE_EFFECT_CODE becomes an empty string; this changes the object that was
		// passed in.
		if (_skInfo.WAKE_EFFECT_CODE == null)
		{
			_skInfo.WAKE_EFFECT_CODE = string.Empty;
		}
	}

	/// <summary>
	/// 実行できるスキルか (効果を持つ)
	/// </summary>
	public static bool IsCanRequest(API_maingame_startQuest.skillInfo info)
	{
		// The checks stop at the first failure, so null info or a null effect list returns false
		// without throwing, and an empty list also counts as not runnable.
		return info != null && info.skillEffectList != null && info.skillEffectList.Count > 0;
	}

	public override MGDef.ATTACKLOG IsLogAction(MGChrParam owner)
	{
		// This check must come before the switch: counters also carry category NONE and would
		// otherwise be logged as a normal attack.
		if (_isCounter)
		{
			return MGDef.ATTACKLOG.NONE;
		}
		switch (_skInfo.SKILL_DIV)
		{
			case (int)MGDef.SKILL_MASTER_DIV.NONE:
				return MGDef.ATTACKLOG.NORMAL_ATTACK;
			case (int)MGDef.SKILL_MASTER_DIV.SPECIAL:
				return MGDef.ATTACKLOG.SPECIAL_ATTACK;
			case (int)MGDef.SKILL_MASTER_DIV.SHAPE_CHANGE:
				return MGDef.ATTACKLOG.CHANGE;
		}
		// Categories other than the three listed are not logged.
		return MGDef.ATTACKLOG.NONE;
	}

	public override MGActionBase Create(GameObject owner)
	{
		return owner.AddComponent<MGAction_SkillExecute>();
	}
}
