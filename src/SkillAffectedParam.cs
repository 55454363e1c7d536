/*
 * Holds a unit's percentage modifiers. The four-argument constructor builds them for one weakness
 * type. For WEAK and STRONG it sets fixed damage, resist and crit-taken values, then picks at most
 * one skill from execSkillDic by key 53, 51 or 52 and applies it through set. Last, it adds every
 * field of baseParam. set adds or subtracts one skill effect's values, chosen by its
 * SKILL_EFFECT_DIV, and can also be called alone to stack effects onto an instance.
 */
using System.Collections.Generic;

public class SkillAffectedParam
{
	public int ATK_PCT = 0;
	public int CRIT_PCT = 0;
	public int DEF_PCT = 0;
	public int DMG_PCT = 0;
	public int REGIST_PCT = 0;
	public int SUFFER_CRI_PCT = 0;
	public int SPD_PCT = 0;
	
	/// <summary>
	/// Assigned only by the four-argument constructor. The empty constructor leaves its default.
	/// </summary>
	public MGDef.WEAK_TYPE WEAK_TYPE;

    public SkillAffectedParam()
    {

    }

    /// <summary>
    /// baseParam is read without a null check. If execSkillDic is null, even the weakness defaults
    /// are skipped, and only baseParam's values are copied.
    /// </summary>
    public SkillAffectedParam(SkillAffectedParam baseParam, Dictionary<int, ExecuteSkillInfo> execSkillDic, MGDef.WEAK_TYPE weakType, bool isEnemy)
    {
        WEAK_TYPE = weakType;
        if (execSkillDic != null)
        {
            ExecuteSkillInfo finalSkEffInfo = null;
            // Key 53 applies to every weakness type and is the default candidate.
            if ( execSkillDic.ContainsKey(53) )
            {
                finalSkEffInfo = execSkillDic[53];
            }

            switch (weakType)
            {
                case MGDef.WEAK_TYPE.NORMAL:
                    break;
                case MGDef.WEAK_TYPE.WEAK:
                    if (isEnemy)
                    {
                        // Enemies start at -150 and player units at -50, before skills and
                        // baseParam are added.
                        DMG_PCT = -150;
                    }
                    else
                    {
                        DMG_PCT = -50;

                    }
                    REGIST_PCT = -20;
                    SUFFER_CRI_PCT = 20;

                    // 解除スキルは優先順位あり
                    if ( execSkillDic.ContainsKey(51) )
                    {
                        if ( finalSkEffInfo != null )
                        {
                            // Key 51 replaces key 53 unless 53 has strictly more turns left. For
                            // example, 53 at 3 turns and 51 at 2 keeps 53, while 3 against 3 picks
                            // 51.
                            if ( finalSkEffInfo.TurnCount > execSkillDic[51].TurnCount)
                            {
                                // Leaves the switch and keeps key 53's effect.
                                break;
                            }
                        }
                        finalSkEffInfo = execSkillDic[51];
                    }

                    break;
                case MGDef.WEAK_TYPE.STRONG:
                    if (isEnemy)
                    {
                        DMG_PCT = 50;
                    }
                    else
                    {
                        DMG_PCT = 80;

                    }
                    // Same rule as key 51, but key 52 is checked only for STRONG.
                    if ( execSkillDic.ContainsKey(52) )
                    {
                        if ( finalSkEffInfo != null )
                        {
                            if ( finalSkEffInfo.TurnCount > execSkillDic[52].TurnCount)
                            {
                                break;
                            }
                        }
                        finalSkEffInfo = execSkillDic[52];
                    }
                    break;
            }
            // テーブルは優先順位無しという設定を利用
            if (finalSkEffInfo != null)
            {
            	set(finalSkEffInfo.SkEffInfo, weakType);
            }
        }
        // baseParam is added last, on top of the weakness defaults and the chosen skill.
        ATK_PCT += baseParam.ATK_PCT;
        DEF_PCT += baseParam.DEF_PCT;
        SPD_PCT += baseParam.SPD_PCT;
        CRIT_PCT += baseParam.CRIT_PCT;
        DMG_PCT += baseParam.DMG_PCT;
        REGIST_PCT += baseParam.REGIST_PCT;
        SUFFER_CRI_PCT += baseParam.SUFFER_CRI_PCT;
    }

    public void set(API_maingame_startQuest.skillEffectInfo efInfo, MGDef.WEAK_TYPE weakType = MGDef.WEAK_TYPE.NORMAL)
    {
        // A SKILL_EFFECT_DIV value with no case changes nothing.
        switch (efInfo.SKILL_EFFECT_DIV)
        {
	        case 10:
	            ATK_PCT += efInfo.ATK_PCT;
	            DEF_PCT += efInfo.DEF_PCT;
	            SPD_PCT += efInfo.SPD_PCT;
	            CRIT_PCT += efInfo.CRIT_PCT;
	            REGIST_PCT += efInfo.REGIST_PCT;
	            break;
	        case 11:
	            ATK_PCT -= efInfo.ATK_PCT;
	            DEF_PCT -= efInfo.DEF_PCT;
	            SPD_PCT -= efInfo.SPD_PCT;
	            CRIT_PCT -= efInfo.CRIT_PCT;
	            REGIST_PCT -= efInfo.REGIST_PCT;
	            break;
            // For example, an enemy under WEAK with OPT_1 30 goes from -150 to -180 DMG_PCT,
            // before baseParam is added.
            case 53:
                if (weakType == MGDef.WEAK_TYPE.WEAK)
                {
                    DMG_PCT -= efInfo.OPT_1;
                    REGIST_PCT -= efInfo.REGIST_PCT;
                    // Under this effect, the CRIT_PCT value feeds SUFFER_CRI_PCT rather than
                    // CRIT_PCT.
                    SUFFER_CRI_PCT -= efInfo.CRIT_PCT;
                }
                else
                {
                    DMG_PCT += efInfo.OPT_1;
                    REGIST_PCT += efInfo.REGIST_PCT;
                    SUFFER_CRI_PCT += efInfo.CRIT_PCT;
                }
                break;
            // Key 51 acts only under WEAK and key 52 only under STRONG. Under any other type,
            // choosing them changes nothing.
            case 51:
                if (weakType == MGDef.WEAK_TYPE.WEAK)
                {
                    DMG_PCT -= efInfo.OPT_1;
                    REGIST_PCT -= efInfo.REGIST_PCT;
                    SUFFER_CRI_PCT -= efInfo.CRIT_PCT;
                }
                break;
            case 52:
                if (weakType == MGDef.WEAK_TYPE.STRONG)
                {
                    DMG_PCT += efInfo.OPT_1;
                    REGIST_PCT += efInfo.REGIST_PCT;
                    SUFFER_CRI_PCT += efInfo.CRIT_PCT;
                }
                break;
            // These two divisions read only OPT_1. 120 lowers crit taken by that amount.
            case 110:
                DMG_PCT += efInfo.OPT_1;
                break;
            case 120:
                SUFFER_CRI_PCT -= efInfo.OPT_1;
                break;
        }
    }
}
