/*
 * Holds one skill effect ready to run: its user, its skill data and its target list. Setup checks
 * the use condition and picks targets through the battle, except for FOLLOW effects, whose targets
 * the caller passes to SetTargetFromList. Both paths drop targets that are immune to the effect's
 * kind. ExecuteInstante then applies the effect to each living target, either at once (SP,
 * healing, removals) or by attaching it as a lasting effect. IsAttackSkill and
 * IsLifeStillSkill_Instante let callers tell which effects belong to the attack itself.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スキル効果ひとつ分の実行情報 (対象の決定と、攻撃以外の効果の即時実行)
/// </summary>
public class MGSkillExecuteInfo
{
	/// <summary>
	/// スキル効果区分ごとの表示用の語 (スキルアイコンの説明)
	/// </summary>
	public static readonly Dictionary<int, string> SKILL_WORD_DATA = new Dictionary<int, string>()
	{
		{ ( int )MGDef.SKILL_EFFECT_DIV.ATTACK_1,					"連撃" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.ATTACK_ALL,					"連撃" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.BUF,						"アップ" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.DEBUF,						"ダウン" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.RECOVER_AMPLIFICATION,		"回復効果増加" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_STUN,			"行動停止" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_POISON,			"毒" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_SLEEP,			"眠り" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_RECOVERRY_FAIL,	"回復阻害" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_NARROW_RANGE,	"近距離攻撃不可" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.RESURRECTION,				"復活" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.PROTECTION,					"防壁" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.MISS,						"回避" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.ERACE_WEAK_ATTRIBUTE,		"弱点属性無効" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.ATTRIBUTE_GROW,				"弱点属性強化" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.ATTRIBUTE_REDUCE,			"耐性属性強化" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.ATTRIBUTE_CHANGE_ALL,		"属性効果変化" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.LIFE_STEAL,					"ライフ吸収" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.LIFE_RECOVER,				"生命力回復" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.COUNTER,					"カウンター" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.CRITICAL_ABSOLUTE,			"必ずクリティカル" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.DAMAGE_HP_RATE,				"HP比例ダメージアップ" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.DAMAGE_REDUCE,				"ダメージ軽減" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.PASSING_DIV10,				"バフ無効" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.ERACE_DIV10,				"バフ解除" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.PASSING_DIV20,				"状態異常無効" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.ERACE_DIV11,				"デバフ解除" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.PASSING_DIV11,				"デバフ無効" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.ERACE_DIV20,				"状態異常解除" },
		{ ( int )MGDef.SKILL_EFFECT_DIV.SUFFER_CRITICAL_RATE,		"被クリティカル率ダウン" },
	};

	private MGChrParam _ownerParam;
	private API_maingame_startQuest.skillInfo _skInfo;
	private API_maingame_startQuest.skillEffectInfo _skEffInfo;
	/// <summary>
	/// Starts empty, so a FOLLOW effect whose targets were never set, or one that failed Setup,
	/// affects no one.
	/// </summary>
	private List<MGChrParam> _targetList = new List<MGChrParam>();

	/// <summary>スキルの使用者</summary>
	public MGChrParam Attacker { get { return _ownerParam; } }

	/// <summary>スキル情報</summary>
	public API_maingame_startQuest.skillInfo SKInfo { get { return _skInfo; } }

	/// <summary>スキル効果情報</summary>
	public API_maingame_startQuest.skillEffectInfo SKEffInfo { get { return _skEffInfo; } }

	/// <summary>効果の対象</summary>
	public List<MGChrParam> TargetList { get { return _targetList; } }

	/// <summary>攻撃の対象に続く効果 (対象は攻撃の対象から)</summary>
	public bool IsTargetFollowAttack { get { return _skEffInfo.TARGET_DIV == ( int )MGDef.TARGET_DIV.FOLLOW; } }

	/// <summary>攻撃スキル</summary>
	public bool IsAttackSkill
	{
		get
		{
			// ATTACK_1 and ATTACK_ALL have no case of their own in ExecuteInstante.
			return _skEffInfo.SKILL_EFFECT_DIV == ( int )MGDef.SKILL_EFFECT_DIV.ATTACK_1 ||
				_skEffInfo.SKILL_EFFECT_DIV == ( int )MGDef.SKILL_EFFECT_DIV.ATTACK_ALL;
		}
	}

	/// <summary>この攻撃で与えたダメージから回復するライフ吸収</summary>
	public bool IsLifeStillSkill_Instante
	{
		// An instant life steal (EFFECT_TURN 0) is never attached by ExecuteInstante. Only a steal
		// that lasts some turns is stored on the target.
		get { return _skEffInfo.SKILL_EFFECT_DIV == ( int )MGDef.SKILL_EFFECT_DIV.LIFE_STEAL && _skEffInfo.EFFECT_TURN == 0; }
	}

	/// <summary>
	/// 生成。対象を決める (使用条件を満たさない効果は false)
	/// </summary>
	public bool Setup(MGChrParam owner, API_maingame_startQuest.skillInfo skInfo, API_maingame_startQuest.skillEffectInfo skEffInfo)
	{
		// The fields are stored before the condition check, so the properties are readable even
		// when Setup returns false.
		_ownerParam = owner;
		_skInfo = skInfo;
		_skEffInfo = skEffInfo;

		if (MGSkill.isConditionDivExec(owner, skEffInfo) == false) {
			return false;
		}

		// FOLLOW effects skip target search here. Their targets must come through
		// SetTargetFromList after the attack's targets are known.
		if (IsTargetFollowAttack == false) {
			// An owner holding TARGET_RANGE_MULTI widens the target search through the override
			// flag.
			bool rangeOveride = MGSkill.IsSkillHave(owner, MGDef.SKILL_EFFECT_DIV.TARGET_RANGE_MULTI);
			_targetList = RemoveDisableTarget(MGManager.Battle.getTargetList(owner, skEffInfo, rangeOveride));
		}

		return true;
	}

	/// <summary>
	/// 対象を直接指定する (攻撃の対象に続く効果)
	/// </summary>
	public void SetTargetFromList(List<MGChrParam> targetList)
	{
		// Immune targets are filtered out here too, so a FOLLOW buff skips targets that block
		// buffs.
		_targetList = RemoveDisableTarget(targetList);
	}

	/// <summary>
	/// 効果を受けない対象を除く
	/// </summary>
	private List<MGChrParam> RemoveDisableTarget(List<MGChrParam> list)
	{
		// Builds a new list in the original order, so the caller's list is never modified.
		List<MGChrParam> nList = new List<MGChrParam>();
		foreach (MGChrParam prm in list) {
			if (prm == null) {
				continue;
			}
			// BUF is blocked by PASSING_DIV10, DEBUF by PASSING_DIV11, and the five state errors
			// by PASSING_DIV20. Every other kind keeps the target.
			switch (_skEffInfo.SKILL_EFFECT_DIV) {
				case ( int )MGDef.SKILL_EFFECT_DIV.BUF:
					if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.PASSING_DIV10)) {
						continue;
					}
					break;
				case ( int )MGDef.SKILL_EFFECT_DIV.DEBUF:
					if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.PASSING_DIV11)) {
						continue;
					}
					break;
				case ( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_STUN:
				case ( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_POISON:
				case ( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_SLEEP:
				case ( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_RECOVERRY_FAIL:
				case ( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_NARROW_RANGE:
					if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.PASSING_DIV20)) {
						continue;
					}
					break;
			}
			nList.Add(prm);
		}
		return nList;
	}

	/// <summary>
	/// 攻撃以外の効果を実行する
	/// </summary>
	public void ExecuteInstante()
	{
		foreach (MGChrParam prm in _targetList) {
			// Targets that died after being chosen are skipped.
			if (prm.IsDead) {
				continue;
			}

			switch (_skEffInfo.SKILL_EFFECT_DIV) {
				// バフ
				case ( int )MGDef.SKILL_EFFECT_DIV.BUF:
					if (AddEffect(prm)) {
						prm.SetEffect("RES_ID_EF4007G", true);
					}
					break;

				// デバフ
				case ( int )MGDef.SKILL_EFFECT_DIV.DEBUF:
					if (AddEffect(prm)) {
						prm.SetEffect("RES_ID_EF4008G", true);
					}
					break;

				// ＳＰ増減 (ゲージ対象区分 1:ヒロイン)
				case ( int )MGDef.SKILL_EFFECT_DIV.RECOVER_AMPLIFICATION:
					// A gauge target of 1 adds SP at once as MaxSp × OPT_1 %, rounded up. For
					// example, MaxSp 250 with OPT_1 15 gives 37.5, so 38 SP. Any other gauge
					// target stores the effect instead.
					if (_skEffInfo.GAUGE_TARGET_DIV == 1) {
						prm.addSpGauge(( int )Mathf.Ceil(prm.MaxSp * _skEffInfo.OPT_1 * 0.01f));
						prm.SetEffect("RES_ID_EF4003G", true);
					} else {
						AddEffect(prm);
					}
					break;

				// 状態異常 (成功率 OPT_1 から対象の抵抗を引く)
				case ( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_STUN:
				case ( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_POISON:
				case ( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_SLEEP:
				case ( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_RECOVERRY_FAIL:
				case ( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_NARROW_RANGE:
					{
						SkillAffectedParam affPrm = MGSkill.getSkillAffectedParam(prm, _ownerParam);
						// The success rate is OPT_1 minus the target's resistance, compared with
						// an integer roll from 0 to 99. Rate 30 succeeds on rolls 0 to 30, which
						// is 31 of 100. A negative rate never succeeds, and a rate of 99 or more
						// always does.
						int rate = _skEffInfo.OPT_1 - affPrm.REGIST_PCT;
						if (rate >= Random.Range(0, 100)) {
							if (AddEffect(prm)) {
								prm.SetEffect("RES_ID_EF4008G", true);
							}
						}
					}
					break;

				// 生命力回復 (EFFECT_TURN 0 は即時回復: MaxHP x HP_PCT% + HP_PLUS)
				case ( int )MGDef.SKILL_EFFECT_DIV.LIFE_RECOVER:
					if (_skEffInfo.EFFECT_TURN == 0) {
						if (MGSkill.IsSkillHave(prm, MGDef.SKILL_EFFECT_DIV.STATE_ERROR_RECOVERRY_FAIL) == false) {
							// For example, MaxHp 1200, HP_PCT 10 and HP_PLUS 50 heal 120 + 50 =
							// 170. A target under recovery block gets nothing and no visual.
							prm.setCure(( int )(prm.MaxHp * _skEffInfo.HP_PCT * 0.01f) + _skEffInfo.HP_PLUS);
							prm.SetEffect("RES_ID_EF4002G", true);
						}
					} else {
						AddEffect(prm);
					}
					break;

				// 即時のライフ吸収は攻撃時に計算する
				case ( int )MGDef.SKILL_EFFECT_DIV.LIFE_STEAL:
					if (_skEffInfo.EFFECT_TURN != 0) {
						AddEffect(prm);
					}
					break;

				// バフ解除
				case ( int )MGDef.SKILL_EFFECT_DIV.ERACE_DIV10:
					// OPT_1 is passed through unchanged to the removal call. The visual plays even
					// if nothing was removed.
					prm.Skill.EraceAffectedSkill_DIV(( int )MGDef.SKILL_EFFECT_DIV.BUF, _skEffInfo.OPT_1);
					prm.SetEffect("RES_ID_EF4008G", true);
					break;

				// デバフ解除
				case ( int )MGDef.SKILL_EFFECT_DIV.ERACE_DIV11:
					prm.Skill.EraceAffectedSkill_DIV(( int )MGDef.SKILL_EFFECT_DIV.DEBUF, _skEffInfo.OPT_1);
					prm.SetEffect("RES_ID_EF4008G", true);
					break;

				// 状態異常解除
				case ( int )MGDef.SKILL_EFFECT_DIV.ERACE_DIV20:
					prm.Skill.EraceAffectedSkill_DIV20();
					prm.SetEffect("RES_ID_EF4008G", true);
					break;

				// 防壁・回避
				case ( int )MGDef.SKILL_EFFECT_DIV.PROTECTION:
				case ( int )MGDef.SKILL_EFFECT_DIV.MISS:
					// Visuals play only when the effect was actually attached.
					if (AddEffect(prm)) {
						prm.SetEffect("RES_ID_EF4009", true);
					}
					break;

				// カウンター
				case ( int )MGDef.SKILL_EFFECT_DIV.COUNTER:
					if (AddEffect(prm)) {
						prm.SetEffect("RES_ID_EF4010", true);
					}
					break;

				default:
					// Remaining kinds are attached without any visual.
					AddEffect(prm);
					break;
			}
		}
	}

	/// <summary>
	/// 対象にスキル効果を付ける (残りターンの多い同じ効果があれば付けない)
	/// </summary>
	private bool AddEffect(MGChrParam prm)
	{
		// A false from the turn-count check leaves the target unchanged. The returned value
		// decides whether the caller plays a visual.
		if (prm.Skill.isTurnCountOverriteCheck(_skEffInfo) == false) {
			return false;
		}
		// The effect is recorded under the user's UniqID.
		return prm.AddSkillEffect(_ownerParam.UniqID, _skEffInfo);
	}
}
