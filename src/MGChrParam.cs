using UnityEngine;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// 戦闘中のキャラクター (味方・敵・助っ人) のパラメーター
/// </summary>
public class MGChrParam
{
	/// <summary>
	/// タイムライン上の指示の状態
	/// 指示位置 (COMMAND_POINT) まで進むと指示待ち、指示を受けると行動位置 (ACTION_POINT) まで進んで行動する
	/// </summary>
	public class OrderInfo
	{
		private MGChrParam _owner;
		private MGDef.ORDER_MODE _mode = MGDef.ORDER_MODE.DEFAULT;
		private MGDef.ATTACKLOG _actionLog = MGDef.ATTACKLOG.NONE;
		private List<MGActionBase.RequestBase> _request;
		private int _timeCount;

		public OrderInfo(MGChrParam owner)
		{
			_owner = owner;
		}

		/// <summary>指示の状態</summary>
		public MGDef.ORDER_MODE Mode { get { return _mode; } }

		/// <summary>指示された行動の種類</summary>
		public MGDef.ATTACKLOG ACTION_LOG { get { return _actionLog; } }

		/// <summary>指示された行動のリクエスト</summary>
		public List<MGActionBase.RequestBase> GetRequest { get { return _request; } }

		/// <summary>タイムライン上の位置</summary>
		public int TimeCount { get { return _timeCount; } }

		/// <summary>指示位置に着いた</summary>
		public bool CommandCheck
		{
			get { return _mode == MGDef.ORDER_MODE.DEFAULT && _timeCount >= MGTimeline.COMMAND_POINT; }
		}

		/// <summary>行動位置に着いた</summary>
		public bool ActionCheck
		{
			get { return _mode == MGDef.ORDER_MODE.ACTION_WAIT && _timeCount >= MGTimeline.ACTION_POINT; }
		}

		/// <summary>
		/// 行動を指示する
		/// </summary>
		public void SetRequest(MGDef.ATTACKLOG log, List<MGActionBase.RequestBase> request)
		{
			_actionLog = log;
			_request = request;
			_mode = MGDef.ORDER_MODE.ACTION_WAIT;
			// An order given before the command point moves the timeline straight up to it.
			if (_timeCount < MGTimeline.COMMAND_POINT)
			{
				_timeCount = MGTimeline.COMMAND_POINT;
			}
		}

		/// <summary>
		/// 行動を始める
		/// </summary>
		public void setNowActionMode()
		{
			_mode = MGDef.ORDER_MODE.ACTION;
		}

		/// <summary>
		/// タイムラインを進める (指示位置・行動位置で止まる)
		/// </summary>
		public void UpdateTimeCount(int count)
		{
			switch (_mode)
			{
				case MGDef.ORDER_MODE.DEFAULT:
					// Without an order the timeline stops at the command point. In ACTION mode
					// neither branch applies, so the position stays where it is.
					_timeCount = Mathf.Min(_timeCount + count, MGTimeline.COMMAND_POINT);
					break;
				case MGDef.ORDER_MODE.ACTION_WAIT:
					// While waiting, each step is scaled by the action's rate and truncated. With
					// count 3, a normal attack advances 6, a special attack 3 and a shape change
					// 9. A fractional rate would lose the remainder on every step.
					_timeCount = Mathf.Min(_timeCount + (int)(count * OrderRate), MGTimeline.ACTION_POINT);
					break;
			}
		}

		/// <summary>
		/// 指示された行動の進む速さ
		/// </summary>
		private float OrderRate
		{
			get
			{
				switch (_actionLog)
				{
					case MGDef.ATTACKLOG.SPECIAL_ATTACK:
						return ORDER_RATE_SPECIAL_ATTACK;
					case MGDef.ATTACKLOG.CHANGE:
						return ORDER_RATE_SHAPE_CHANGE;
				}
				// Any other action, NONE included, uses the normal attack rate.
				return ORDER_RATE_NORMAL_ATTACK;
			}
		}

		/// <summary>
		/// 攻撃を受けた時のキャンセル判定 (行動位置へ進行中の指示が取り消されたら true)
		/// 必殺技 (フィニッシュブロー)・スペシャルコンボを受けると取り消される
		/// </summary>
		public bool Cancel(MGDef.ATTACKLOG attackerLog)
		{
			if (_mode != MGDef.ORDER_MODE.ACTION_WAIT)
			{
				return false;
			}
			if (attackerLog != MGDef.ATTACKLOG.SPECIAL_ATTACK && attackerLog != MGDef.ATTACKLOG.SPECIAL_COMBO)
			{
				return false;
			}
			// A cancelled order goes back to the command point rather than to 0, so CommandCheck
			// is true again at once.
			Reset(MGTimeline.COMMAND_POINT);
			return true;
		}

		/// <summary>
		/// 行動の終わり (行動中なら指示を消してタイムラインの始めに戻る)
		/// </summary>
		public void Clamp()
		{
			if (_mode != MGDef.ORDER_MODE.ACTION)
			{
				return;
			}
			// Only a unit that is acting returns to 0. A unit that is waiting or idle is left
			// alone.
			Reset(0);
		}

		/// <summary>
		/// 指示を消してタイムラインの位置を決める
		/// </summary>
		public void Reset(int timeCount)
		{
			_mode = MGDef.ORDER_MODE.DEFAULT;
			_actionLog = MGDef.ATTACKLOG.NONE;
			_request = null;
			// The position is always kept within 0 to COMMAND_POINT.
			_timeCount = Mathf.Clamp(timeCount, 0, MGTimeline.COMMAND_POINT);
		}
	}

	/// <summary>通常攻撃の指示から行動までの速さ</summary>
	public static float ORDER_RATE_NORMAL_ATTACK = 2.0f;
	/// <summary>必殺技の指示から行動までの速さ (チャージ)</summary>
	public static float ORDER_RATE_SPECIAL_ATTACK = 1.0f;
	/// <summary>魂装衣変身の指示から行動までの速さ</summary>
	public static float ORDER_RATE_SHAPE_CHANGE = 3.0f;

	/// <summary>SPゲージの最大</summary>
	const int SP_MAX = 100;
	/// <summary>足元から体の中心までの高さ</summary>
	const float CENTER_HEIGHT = 80.0f;

	private int _uniqID = -1;
	private bool _isEnemy;
	private bool _isFriend;
	private bool _isBoss;
	private bool _isDead;
	private API_maingame_startQuest.monsterInfo _enemyInfo;
	private API_maingame_startQuest.formationInfo _formation;
	private API_maingame_startQuest.phantomInfo _master;
	private Dictionary<API_maingame_startQuest.phantomInfo, int> _coolDown = new Dictionary<API_maingame_startQuest.phantomInfo, int>();
	private int _maxHp;
	private int _nowHp;
	private int _nowSp;
	private MGChrSkill _skill = new MGChrSkill();
	private OrderInfo _order;
	private MGUnitWork _work;
	private MGUnitMotionBase _motion;
	private Dictionary<string, GameObject> _loopEffect = new Dictionary<string, GameObject>();
	private List<string> _wardEffectList = new List<string>();

	/// <summary>
	/// 味方 (陣形の1枠。最初の魂装衣で戦う)
	/// </summary>
	public MGChrParam(API_maingame_startQuest.formationInfo formation)
	{
		_formation = formation;
		// phantomList must hold at least one entry, and the first one is the starting form.
		_master = formation.phantomList[0];
		_maxHp = _master.HP;
		_nowHp = _maxHp;
		Setup();
	}

	/// <summary>
	/// 助っ人 (タイムラインに出現して一度攻撃する)
	/// </summary>
	public MGChrParam(API_maingame_startQuest.phantomInfo friend)
	{
		_isFriend = true;
		_master = friend;
		// A friend gets a one-entry formation built from itself, so Formation is never null for
		// friends.
		_formation = new API_maingame_startQuest.formationInfo();
		_formation.ITEM_CODE = friend.CHARA_ID;
		_formation.FILE_PATH = friend.FILE_PATH;
		_formation.ITEM_NAME = friend.ITEM_NAME;
		_formation.phantomList.Add(friend);
		_maxHp = _master.HP;
		_nowHp = _maxHp;
		Setup();
	}

	/// <summary>
	/// 敵 (RES_HP はすでに受けたダメージを引いた残りのHP)
	/// </summary>
	public MGChrParam(API_maingame_startQuest.monsterInfo enemy)
	{
		_isEnemy = true;
		_enemyInfo = enemy;
		_maxHp = enemy.HP;
		// RES_HP of 0 or less means full HP, and a value above HP is capped. With HP 1000, RES_HP
		// 400 starts at 400 and RES_HP 0 starts at 1000.
		_nowHp = enemy.RES_HP > 0 ? Mathf.Min(enemy.RES_HP, enemy.HP) : enemy.HP;
		Setup();
	}

	private void Setup()
	{
		IsTimelineActive = true;
		_order = new OrderInfo(this);
		_skill.setOwner(this);
	}

	//=========================
	// 基本情報
	//=========================

	public int UniqID { get { return _uniqID; } }

	public void setUniqID(int id)
	{
		_uniqID = id;
	}

	public bool IsEnemy { get { return _isEnemy; } }

	/// <summary>助っ人</summary>
	public bool IsFriend { get { return _isFriend; } }

	/// <summary>レイドのメインボス</summary>
	public bool IsBoss { get { return _isBoss; } }

	public void SetBossFlag()
	{
		_isBoss = true;
	}

	/// <summary>敵の情報 (味方は null)</summary>
	public API_maingame_startQuest.monsterInfo EnemyInfo { get { return _enemyInfo; } }

	/// <summary>今の魂装衣 (敵は null)</summary>
	public API_maingame_startQuest.phantomInfo Master { get { return _master; } }

	/// <summary>陣形の枠 (変身できる魂装衣の一覧)</summary>
	public API_maingame_startQuest.formationInfo Formation { get { return _formation; } }

	public int CharaID { get { return _isEnemy ? _enemyInfo.BOSS_CHARA_CODE : _master.CHARA_ID; } }

	public string Name { get { return _isEnemy ? _enemyInfo.BOSS_CHARA_NAME : _master.ITEM_NAME; } }

	/// <summary>ユニットに表示する名前 (味方はキャラクター名)</summary>
	public string ExtraName
	{
		get
		{
			if (_isEnemy || string.IsNullOrEmpty(_formation.ITEM_NAME)) return Name;
			return _formation.ITEM_NAME;
		}
	}

	public string FilePath { get { return _isEnemy ? _enemyInfo.FILE_PATH : _master.FILE_PATH; } }

	/// <summary>属性 (AppDef.Element のビット)</summary>
	public int Element { get { return _isEnemy ? _enemyInfo.ATTRIBUTE_CODE : _master.ATTRIBUTE_CODE; } }

	public int AtkBase { get { return _isEnemy ? _enemyInfo.ATK : _master.ATK; } }

	public int DefBase { get { return _isEnemy ? _enemyInfo.DEF : _master.DEF; } }

	public int SpdBase { get { return _isEnemy ? _enemyInfo.SPD : _master.SPD; } }

	public int CriticalPactBase { get { return _isEnemy ? _enemyInfo.CRIT_PCT : _master.CRIT_PCT; } }

	public int CriticalDamageBase { get { return _isEnemy ? _enemyInfo.CRIT_DAMAGE_RATE : _master.CRIT_DAMAGE_RATE; } }

	/// <summary>持っているスキル</summary>
	public List<API_maingame_startQuest.skillInfo> SkillList { get { return _isEnemy ? _enemyInfo.skillList : _master.skillList; } }

	/// <summary>
	/// 区分のスキル
	/// </summary>
	public List<API_maingame_startQuest.skillInfo> getSkill(MGDef.SKILL_MASTER_DIV div)
	{
		var list = new List<API_maingame_startQuest.skillInfo>();
		foreach (var info in SkillList)
		{
			if (info.SKILL_DIV == (int)div) list.Add(info);
		}
		return list;
	}

	/// <summary>スキルの効果</summary>
	public MGChrSkill Skill { get { return _skill; } }

	/// <summary>タイムライン上の指示</summary>
	public OrderInfo Order { get { return _order; } }

	/// <summary>タイムラインを進めるか</summary>
	public bool IsTimelineActive { get; set; }

	/// <summary>
	/// タイムラインを進める (行動停止・眠りの間は進まない)
	/// </summary>
	public void UpdateTimeCount(int count)
	{
		if (_isDead) return;
		// Stun or sleep freezes the timeline. IsTimelineActive is not checked here.
		if (MGSkill.IsSkillHave(this, MGDef.SKILL_EFFECT_DIV.STATE_ERROR_STUN, MGDef.SKILL_EFFECT_DIV.STATE_ERROR_SLEEP)) return;
		_order.UpdateTimeCount(count);
	}

	//=========================
	// HP・SP
	//=========================

	public int MaxHp { get { return _maxHp; } }

	/// <summary>今のHP (レイドのメインボスは全員のダメージを引いたもの)</summary>
	public int NowHp
	{
		get
		{
			// A raid boss reads the shared raid HP. subHP still lowers _nowHp, but CheckDead and
			// the HP rate go by this value.
			if (_isBoss) return MGManager.Battle.RaidBossNowHP;
			return _nowHp;
		}
	}

	/// <summary>HPの割合 (0～1)</summary>
	public float NowHpRate { get { return _maxHp > 0 ? Mathf.Clamp01((float)NowHp / _maxHp) : 0f; } }

	public bool IsDead { get { return _isDead; } }

	public int MaxSp { get { return SP_MAX; } }

	public int NowSp { get { return _nowSp; } }

	public void addSpGauge(int value)
	{
		if (_isDead) return;
		// SP is kept within 0 to 100. Negative values drain it.
		_nowSp = Mathf.Clamp(_nowSp + value, 0, SP_MAX);
	}

	public void ResetSpGauge()
	{
		_nowSp = 0;
	}

	/// <summary>
	/// ダメージ
	/// </summary>
	public void subHP(int damage)
	{
		if (_isDead) return;
		_nowHp = Mathf.Max(0, _nowHp - damage);
		CheckDead();
	}

	/// <summary>
	/// 回復
	/// </summary>
	public void setCure(int value)
	{
		// Healing is ignored for a raid boss, whose HP is the shared value.
		if (_isDead || _isBoss) return;
		_nowHp = Mathf.Clamp(_nowHp + value, 0, _maxHp);
	}

	/// <summary>
	/// HPが無くなったら死亡 (復活の効果があれば HP_PCT% + HP_PLUS で立ち直る)
	/// </summary>
	public void CheckDead()
	{
		// This goes by NowHp, so a raid boss dies only when the shared raid HP reaches 0.
		if (_isDead || NowHp > 0) return;

		// A raid boss never resurrects. The effect is used up by a single revival.
		if (!_isBoss && _skill.ExecuteList.ContainsKey((int)MGDef.SKILL_EFFECT_DIV.RESURRECTION))
		{
			var info = _skill.ExecuteList[(int)MGDef.SKILL_EFFECT_DIV.RESURRECTION].SkEffInfo;
			_skill.EraceAffectedSkill_DIV((int)MGDef.SKILL_EFFECT_DIV.RESURRECTION, 0);
			// With maxHp 1000, HP_PCT 30 and HP_PLUS 50 the unit returns with 350 HP. The lower
			// bound of 1 means it revives even when both values are 0.
			_nowHp = Mathf.Clamp((int)(_maxHp * info.HP_PCT * 0.01f) + info.HP_PLUS, 1, _maxHp);
			SetEffect("RES_ID_EF4002G", true);
			return;
		}

		// After death SP, order, skills and loop effects are cleared. Methods that check _isDead
		// then do nothing.
		_isDead = true;
		_nowSp = 0;
		_order.Reset(0);
		_skill.EraceAll();
		foreach (var go in _loopEffect.Values)
		{
			if (go != null) Object.Destroy(go);
		}
		_loopEffect.Clear();
	}

	//=========================
	// スキル
	//=========================

	/// <summary>
	/// スキル効果を付ける (付いた効果の演出は SkillWardEffectExecute で出す)
	/// </summary>
	public bool AddSkillEffect(int ownerUniqID, API_maingame_startQuest.skillEffectInfo info)
	{
		if (_isDead) return false;
		_skill.AddSkillEffect(ownerUniqID, info);
		if (!string.IsNullOrEmpty(info.ATOUCH_EFFECT_CODE))
		{
			// Effects are queued until SkillWardEffectExecute runs. The same code added twice
			// plays twice.
			_wardEffectList.Add("RES_ID_" + info.ATOUCH_EFFECT_CODE);
		}
		return true;
	}

	/// <summary>
	/// 付いたスキル効果の演出を出す
	/// </summary>
	public void SkillWardEffectExecute()
	{
		foreach (string resID in _wardEffectList)
		{
			SetEffect(resID, true);
		}
		_wardEffectList.Clear();
	}

	/// <summary>
	/// 魂装衣の再使用までの残りアクション数
	/// </summary>
	public int CoolDown(API_maingame_startQuest.phantomInfo info)
	{
		int count;
		// A form that has never been left has no entry and reads 0.
		return _coolDown.TryGetValue(info, out count) ? count : 0;
	}

	/// <summary>
	/// 通常攻撃の終わり
	/// </summary>
	public void UpdateAttackEnd()
	{
		_skill.UpdateAffectedSkillTurnCount(MGDef.SKILL_FINISH_TIMING_DIV.ATTACK, 1);
	}

	/// <summary>
	/// 行動の終わり (効果のターン・再使用までのアクション数を減らし、生命力回復)
	/// </summary>
	public void UpdateActionEnd()
	{
		_skill.UpdateAffectedSkillTurnCount(MGDef.SKILL_FINISH_TIMING_DIV.ACTION, 1);

		// The keys are copied first so that the loop can write to the dictionary while it runs.
		var keys = new List<API_maingame_startQuest.phantomInfo>(_coolDown.Keys);
		foreach (var key in keys)
		{
			// Cooldowns stop at 0.
			if (_coolDown[key] > 0) _coolDown[key]--;
		}

		if (!_isDead)
		{
			MGSkill.execCureSkill(this);
		}
	}

	/// <summary>
	/// ウェーブの始め (指示と効果を消す。ユニットはウェーブと一緒に破棄され、作り直される)
	/// </summary>
	public void WaveRestart()
	{
		_order.Reset(0);
		_skill.EraceAll();
		_loopEffect.Clear();
		_wardEffectList.Clear();
	}

	/// <summary>
	/// 破棄
	/// </summary>
	public void destraction()
	{
		foreach (var go in _loopEffect.Values)
		{
			if (go != null) Object.Destroy(go);
		}
		_loopEffect.Clear();
		if (_work != null)
		{
			Object.Destroy(_work.gameObject);
		}
	}

	//=========================
	// ユニット
	//=========================

	public MGUnitWork Work { get { return _work; } }

	public MGUnitMotionBase Motion { get { return _motion; } }

	/// <summary>足元の位置 (ウェーブの座標)</summary>
	public Vector3 FootPosition { get { return _work != null ? _work.FootPosition : Vector3.zero; } }

	/// <summary>体の中心の位置</summary>
	public Vector3 CenterPosition { get { return FootPosition + new Vector3(0f, CENTER_HEIGHT, 0f); } }

	/// <summary>
	/// ユニットを作る
	/// </summary>
	public static void CreateCharacterWork(MGChrParam prm, Vector3 pos, Transform root)
	{
		GameObject go;
		MGUnitMotionBase motion;
		if (prm.IsEnemy)
		{
			// The boss sprite is used only for the boss in a raid battle. Other enemies share the
			// normal sprite.
			string resID = (MGManager.Battle.IsRaidBattle && prm.IsBoss) ? "RES_ID_MGUNITBOSSSPRITEOBJECT" : "RES_ID_MGUNITSPRITEOBJECT";
			go = SACustomBehaviour.CreateWork(MGManager.Prefab.get<GameObject>(resID), root, pos);
			MGUnitMotionSprite sprite = go.GetComponent<MGUnitMotionSprite>();
			sprite.setup(prm.FilePath, 0);
			motion = sprite;
		}
		else
		{
			go = SACustomBehaviour.CreateWork(MGManager.Prefab.get<GameObject>("RES_ID_MGUNITOBJECT"), root, pos);
			motion = go.AddComponent<MGUnitMotionSS5>();
			motion.SetData(prm.Master.FILE_PATH, prm.Master.WEAPON, prm.Master.GENDERCODE, prm.Master.ATTRIBUTE_CODE);
		}
		MGUnitWork work = go.GetComponent<MGUnitWork>();
		work.setParam(prm, pos);
		// The unit and motion are stored only here and in ChangeCharacterWork. Until then, effects
		// and positions read as empty or zero.
		prm._work = work;
		prm._motion = motion;
	}

	/// <summary>
	/// 魂装衣変身: 新しいユニットに替え、パラメーターを変身先にする (HPの割合はそのまま)
	/// </summary>
	public void ChangeCharacterWork(GameObject newGameObject, Vector3 pos, API_maingame_startQuest.phantomInfo info)
	{
		if (_work != null)
		{
			if (_motion != null) _motion.CleanUp();
			Object.Destroy(_work.gameObject);
			_loopEffect.Clear();
		}
		_work = newGameObject.GetComponent<MGUnitWork>();
		_motion = newGameObject.GetComponent<MGUnitMotionBase>();
		newGameObject.transform.localPosition = pos;

		// An enemy only swaps its unit; its stats stay the same.
		if (_isEnemy) return;

		// The rate is read before _maxHp changes. At 600/1000 HP and a new maximum of 1500 the
		// unit gets 900. Rounding up with a minimum of 1 means a change never leaves the unit at 0
		// HP.
		float hpRate = NowHpRate;
		// The cooldown is set on the form being left, not on the one being taken.
		_coolDown[_master] = _master.COOLDOWN;
		_master = info;
		_maxHp = info.HP;
		_nowHp = Mathf.Clamp(Mathf.CeilToInt(_maxHp * hpRate), 1, _maxHp);
		_skill.updateAffectedParam();
	}

	//=========================
	// エフェクト
	//=========================

	/// <summary>
	/// エフェクトを出す (isCenter: 体の中心、でなければ足元)
	/// </summary>
	public void SetEffect(string resID, bool isCenter)
	{
		SetEffect(MGManager.Prefab.get<GameObject>(resID), resID, isCenter);
	}

	public void SetEffect(GameObject prefab, string resID, bool isCenter)
	{
		if (prefab == null || _work == null) return;
		SACustomBehaviour.CreateWork(prefab, MGManager.Wave.RootTrs, isCenter ? CenterPosition : FootPosition);
	}

	/// <summary>
	/// 消すまで続くエフェクト (ユニットについて動く)
	/// </summary>
	public void SetLoopEffect(string resID, bool isCenter)
	{
		// Each resID has at most one loop effect, so repeated calls do nothing.
		if (_work == null || _loopEffect.ContainsKey(resID)) return;
		GameObject prefab = MGManager.Prefab.get<GameObject>(resID);
		if (prefab == null) return;
		// The offset is relative to the unit, CENTER_HEIGHT 80 up for the body centre.
		_loopEffect.Add(resID, SACustomBehaviour.CreateWork(prefab, _work.CacheTransform, new Vector3(0f, isCenter ? CENTER_HEIGHT : 0f, 0f)));
	}

	/// <summary>
	/// エフェクトコードを含む続くエフェクトを消す
	/// </summary>
	public void LoopEffectDestroy(string code)
	{
		var keys = new List<string>(_loopEffect.Keys);
		foreach (string key in keys)
		{
			// The match is by substring, so one code removes every effect ID that contains it.
			if (key.Contains(code) == false) continue;
			if (_loopEffect[key] != null) Object.Destroy(_loopEffect[key]);
			_loopEffect.Remove(key);
		}
	}
}
