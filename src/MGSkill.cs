/*
 * Static helpers that read a character's skill effects from two sources: its own ExecuteList,
 * keyed by effect division cast to int, and passive skills reached through MGManager.Passive. Cure
 * and life steal start from the passive entries and add the character's own entry only when
 * isConditionDivExec accepts its HP condition. They then apply the combined entries. The counter
 * lookup picks one effect from either source, while the invisibility and poison lookups check only
 * the character's own list.
 */
using UnityEngine;

/**
 * スキル関連で共通で使われる処理
 */
public abstract class MGSkill
{
	protected MGSkill()
	{
	}

	public static bool IsSkillHave(MGChrParam prm, params MGDef.SKILL_EFFECT_DIV[] divs)
	{
		// The character's own list is checked first; the first matching division returns true
		// before passives are asked.
		foreach (var div in divs) {
			if (prm.Skill.ExecuteList.ContainsKey(( int )div) == true) {
				return true;
			}
		}

		return MGManager.Passive.HaveSkill(prm, divs);
	}

    /**
     * スキル発動効果に弱点タイプを乗算した効果Param取得
     */
	public static SkillAffectedParam getSkillAffectedParam(MGChrParam owner, MGChrParam enPrm = null)
	{
		// With no enemy given, the NORMAL weak type is used.
		MGDef.WEAK_TYPE wk = MGDef.WEAK_TYPE.NORMAL;
		if (enPrm != null) {
			wk = MGUtility.getWeakType(owner, enPrm);
		}

		SkillAffectedParam affPrm = owner.Skill.getAffectedParam(wk);
		return affPrm;
	}

	/**
	 * カウンタースキル取得
	 */
	public static API_maingame_startQuest.skillEffectInfo getCounterSkill(MGChrParam prm)
	{
		API_maingame_startQuest.skillEffectInfo res = null;

		if (prm.Skill.ExecuteList.ContainsKey(( int )MGDef.SKILL_EFFECT_DIV.COUNTER) == true) {
			res = prm.Skill.ExecuteList[( int )MGDef.SKILL_EFFECT_DIV.COUNTER].SkEffInfo;
		}


		System.Collections.Generic.List<API_maingame_startQuest.skillEffectInfo> lst = MGManager.Passive.FindSkillInfo(
					prm,
					MGDef.SKILL_EFFECT_DIV.COUNTER
				);

		// Takes the first passive whose OPT_1 is at least the own entry's OPT_1, then stops, so
		// ties go to the passive. Example: own OPT_1 30, passives 20 then 40 gives the 40 entry.
		// With no own entry, the first passive wins.
		foreach (var pas in lst) {
			if (res != null) {
				if (res.OPT_1 > pas.OPT_1) {
					continue;
				}
			}

			res = pas;
			break;
		}

		return res;
	}

	/**
	 * ターン終了時に体力回復
	 */
	public static void execCureSkill(MGChrParam prm)
	{
		int pct = 0;
		int fix = 0;

		System.Collections.Generic.List<API_maingame_startQuest.skillEffectInfo> lst = MGManager.Passive.FindSkillInfo(
			prm,
			MGDef.SKILL_EFFECT_DIV.LIFE_RECOVER
		);

		if (prm.Skill.ExecuteList.ContainsKey(( int )MGDef.SKILL_EFFECT_DIV.LIFE_RECOVER) == true) {
			if (isConditionDivExec(prm, prm.Skill.ExecuteList[( int )MGDef.SKILL_EFFECT_DIV.LIFE_RECOVER].SkEffInfo) == true) {
				lst.Add(prm.Skill.ExecuteList[( int )MGDef.SKILL_EFFECT_DIV.LIFE_RECOVER].SkEffInfo);
			}
		}

		// Percentages and fixed amounts are summed over all entries, so at most one heal and one
		// effect happen.
		foreach (var info in lst) {
			pct += info.HP_PCT;
			fix += info.HP_PLUS;
		}

		if (pct > 0 || fix > 0) {
			// Example: MaxHp 1000, pct 5, fix 20 gives 50 + 20 = 70. The int cast truncates the
			// percentage part.
			prm.setCure(( int )(prm.MaxHp * pct * 0.01f) + fix);
			prm.SetEffect("RES_ID_EF4002G", true);
		}
	}

	/**
	 * ダメージを与えた時のデータ渡してスキル効果計算
	 */
	public static bool execLifeStealSkill(MGChrParam prm, int damageValue, bool isCritical, bool isDown)
	{
		bool res = false;

		System.Collections.Generic.List<API_maingame_startQuest.skillEffectInfo> lst = MGManager.Passive.FindSkillInfo(
			prm,
			MGDef.SKILL_EFFECT_DIV.LIFE_STEAL
		);

		// Only the character's own entry passes the HP check here; passives go only through the
		// critical and down checks in RecoverLifeStealCalc.
		if (prm.Skill.ExecuteList.ContainsKey(( int )MGDef.SKILL_EFFECT_DIV.LIFE_STEAL) == true) {
			if (isConditionDivExec(prm, prm.Skill.ExecuteList[( int )MGDef.SKILL_EFFECT_DIV.LIFE_STEAL].SkEffInfo) == true) {
				lst.Add(prm.Skill.ExecuteList[( int )MGDef.SKILL_EFFECT_DIV.LIFE_STEAL].SkEffInfo);
			}
		}

		// Each entry heals separately, and the result is true if any entry healed.
		foreach (var info in lst) {
			if (RecoverLifeStealCalc(prm, info, damageValue, isCritical, isDown) == true) {
				res = true;
			}
		}

		return res;
	}

	/**
	 * 不可視
	 */
	public static API_maingame_startQuest.skillEffectInfo getInvisible(MGChrParam prm)
	{
		if (prm.Skill.ExecuteList.ContainsKey(( int )MGDef.SKILL_EFFECT_DIV.MISS) == true) {
			return prm.Skill.ExecuteList[( int )MGDef.SKILL_EFFECT_DIV.MISS].SkEffInfo;
		}

		return null;
	}

	/**
	 * 毒状態
	 */
	public static API_maingame_startQuest.skillEffectInfo getPoison(MGChrParam prm)
	{
		if (prm.Skill.ExecuteList.ContainsKey(( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_POISON) == true) {
			return prm.Skill.ExecuteList[( int )MGDef.SKILL_EFFECT_DIV.STATE_ERROR_POISON].SkEffInfo;
		}

		return null;
	}



	/**
	 * 回復スキルのデータ計算して返す
	 */
	public static bool RecoverLifeStealCalc(MGChrParam prm, API_maingame_startQuest.skillEffectInfo efInfo, int damageValue, bool isCritcal, bool isDown)
	{
		// Any other condition value heals without restriction.
		switch (efInfo.CONDITION_DIV) {
			case 10:		// クリティカルの時のみ
				if (isCritcal == false) {
					return false;
				}
				break;
			case 11:		// ダウン時限定
				if (isDown == false) {
					return false;
				}
				break;
		}

		// Rounded up. Example: damage 55 at HP_PCT 10 gives 5.5, which becomes 6.
		int cure = ( int )Mathf.Ceil(damageValue * efInfo.HP_PCT * 0.01f);
		prm.setCure(cure);

		return true;
	}

	public static bool isConditionDivExec(MGChrParam prm, API_maingame_startQuest.skillEffectInfo effInfo)
	{
		// Value 1 needs NowHpRate of at least OPT_1 and value 2 needs at most OPT_1, so an equal
		// rate passes both. Other values always pass.
		switch (effInfo.CONDITION_DIV)
		{
			case 1:		// hp以上
				if (prm.NowHpRate < effInfo.OPT_1) {
					return false;
				}
				break;
			case 2:		// hp以下
				if (prm.NowHpRate > effInfo.OPT_1) {
					return false;
				}
				break;
		}

		return true;
	}
}
