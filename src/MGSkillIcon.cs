/*
 * Builds display entries for a skill's effect list, one or more per effect. Each entry carries the
 * division, a label and an icon resource id. Labels come from MGSkillExecuteInfo.SKILL_WORD_DATA
 * keyed by division, and icon ids are ICON_RES_ID followed by a two-character suffix chosen per
 * division.
 */
using UnityEngine;
using System.Collections.Generic;

public class MGSkillIcon : MonoBehaviour
{
	/// <summary>
	/// Shared prefix. Every icon id is this string plus a two-character suffix.
	/// </summary>
	public const string ICON_RES_ID = "ico_battle_status_";

	/// <summary>
	/// Plain holder for one display entry. Its fields are public and set only by the constructor.
	/// </summary>
	public class SkillIconInfo
	{
		public int _iconDiv;
		public string _iconDetail;
		public string _iconPath;

		public SkillIconInfo(int div, string detail, string iconPath)
		{
			_iconDiv = div;
			_iconDetail = detail;
			_iconPath = iconPath;
		}
	}

	/**
	 * @brief	スキル効果ごとのアイコン情報取得
	 */
	public static List<SkillIconInfo> getIconInfo(API_maingame_startQuest.phantomInfo param, API_maingame_startQuest.skillInfo info)
	{
		List<SkillIconInfo> lst = new List<SkillIconInfo>();

		List<API_maingame_startQuest.skillEffectInfo> skillList = info.skillEffectList;
		// Indexed directly by division, so a division missing from this dictionary throws
		// KeyNotFoundException. The single-hit attack label is the only case that does not look it
		// up.
		Dictionary<int, string> wordDic = MGSkillExecuteInfo.SKILL_WORD_DATA;

		foreach (var v in skillList) {
			switch (v.SKILL_EFFECT_DIV)
			{
				case ( int )MGDef.SKILL_EFFECT_DIV.ATTACK_1:		// 1.単体攻撃
				case ( int )MGDef.SKILL_EFFECT_DIV.ATTACK_ALL:		// 2.全体攻撃
					// OPT_1 of 1 gets a fixed label. Any other value is put in front of the
					// division's word, so 3 yields "3" followed by that word.
					if (v.OPT_1 == 1) {
						lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, "単発攻撃", ICON_RES_ID + "28"));
					} else {
						lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, v.OPT_1 + wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "28"));
					}
					break;


				case ( int )MGDef.SKILL_EFFECT_DIV.BUF:						// 10.バフ（通常攻撃バフ）
					// Adds one entry per stat with a positive value. An effect with no positive
					// stat adds nothing, and zero or negative values never show.
					if (v.ATK_PCT > 0) {
						lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, "ATK" + wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "07"));
					}

					if (v.DEF_PCT > 0) {
						lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, "DEF" + wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "09"));
					}

					if (v.SPD_PCT > 0) {
						lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, "SPD" + wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "12"));
					}

					if (v.CRIT_PCT > 0) {
						lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, "CRIT" + wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "14"));
					}

					if (v.REGIST_PCT > 0) {
						lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, "REG" + wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "39"));
					}

					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.DEBUF:					// 11.デバフ（通常攻撃デバフ）
					// Debuffs check for positive values the same way but use different suffixes
					// from buffs for the same stat.
					if (v.ATK_PCT > 0) {
						lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, "ATK" + wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "08"));
					}

					if (v.DEF_PCT > 0) {
						lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, "DEF" + wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "10"));
					}

					if (v.SPD_PCT > 0) {
						lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, "SPD" + wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "13"));
					}

					if (v.CRIT_PCT > 0) {
						lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, "CRIT" + wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "34"));
					}

					if (v.REGIST_PCT > 0) {
						lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, "REG" + wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "40"));
					}

					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.RECOVER_AMPLIFICATION:	// 15.回復効果増加
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "30"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.POISON:					// 20.毒
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "02"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.REGENERATION:			// 21.持続回復
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "04"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.GUARD:					// 22.ガード
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "01"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.INVISIBLE:				// 23.不可視
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "05"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.SLIP_DAMAGE:				// 24.スリップダメージ
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "03"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.FIXED_DAMAGE:			// 30.固定ダメージ
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "31"));
					break;


				case ( int )MGDef.SKILL_EFFECT_DIV.PROTECTION:				// 40.防壁
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "06"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.MISS:					// 41.攻撃をミス
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "15"));
					break;


				case ( int )MGDef.SKILL_EFFECT_DIV.REDUCE_ATK_RATE:			// 50.攻撃確率低下
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "44"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.REDUCE_ATK_AVOID_RATE:	// 51.攻撃回避率低下
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "45"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.REDUCE_CHR_AVOID_RATE:	// 52.回避確率低下
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "46"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.REDUCE_SKILL_EFFECT:		// 53.特性スキルを封印
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "47"));
					break;


				case ( int )MGDef.SKILL_EFFECT_DIV.LIFE_STEAL:				// 101.ライフ吸収
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "43"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.LIFE_RECOVER:			// 102.生命力回復
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "32"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.COUNTER:					// 104.カウンター
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "29"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.DAMAGE_RUTIO_CRITICAL:	// 105.クリティカル率に比例してダメージアップ
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "14"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.DAMAGE_HP_RATE:			// 106.残りHPに比例してダメージアップ
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "30"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.TELEPATHY:				// 110.テレパシー
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "33"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.CHARM:					// 111.魅惑
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "35"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.SESSION:					// 115.ここから出る
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "36"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.IKIADE:					// 113.器属性限定で発動
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "41"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.INVISIBLE_AVOID:			// 112.離脱不可
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "37"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.ESCAPE:					// 114.必ず戦闘から離脱
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "38"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.APPRAISe:			// 116.相手の残りHPを鑑定
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "42"));
					break;

				case ( int )MGDef.SKILL_EFFECT_DIV.CRITICAL:				// 120.クリティカル
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "34"));
					break;

				// Any division not listed above gets the word lookup and the same "28" suffix as
				// attacks.
				default:
					lst.Add(new SkillIconInfo(v.SKILL_EFFECT_DIV, wordDic[v.SKILL_EFFECT_DIV], ICON_RES_ID + "28"));
					break;
			}
		}

		return lst;
	}

    /**
     * @brief   スキルアイコンパス取得
     */
	public static string getIconFilePath(API_maingame_startQuest.phantomInfo param, API_maingame_startQuest.skillEffectInfo info)
	{
		string result = ICON_RES_ID;
		return result;
	}
}
