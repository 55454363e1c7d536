/*
 * Collects the ability effects that currently act on one character. getSkillInfo scans every
 * living character's ability skills, keeps each effect whose target rule covers the character and
 * whose condition holds, and returns a fresh list. FindSkillInfo and HaveSkill filter that list by
 * effect kind. Nothing is cached, so each call rescans the battle.
 */
using System.Collections.Generic;

/// <summary>
/// アビリティ (スキル区分 3) の常時発動の効果。
/// 生きているキャラクターのアビリティが、その対象区分の範囲にいるキャラクターに効く
/// </summary>
public class MGPassiveSkill
{
	/// <summary>
	/// キャラクターに効いているアビリティの効果
	/// </summary>
	public List<API_maingame_startQuest.skillEffectInfo> getSkillInfo(MGChrParam prm)
	{
		var list = new List<API_maingame_startQuest.skillEffectInfo>();
		// With no character or no battle, the result is an empty list.
		if (prm == null || MGManager.Battle == null)
		{
			return list;
		}

		// If prm is not among the battle's characters, it is added to the collection returned by
		// AllParam, so its own abilities (for example ME-targeted ones) are still scanned.
		var owners = MGManager.Battle.AllParam;
		if (!owners.Contains(prm))
		{
			owners.Add(prm);
		}
		foreach (MGChrParam owner in owners)
		{
			// Dead owners contribute nothing, so their abilities stop acting on others as soon as
			// they die.
			if (owner.IsDead) continue;
			foreach (var skill in owner.getSkill(MGDef.SKILL_MASTER_DIV.ABILITY))
			{
				foreach (var info in skill.skillEffectList)
				{
					// Both the target rule and the owner's use condition must hold. One owner can
					// contribute several entries.
					if (IsTarget(owner, prm, info) && MGSkill.isConditionDivExec(owner, info))
					{
						list.Add(info);
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// キャラクターに効いているアビリティのうち、効果区分のもの
	/// </summary>
	public List<API_maingame_startQuest.skillEffectInfo> FindSkillInfo(MGChrParam prm, MGDef.SKILL_EFFECT_DIV div)
	{
		var list = new List<API_maingame_startQuest.skillEffectInfo>();
		foreach (var info in getSkillInfo(prm))
		{
			if (info.SKILL_EFFECT_DIV == (int)div) list.Add(info);
		}
		return list;
	}

	/// <summary>
	/// キャラクターに効果区分のアビリティが効いているか
	/// </summary>
	public bool HaveSkill(MGChrParam prm, params MGDef.SKILL_EFFECT_DIV[] divs)
	{
		foreach (var info in getSkillInfo(prm))
		{
			foreach (var div in divs)
			{
				// Returns on the first effect that matches any of the given kinds. An empty divs
				// array always gives false.
				if (info.SKILL_EFFECT_DIV == (int)div) return true;
			}
		}
		return false;
	}

	/// <summary>
	/// アビリティの対象か (対象区分と対象属性)
	/// </summary>
	static bool IsTarget(MGChrParam owner, MGChrParam prm, API_maingame_startQuest.skillEffectInfo info)
	{
		bool isTarget = false;
		// FOLLOW and ME reach only the owner, MY_1 reaches its own side, ENEMY_1 and ATACK_BIT
		// reach the other side, and ALL reaches everyone. Any other target kind gives false.
		switch (info.TARGET_DIV)
		{
			case (int)MGDef.TARGET_DIV.FOLLOW:
			case (int)MGDef.TARGET_DIV.ME:
				isTarget = (owner == prm);
				break;
			case (int)MGDef.TARGET_DIV.MY_1:
				isTarget = (owner.IsEnemy == prm.IsEnemy);
				break;
			case (int)MGDef.TARGET_DIV.ENEMY_1:
			case (int)MGDef.TARGET_DIV.ATACK_BIT:
				isTarget = (owner.IsEnemy != prm.IsEnemy);
				break;
			case (int)MGDef.TARGET_DIV.ALL:
				isTarget = true;
				break;
		}
		// A positive attribute mask narrows the target by bitwise AND with the character's
		// Element. For example, mask 5 and Element 4 give 4, a match, while Element 2 gives 0 and
		// is rejected.
		if (isTarget && info.TARGET_ATTRIBUTE > 0)
		{
			isTarget = (prm.Element & info.TARGET_ATTRIBUTE) != 0;
		}
		return isTarget;
	}
}
