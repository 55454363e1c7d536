/*
 * Tracks every skill effect currently active on one character and turns them into cached stat
 * modifiers. Effects come in through AddSkillEffect: buffs and debuffs pile up in two lists, while
 * every other division keeps one entry per division in a dictionary, and a new one replaces the
 * old. Turn, timeline, damage and explicit erase calls only mark ExecuteSkillInfo entries for
 * deletion. They then call EraceAffectSkillSub, which removes the marked entries, bumps
 * _affectUniqID and, if anything was removed, rebuilds the per-weak-type SkillAffectedParam cache
 * through updateAffectedParam. getAffectedParam reads that cache, which stays empty until
 * updateAffectedParam has run once with a non-null owner.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

/**
 * スキルデータ保持用
 */
public class MGChrSkill
{
	/**
	 * 自分に付与されているバフ、デバフ
	 */
	public enum BUFF_KIND
	{
		BUFF,
		DEBUFF,
	}

	/**
	 * 自分に付与されているバフ、デバフ効果内容
	 */
	public enum PARAM_KIND
	{
		ATK_PCT,
		DEF_PCT,
		SPD_PCT,
		CRI_PCT,
		DMG_PCT,
		REGIST_PCT,
		SUFFER_CRI_PCT,
	}

	/// <summary>
	/// Change counter. It goes up once per added effect and once per store that loses entries in a
	/// sweep, so a different SkillAffectUniqID value means the effect set changed.
	/// </summary>
	private int _affectUniqID;
	private MGChrParam _ownerParam;						// スキル保持者
	/// <summary>
	/// Keyed by SKILL_EFFECT_DIV, so each non-buff division holds at most one entry at a time.
	/// </summary>
	private Dictionary<int, ExecuteSkillInfo> _execList = new Dictionary<int, ExecuteSkillInfo>();	//スキル保存
	private List<ExecuteSkillInfo> _buffSkillList = new List<ExecuteSkillInfo>();					// バフ
	private List<ExecuteSkillInfo> _debuffSkillList = new List<ExecuteSkillInfo>();					// デバフ
	/// <summary>
	/// Rebuilt as a new dictionary by updateAffectedParam. Before the first rebuild it is empty, so
	/// getAffectedParam throws KeyNotFoundException.
	/// </summary>
	private Dictionary<MGDef.WEAK_TYPE, SkillAffectedParam> _affectParamDic = new Dictionary<MGDef.WEAK_TYPE, SkillAffectedParam>();

	// ----------------------------------
	//  public 
	// ----------------------------------
	public MGChrSkill()
	{
	}

	public Dictionary<int, ExecuteSkillInfo> ExecuteList			{ get { return _execList; } }
	public int SkillAffectUniqID									{ get { return _affectUniqID; } }

	/**
	 * スキル保持者を登録しつつ、スキルからの影響
	 */
	public void setOwner(MGChrParam prm)
	{
		// The owner is stored even when null, but the recalculation is skipped because
		// updateAffectedParam reads _ownerParam.IsEnemy.
		_ownerParam = prm;

		if (prm != null) {
			updateAffectedParam();
		}
	}

	/**
	 * 弱点タイプ別のスキル効果取得
	 */
	public SkillAffectedParam getAffectedParam(MGDef.WEAK_TYPE weakType)
	{
		return _affectParamDic[weakType];
	}

    /** 
     * スキル発動
     */
	public bool AddSkillEffect(int ownerUniqID, API_maingame_startQuest.skillEffectInfo skEffInfo)
	{
		switch (skEffInfo.SKILL_EFFECT_DIV) {
			// バフ（毎回保存なので上書きされない）
			case ( int )MGDef.SKILL_EFFECT_DIV.BUF:
				{
					ExecuteSkillInfo info = new ExecuteSkillInfo(ownerUniqID, skEffInfo);
					_buffSkillList.Add(info);
				}
				break;

			// デバフ（毎回保存なので上書きされない）
			case ( int )MGDef.SKILL_EFFECT_DIV.DEBUF:
				{
					ExecuteSkillInfo info = new ExecuteSkillInfo(ownerUniqID, skEffInfo);
					_debuffSkillList.Add(info);
				}
				break;

			default:
				{
					// The old entry of the same division is marked and swept first. Without that,
					// Dictionary.Add below would throw on the duplicate key. The sweep also
					// removes any other entries already marked, and it recalculates if anything
					// was removed.
					if (_execList.ContainsKey(skEffInfo.SKILL_EFFECT_DIV) == true) {
						_execList[skEffInfo.SKILL_EFFECT_DIV].SetDelete();
						EraceAffectSkillSub();
					}

					// スキル効果は毎回新しくする
					ExecuteSkillInfo info = new ExecuteSkillInfo(ownerUniqID, skEffInfo);
					_execList.Add(skEffInfo.SKILL_EFFECT_DIV, info);
				}
				break;
		}

		// 変更
		_affectUniqID ++;

		//--------------------------------
		// 変化があるか
		switch (skEffInfo.SKILL_EFFECT_DIV) {
			// Only these divisions trigger a recalculation here. For other divisions the cache is
			// refreshed only if the replacement sweep above removed something.
			case ( int )MGDef.SKILL_EFFECT_DIV.TELEPATHY:
			case ( int )MGDef.SKILL_EFFECT_DIV.INVISIBLE_AVOID:
			case ( int )MGDef.SKILL_EFFECT_DIV.ESCAPE:
			case ( int )MGDef.SKILL_EFFECT_DIV.REDUCE_ATK_AVOID_RATE:
			case ( int )MGDef.SKILL_EFFECT_DIV.REDUCE_CHR_AVOID_RATE:
			case ( int )MGDef.SKILL_EFFECT_DIV.REDUCE_SKILL_EFFECT:

			case ( int )MGDef.SKILL_EFFECT_DIV.BUF:
			case ( int )MGDef.SKILL_EFFECT_DIV.DEBUF:
			case ( int )MGDef.SKILL_EFFECT_DIV.CRITICAL:
				updateAffectedParam();
				break;
		}
		// Always returns true.
		return true;
	}

	/**
	 * @brief	消去フラグの立ったスキルの消去
	 */
	private void EraceAffectSkillSub()
	{
		int beforeUniqID = _affectUniqID;

		// スキル関連
		List<int> eraceListIDs = new List<int>();
		foreach (var kv in _execList) {
			if (kv.Value.IsDelete == true) {
				eraceListIDs.Add(kv.Key);
			}
		}

		if (eraceListIDs.Count > 0) {
			foreach (var id in eraceListIDs) {
				_execList.Remove(id);
			}

			// 終了
			_affectUniqID ++;
		}

		// バフスキル関連
		List<ExecuteSkillInfo> eraceList = new List<ExecuteSkillInfo>();
		foreach (var info in _buffSkillList) {
			if (info.IsDelete == true) {
				eraceList.Add(info);
			}
		}

		if (eraceList.Count > 0) {
			foreach (var info in eraceList) {
				_buffSkillList.Remove(info);
			}

			// 終了
			_affectUniqID ++;
		}

		// デバフスキル関連
		List<ExecuteSkillInfo> eraceList2 = new List<ExecuteSkillInfo>();
		foreach (var info in _debuffSkillList) {
			if (info.IsDelete == true) {
				eraceList2.Add(info);
			}
		}

		if (eraceList2.Count > 0) {
			foreach (var info in eraceList2) {
				_debuffSkillList.Remove(info);
			}

			// 終了
			_affectUniqID ++;
		}

		// The cached parameters are recomputed only when at least one entry was removed.
		if (_affectUniqID != beforeUniqID) {
			updateAffectedParam();
		}
	}

    /**
     * @brief	スキルのターン数消費
     * @param	div			終了タイミング区分
     * @param	count		経過ターン数
     */
	public void UpdateAffectedSkillTurnCount(MGDef.SKILL_FINISH_TIMING_DIV div, int count)
	{
		// The values are copied with ToList before iterating. Only entries whose FINISH_TIMING_DIV
		// equals div count down. An entry with EFFECT_TURN 3 that receives count 1 three times
		// reaches 0 and is removed by the sweep.
		var list = _execList.Values.ToList();
		foreach (var info in list) {
			info.updateTurnCount(div, count);
		}

		foreach (var info in _buffSkillList) {
			info.updateTurnCount(div, count);
		}

		foreach (var info in _debuffSkillList) {
			info.updateTurnCount(div, count);
		}

		EraceAffectSkillSub();
	}

	/// <summary>
	/// The timeline counterpart of the turn countdown. Only TIMELINE entries subtract the float
	/// count, so fractional steps accumulate. Starting at 2.0, a step of 0.5 leaves 1.5, which
	/// TurnCount reports as 2.
	/// </summary>
	public void UpdateAffectedSkillTimelineCount(float count)
	{
		var list = _execList.Values.ToList();
		foreach (var info in list) {
			info.updateTimeLineCount(count);
		}

		foreach (var info in _buffSkillList) {
			info.updateTimeLineCount(count);
		}

		foreach (var info in _debuffSkillList) {
			info.updateTimeLineCount(count);
		}

		EraceAffectSkillSub();
	}

	/**
	 * @brief	ダメージ受けたときの消去判定
	 */
	public void EraceCheckDamageDeal()
	{
		var list = _execList.Values.ToList();
		foreach (var info in list) {
			// Only GUARD entries are marked by this check. The buff and debuff lists only receive
			// BUF or DEBUF entries, so they are not affected.
			info.damagedEraceCheck();
		}

		foreach (var info in _buffSkillList) {
			info.damagedEraceCheck();
		}

		foreach (var info in _debuffSkillList) {
			info.damagedEraceCheck();
		}

		EraceAffectSkillSub();
	}

	/**
	 * @brief	指定IDのスキルを全部消す
	 */
	public void EraceAffectedSkill_DIV(int divID, int num)
	{
		// BUF and DEBUF mark their whole list. Any other divID marks the matching dictionary
		// entry, and because keys are divisions there is at most one.
		switch (divID) {
			case ( int )MGDef.SKILL_EFFECT_DIV.BUF:
				foreach (var info in _buffSkillList) {
					info.SetDelete();
				}
				break;

			case ( int )MGDef.SKILL_EFFECT_DIV.DEBUF:
				foreach (var info in _debuffSkillList) {
					info.SetDelete();
				}
				break;

			default:
				var list = _execList.Values.ToList();
				foreach (var info in list) {
					if (info.SkEffInfo.SKILL_EFFECT_DIV != divID) {
						continue;
					}

					info.SetDelete();
				}
				break;
		}

		EraceAffectSkillSub();
	}

	/**
	 * @brief	スキル効果（20番台）を全部消す
	 */
	public void EraceAffectedSkill_DIV20()
	{
		var list = _execList.Values.ToList();
		foreach (var info in list) {
			// Marks entries whose division lies in 20 to 29. For example, 24 is removed and 30 is
			// kept.
			info.div20EraceCheck();
		}

		EraceAffectSkillSub();
	}

	/**
	 * @brief	すべて消去
	 */
	public void EraceAll()
	{
		var list = _execList.Values.ToList();
		foreach (var info in list) {
			info.SetDelete();
		}

		foreach (var info in _buffSkillList) {
			info.SetDelete();
		}

		foreach (var info in _debuffSkillList) {
			info.SetDelete();
		}

		EraceAffectSkillSub();
	}

	/**
	 * @brief	被弾ダメージへのシールドスキル計算
	 * @param	damage		シールド前のダメージ値
	 * @return	ダメージ値
	 */
	public int AffectShieldSkill(int damage)
	{
		if (_execList.ContainsKey(( int )MGDef.SKILL_EFFECT_DIV.PROTECTION) == true) {
			// The shield absorbs damage first. If it runs out, the entry marks itself, and the
			// sweep below removes it and recalculates.
			damage = _execList[( int )MGDef.SKILL_EFFECT_DIV.PROTECTION].protectionUpdate(damage);
		}

		EraceAffectSkillSub();

		return damage;
	}

	/**
	 * 既に存在するスキル効果より上位の残りターン持ちかチェック
	 * @param	skInfo		付与するスキル
	 * @return	true		付与可		false		『上位存在』
	 */
	public bool isTurnCountOverriteCheck(API_maingame_startQuest.skillEffectInfo skInfo)
	{
		// 既に添付スキルが存在するか
		var spp = skInfo.SKILL_EFFECT_DIV;
		if (_execList.ContainsKey(spp) == true) {
			var nowSki = _execList[spp];
			// Refuses only when the existing entry has strictly more remaining turns. With 3 left
			// and a new EFFECT_TURN of 3, the result is true.
			if (nowSki.TurnCount > skInfo.EFFECT_TURN) {
				return false;	// 上書き不可
			}
		}

		return true;
	}

    /**
     * @brief   パッシブ計算用の判定
     */
	public bool isBuffSkillCheck(BUFF_KIND buf, PARAM_KIND param)
	{
		List<ExecuteSkillInfo> lst = null;
		if (buf == BUFF_KIND.BUFF) {
			lst = _buffSkillList;
		} else if (buf == BUFF_KIND.DEBUFF) {
			lst = _debuffSkillList;
		}

		// Returns true on the first entry in the chosen list whose field for param is non-zero.
		// DMG_PCT and SUFFER_CRI_PCT both read OPT_1, so they give the same answer for the same
		// list.
		foreach (var info in lst) {
			switch (param) {
				case PARAM_KIND.ATK_PCT:
					if (info.SkEffInfo.ATK_PCT != 0) {
						return true;
					}
					break;
				case PARAM_KIND.DEF_PCT:
					if (info.SkEffInfo.DEF_PCT != 0) {
						return true;
					}
					break;
				case PARAM_KIND.SPD_PCT:
					if (info.SkEffInfo.SPD_PCT != 0) {
						return true;
					}
					break;
				case PARAM_KIND.CRI_PCT:
					if (info.SkEffInfo.CRIT_PCT != 0) {
						return true;
					}
					break;
				case PARAM_KIND.DMG_PCT:
					if (info.SkEffInfo.OPT_1 != 0) {		//Opt1でon/offしかない
						return true;
					}
					break;
				case PARAM_KIND.REGIST_PCT:
					if (info.SkEffInfo.REGIST_PCT != 0) {
						return true;
					}
					break;

				case PARAM_KIND.SUFFER_CRI_PCT:
					if (info.SkEffInfo.OPT_1 != 0) {		//Opt1でon/offしかない
						return true;
					}
					break;
			}
		}

		return false;
	}

    /**
     * @brief   スキル効果計算
     */
	public void updateAffectedParam()
	{
		// The fields are read and written by name through reflection. Each name must be a public
		// instance int field on both skillEffectInfo and SkillAffectedParam, otherwise GetField
		// returns null or the unboxing cast fails.
		string[] nameList = new string[] { "ATK_PCT", "DEF_PCT", "SPD_PCT", "CRIT_PCT", "REGIST_PCT" };

		SkillAffectedParam skillAffectPrm = new SkillAffectedParam();

		for (int i = 0; i < nameList.Length; i ++) {
			int hprm = 0;
			int dprm = 0;
			int ls = 0;
			foreach (var info in _buffSkillList) {
				FieldInfo fieldInfo = info.SkEffInfo.GetType().GetField(nameList[i], BindingFlags.Public | BindingFlags.Instance);
				int val = (int)fieldInfo.GetValue (info.SkEffInfo);
				if (val == 0) {
					continue;
				}

				// Among the buffs with a non-zero value for this stat, the one with the most
				// remaining turns wins, and the later entry wins a tie because of <=. Values are
				// not summed. For ATK buffs of 20 (2 turns) and 10 (3 turns), 10 is chosen.
				if (ls <= info.TurnCount) {
					hprm = val;
					ls = info.TurnCount;
				}
			}

			ls = 0;
			foreach (var info in _debuffSkillList) {
				FieldInfo fieldInfo = info.SkEffInfo.GetType().GetField(nameList[i], BindingFlags.Public | BindingFlags.Instance);
				int val = (int)fieldInfo.GetValue (info.SkEffInfo);
				if (val == 0) {
					continue;
				}
				if (ls <= info.TurnCount) {
					// Debuff values are negated and the winning debuff is chosen the same way. An
					// ATK buff of 10 and a debuff of 15 give a stored ATK_PCT of -5.
					dprm = -val;
					ls = info.TurnCount;
				}
			}

			FieldInfo prmInfo = skillAffectPrm.GetType().GetField(nameList[i], BindingFlags.Public | BindingFlags.Instance);
			prmInfo.SetValue(skillAffectPrm, hprm + dprm);
		}

		// 効果時間中は変化する効果・・・・・・
		if (_execList.ContainsKey(( int )MGDef.SKILL_EFFECT_DIV.TELEPATHY) == true) {
			// Active TELEPATHY and CRITICAL entries, then every passive of the owner, are layered
			// on through set with the NORMAL weak type.
			skillAffectPrm.set(_execList[( int )MGDef.SKILL_EFFECT_DIV.TELEPATHY].SkEffInfo, MGDef.WEAK_TYPE.NORMAL);
		}

		if (_execList.ContainsKey(( int )MGDef.SKILL_EFFECT_DIV.CRITICAL) == true) {
			skillAffectPrm.set(_execList[( int )MGDef.SKILL_EFFECT_DIV.CRITICAL].SkEffInfo, MGDef.WEAK_TYPE.NORMAL);
		}


		// PASSIVE
		System.Collections.Generic.List<API_maingame_startQuest.skillEffectInfo> lst = MGManager.Passive.getSkillInfo(_ownerParam);
		foreach (var pas in lst) {
			skillAffectPrm.set(pas, MGDef.WEAK_TYPE.NORMAL);
		}

		// 弱点の場合の計算も保存しておく
		_affectParamDic = new Dictionary<MGDef.WEAK_TYPE, SkillAffectedParam>();
		// The same base values are derived once for each of NORMAL, STRONG and WEAK, so lookups
		// during battle only index this dictionary.
		_affectParamDic.Add(MGDef.WEAK_TYPE.NORMAL, new SkillAffectedParam(skillAffectPrm, _execList, MGDef.WEAK_TYPE.NORMAL, _ownerParam.IsEnemy));
		_affectParamDic.Add(MGDef.WEAK_TYPE.STRONG, new SkillAffectedParam(skillAffectPrm, _execList, MGDef.WEAK_TYPE.STRONG, _ownerParam.IsEnemy));
		_affectParamDic.Add(MGDef.WEAK_TYPE.WEAK, new SkillAffectedParam(skillAffectPrm, _execList, MGDef.WEAK_TYPE.WEAK, _ownerParam.IsEnemy));
	}
}


/**
 * @brief	バフデバフを含む発動したスキル保持
 */
public class ExecuteSkillInfo
{
	/// <summary>
	/// The effect data as received. Division, finish timing and option values are read from it on
	/// every check.
	/// </summary>
	private API_maingame_startQuest.skillEffectInfo _info;
	/// <summary>
	/// Both counters start at EFFECT_TURN. Only the one matching FINISH_TIMING_DIV is decremented:
	/// the float for TIMELINE, the int otherwise.
	/// </summary>
	private int _effectTurnCount;
	private float _effectTurnCountF;
	/// <summary>
	/// Remaining shield amount, taken from OPT_1. It is only meaningful for PROTECTION entries.
	/// </summary>
	private int _protectionParam;

	// 終了フラグ
	private bool _isDelete;

	// オーナーUniqID
	private int _ownerUniqID = -1; // スキル保持者
	public int UniqID { get { return _ownerUniqID; } }

	/**
	 * @brief	コンストラクタ
	 */
	public ExecuteSkillInfo(int ownerUniqID, API_maingame_startQuest.skillEffectInfo info)
	{
		_ownerUniqID = ownerUniqID;

		_info = info;
		_effectTurnCount = info.EFFECT_TURN;
		_effectTurnCountF = ( float )info.EFFECT_TURN;
		_protectionParam = info.OPT_1;
	}

	public API_maingame_startQuest.skillEffectInfo SkEffInfo	{ get { return _info; } }
	public int TurnCount										{
		get {
			if (_info.FINISH_TIMING_DIV == ( int )MGDef.SKILL_FINISH_TIMING_DIV.TIMELINE) {
				// Timeline effects are rounded up, so 0.2 remaining still reports 1 turn.
				return ( int )Mathf.Ceil(_effectTurnCountF);
			} else {
				return _effectTurnCount;
			}
		}
	}

	public bool IsDelete										{ get { return _isDelete; } }

	/**
	 * @brief	消去処理
	 */
	public void SetDelete()
	{
		_isDelete = true;
	}

	/**
	 * @brief	スキルターン数更新
	 */
	public void updateTurnCount(MGDef.SKILL_FINISH_TIMING_DIV div, int count)
	{
		if (_info.FINISH_TIMING_DIV == ( int )div) {
			_effectTurnCount -= count;

			// Reaching or passing zero only marks the entry. The owning MGChrSkill removes it at
			// its next sweep.
			if (_effectTurnCount <= 0) {
				_isDelete = true;
			}
		}
	}

	public void updateTimeLineCount(float count)
	{
		if (_info.FINISH_TIMING_DIV == ( int )MGDef.SKILL_FINISH_TIMING_DIV.TIMELINE) {
			_effectTurnCountF -= count;

			if (_effectTurnCountF <= 0) {
				_isDelete = true;
			}
		}
	}

	/**
	 * @brief	ダメージ受けたときの消去判定
	 */
	public void damagedEraceCheck()
	{
		if (_info.SKILL_EFFECT_DIV == ( int )MGDef.SKILL_EFFECT_DIV.GUARD) {
			_isDelete = true;
		}
	}

	/**
	 * @brief	スキル効果（20番台）を全部消す
	 */
	public void div20EraceCheck()
	{
		// The lower bound is inclusive and the upper bound exclusive.
		if (20 <= _info.SKILL_EFFECT_DIV && _info.SKILL_EFFECT_DIV < 30) {
			_isDelete = true;
		}
	}

	/**
	 * @brief	被弾ダメージへのシールド算出
	 */
	public int protectionUpdate(int damage)
	{
		// Non-PROTECTION entries return damage unchanged. With a shield of 50, a hit of 80 passes
		// 30 and depletes the shield. A hit of 20 passes 0 and leaves 30.
		if (_info.SKILL_EFFECT_DIV == ( int )MGDef.SKILL_EFFECT_DIV.PROTECTION) {
			if (damage >= _protectionParam) {
				damage -= _protectionParam;
				_protectionParam = 0;
				_isDelete = true;
			} else {
				_protectionParam -= damage;
				damage = 0;
			}
		}

		return damage;
	}
}
