/*
 * Runs one skill action for a battle unit as a coroutine: it turns the skill's effect entries into
 * execute-info objects, loads the attack effect prefabs, moves the attacker toward its targets
 * when needed, applies damage for attack entries and instant effects for the rest, then completes.
 * ActionUpdate fetches the request, and ActionMain drives the sequence. SkillDecode fills the
 * shared entry list, target list and flags that AttackExecute, AttackTrigger and OtherSkillExecute
 * read afterwards. TriggerCallback stays registered on the unit's motion from the start of
 * ActionMain until just before Complete.
 */
using System;
using System.Collections.Generic;

public class MGAction_SkillExecute : MGActionBase
{
	private const float MOVE_TIME_DEFINE = 0.1f;
	/// <summary>
	/// Half-width in UI units that a damage number is kept inside. AttackAtouch narrows it by half
	/// the number's width before clamping the popup's x.
	/// </summary>
	private const float DISP_DAMAGE_LIMIT_X = 300f;
	/// <summary>
	/// Cleared in AttackExecute and set at the end of AttackAtouch. Once it is set, AttackTrigger
	/// returns at once, so a later trigger does not apply damage again.
	/// </summary>
	private bool _isAtkTrggerd;
	/// <summary>
	/// Decided in SkillDecode. It stays false for enemies, and for player units that have no
	/// single-target attack entry.
	/// </summary>
	private bool _isMove;
	private int _beforeComboCount;
	private int _aftertComboCount;
	/// <summary>
	/// Offsets added to a target's centre position for the charge-cancel label, the critical label
	/// and the element weak/resist label.
	/// </summary>
	private UnityEngine.Vector3 CANCEL_EFFECT_SHIFT_POS = new UnityEngine.Vector3(0f, 100f, 0f);
	private UnityEngine.Vector3 CRITICAL_EFFECT_SHIFT_POS = new UnityEngine.Vector3(0f, 50f, 0f);
	private UnityEngine.Vector3 ELEMENT_EFFECT_SHIFT_POS = new UnityEngine.Vector3(0f, 0f, 0f);
	/// <summary>
	/// One entry for each skill effect whose Setup returned true, in skillEffectList order.
	/// </summary>
	private List<MGSkillExecuteInfo> _skInfoBaseList = new List<MGSkillExecuteInfo>();
	/// <summary>
	/// Targets of all attack entries with duplicates removed, in first-seen order. These units
	/// receive the attack effect, counter rolls and SP gain, and follow-attack entries are
	/// retargeted to this list.
	/// </summary>
	private List<MGChrParam> _atkTgtPrmList = new List<MGChrParam>();
	private string _strAttackEffect = string.Empty;
	/// <summary>
	/// Set only for player units whose order log is a special attack and whose rarity is 6;
	/// otherwise it stays empty.
	/// </summary>
	private string _strRare6FBEffect = string.Empty;
	private bool _isAttackSkillHave;
	private bool _isOtherSkillHave;
	protected MGChrParam TrgPrm
	{
		get;
		set;
	}
	private MGActionRequest_SkillExecute Req
	{
		get;
		set;
	}
	protected override System.Collections.IEnumerator ActionUpdate()
	{
		// Every later step reads Req, so it must be fetched before ActionMain starts.
		this.Req = base.getMaker<MGActionRequest_SkillExecute>();
		yield return StartCoroutine(this.ActionMain());
		yield break;
	}
	protected virtual System.Collections.IEnumerator ActionMain()
	{
		MGUtility.CreateInfomationObject(this.Req.SKInfo.SKILL_NAME);
		this.TrgPrm = this.Req.Owner;
		// The same method is removed at the end through an equal delegate, which compares equal by
		// target and method, so the removal matches this registration.
		this.TrgPrm.Motion.AddTriggerCB(new MGUnitMotionBase.TriggerCallback(this.TriggerCallback));
		this._beforeComboCount = MGManager.Combo.GetCount;
		this._aftertComboCount = this._beforeComboCount;
		// A code starting with "EF" names its own effect resource. The id is cleared when the
		// resource manager does not know it, so no load is requested.
		if (this.Req.SKInfo.WAKE_EFFECT_CODE.IndexOf("EF") == 0)
		{
			//アタックエフェクト解析
			this._strAttackEffect = "RES_ID_" + this.Req.SKInfo.WAKE_EFFECT_CODE;
			if (!WeldaNex.SAResourceManager.HasResourceID(this._strAttackEffect))
			{
				this._strAttackEffect = string.Empty;
			}
		}
		else if (this.Req.SKInfo.SKILL_DIV == 0 && this.TrgPrm.IsEnemy)
		{
			//通常攻撃(敵)
			this._strAttackEffect = "RES_ID_EF1004_1";
		}
		// A load is requested only when the prefab is not already loaded. Completion is awaited
		// after SkillDecode.
		if (this._strAttackEffect != string.Empty && !base.SACB_IsPrefabLoaded_ByName(this._strAttackEffect))
		{
			base.SACB_GetObjectRequest(this._strAttackEffect, typeof(UnityEngine.GameObject));
		}
		//レア6フォースブレイクエフェクトのロード
		if (!this.TrgPrm.IsEnemy && this.TrgPrm.Order.ACTION_LOG == MGDef.ATTACKLOG.SPECIAL_ATTACK)
		{
			this._strRare6FBEffect = this.getRare6FBEffectResId(this.TrgPrm);
			if (!string.IsNullOrEmpty(this._strRare6FBEffect))
			{
				base.SACB_GetObjectRequest(this._strRare6FBEffect, typeof(UnityEngine.GameObject));
			}
		}
		// skip 1 frame
		yield return 0;
		this.SkillDecode();
		// Waits until every requested prefab has finished loading.
		while (!base.SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}
		// Rebuilds the id even if it was cleared above. The IsPrefabLoaded checks below keep an
		// unloaded effect from being applied.
		if (this.Req.SKInfo.WAKE_EFFECT_CODE.IndexOf("EF") == 0)
		{
			//アタックエフェクト解析
			this._strAttackEffect = "RES_ID_" + this.Req.SKInfo.WAKE_EFFECT_CODE;
		}
		// Attack entries run first: the effect plays on each distinct target, then AttackExecute
		// runs. Non-attack entries follow.
		if (this._isAttackSkillHave)
		{
			if (this._strAttackEffect != string.Empty)
			{
				foreach (MGChrParam current in this._atkTgtPrmList)
				{
					if (base.SACB_IsPrefabLoaded_ByName(this._strAttackEffect))
					{
						current.SetEffect(base.SACB_GetLoadedPrefab<UnityEngine.GameObject>(this._strAttackEffect), this._strAttackEffect, true);
					}
				}
			}
			yield return this.StartCoroutine(this.AttackExecute());
		}
		if (this._isOtherSkillHave)
		{
			// When the skill has no attack entry, the effect plays on the user instead.
			if (!this._isAttackSkillHave && this._strAttackEffect != string.Empty && base.SACB_IsPrefabLoaded_ByName(this._strAttackEffect))
			{
				this.TrgPrm.SetEffect(base.SACB_GetLoadedPrefab<UnityEngine.GameObject>(this._strAttackEffect), this._strAttackEffect, true);
			}
			yield return this.StartCoroutine(this.OtherSkillExecute());
		}
		this.TrgPrm.Motion.RemoveTriggerCB(new MGUnitMotionBase.TriggerCallback(this.TriggerCallback));
		base.Complete();
		yield break;
	}
	public void SkillDecode()
	{
		foreach (API_maingame_startQuest.skillEffectInfo skEffInfo in this.Req.SKInfo.skillEffectList)
		{
			MGSkillExecuteInfo executeInfo = new MGSkillExecuteInfo();
			if (executeInfo.Setup(this.TrgPrm, this.Req.SKInfo, skEffInfo))
			{
				this._skInfoBaseList.Add(executeInfo);
			}
		}
		// Removes the user's EF5001 loop effect. The same id is removed from a target whose charge
		// is cancelled.
		this.TrgPrm.LoopEffectDestroy("EF5001");
		bool hasSingleAttack = false;
		foreach (MGSkillExecuteInfo skInfo in this._skInfoBaseList)
		{
			if (!skInfo.IsAttackSkill)
			{
				this._isOtherSkillHave = true;
			}
			else
			{
				this._isAttackSkillHave = true;
				foreach (MGChrParam target in skInfo.TargetList)
				{
					if (!this._atkTgtPrmList.Contains(target))
					{
						this._atkTgtPrmList.Add(target);
					}
				}
				// An ATTACK_1 entry counts as a single attack, which lets a player unit move in if
				// its weapon allows.
				if (skInfo.SKEffInfo.SKILL_EFFECT_DIV == (int)MGDef.SKILL_EFFECT_DIV.ATTACK_1)
				{
					hasSingleAttack = true;
				}
			}
		}
		// This second pass runs only after the full target union exists, so follow-attack entries
		// get every attack target.
		foreach (MGSkillExecuteInfo skInfo in this._skInfoBaseList)
		{
			if (skInfo.IsTargetFollowAttack)
			{
				skInfo.SetTargetFromList(this._atkTgtPrmList);
			}
		}
		if (this.TrgPrm.IsEnemy)
		{
			this._isMove = false;
		}
		else if (hasSingleAttack)
		{
			this._isMove = MGDef.WeaponInfo.IsMoveAttack(this.TrgPrm.Master.WEAPON);
		}
	}
	protected System.Collections.IEnumerator AttackExecute()
	{
		MGManager.Camera.setTarget(UnityEngine.Vector3.zero, 1f, 1f);
		this._isAtkTrggerd = false;
		if (this._isMove)
		{
			this.TrgPrm.Motion.Request(MGDef.UNIT_MOTION.ATK_MOVE);
			// By default the user moves 80 units right of its own foot. With exactly one target it
			// stops 120 left of that target's foot. The tween takes 0.1 s during soul burst and
			// 0.2 s otherwise.
			UnityEngine.Vector3 b = this.TrgPrm.FootPosition + new UnityEngine.Vector3(80f, 0f, 0f);
			if (this._atkTgtPrmList.Count == 1)
			{
				b = this._atkTgtPrmList[0].FootPosition + new UnityEngine.Vector3(-120f, 0f, 0f);
			}
			this.TrgPrm.Work.Tween_MoveTarget(b, MGManager.SoulBurst.IsActive ? 0.1f : 0.2f, iTween.EaseType.easeOutSine);
			while (this.TrgPrm.Work.isTweenActive)
			{
				yield return 0;
			}
			// The camera uses a wide offset unless this is a special skill with one target; in
			// that case it zooms to 1.2 on the target.
			if (this._atkTgtPrmList.Count > 1 || this.Req.SKInfo.SKILL_DIV != (int)MGDef.SKILL_MASTER_DIV.SPECIAL)
			{
				MGManager.Camera.setTarget(new UnityEngine.Vector3(50f, 0f, 0f), 1f, 0.2f);
			}
			else if (this._atkTgtPrmList.Count > 0)
			{
				MGManager.Camera.setTarget(this._atkTgtPrmList[0].FootPosition, 1.2f, 0.2f);
			}
			while (!this.TrgPrm.Motion.IsMotionEndOrIdle)
			{
				yield return 0;
			}
		}
		if (this.Req.IsMotion)
		{
			yield return this.StartCoroutine(this.MotionSetWait(this.TrgPrm, MGDef.UNIT_MOTION.ATTACK));
		}
		// A direct call. If the motion trigger already applied damage, the flag makes it return at
		// once.
		this.AttackTrigger();
		// Movers and enemies tween back to their base position after the hit.
		if (this._isMove || this.TrgPrm.IsEnemy)
		{
			this.TrgPrm.Work.Tween_MoveTarget(this.TrgPrm.Work.BasePosition, MGManager.SoulBurst.IsActive ? 0.1f : 0.2f, iTween.EaseType.easeOutSine);
			while (this.TrgPrm.Work.isTweenActive)
			{
				yield return 0;
			}
		}
		MGManager.Camera.setTarget(UnityEngine.Vector3.zero, 1f, 0.4f);
		yield break;
	}
	/// <summary>
	/// The flag is checked only on entry, and each AttackAtouch sets it. As a result every attack
	/// entry still runs within this one call.
	/// </summary>
	protected override void AttackTrigger()
	{
		if (this._isAtkTrggerd)
		{
			return;
		}
		foreach (MGSkillExecuteInfo current in this._skInfoBaseList)
		{
			if (current.IsAttackSkill)
			{
				this.AttackAtouch(current);
			}
		}
	}
	/// <summary>
	/// Damage comes from the sum of Atk, Def, Spd and MaxHp weighted by the entry's percentages,
	/// raised by the ATK_PCT bonus. Example: AtkBase 1000, ATK_PCT 150, bonus 20 gives 1500 + 300 =
	/// 1800. Against defense 200 with rate 1, the result is 1800 × 1000/(1000+200×5) = 900.
	/// </summary>
	protected void AttackAtouch(MGSkillExecuteInfo atkInfo)
	{
		MGChrParam attacker = atkInfo.Attacker;
		API_maingame_startQuest.skillEffectInfo sKEffInfo = atkInfo.SKEffInfo;
		bool isCriticalAbsolute = MGSkill.IsSkillHave(attacker, new MGDef.SKILL_EFFECT_DIV[]
		{
			MGDef.SKILL_EFFECT_DIV.CRITICAL_ABSOLUTE
		});
		SkillAffectedParam skillAffectedParam = MGSkill.getSkillAffectedParam(attacker, null);
		bool isSpecial = this.Req.SKInfo.SKILL_DIV == (int)MGDef.SKILL_MASTER_DIV.SPECIAL;
		float attackPower = (float)attacker.AtkBase * (float)sKEffInfo.ATK_PCT * 0.01f;
		attackPower += (float)attacker.DefBase * (float)sKEffInfo.DEF_PCT * 0.01f;
		attackPower += (float)attacker.SpdBase * (float)sKEffInfo.SPD_PCT * 0.01f;
		attackPower += (float)attacker.MaxHp * (float)sKEffInfo.HP_PCT * 0.01f;
		attackPower += attackPower * (float)skillAffectedParam.ATK_PCT * 0.01f;
		int criticalPct = attacker.CriticalPactBase + skillAffectedParam.CRIT_PCT;
		// OPT_1 is the number of hit rounds; a value of 0 or less means one round.
		int hitCount = (sKEffInfo.OPT_1 > 0) ? sKEffInfo.OPT_1 : 1;
		// The combo count is taken once and advanced locally each round in which a player hit
		// lands, so later rounds use a higher combo rate.
		int count = MGManager.Combo.GetCount;
		bool isAnyHit = false;
		bool isCritical = false;
		bool isCancel = false;
		bool isLifeSteal = false;
		bool isHitStop = false;
		for (int i = 0; i < hitCount; i++)
		{
			bool isHit = false;
			foreach (MGChrParam current in atkInfo.TargetList)
			{
				// An invisible target plays the evade effect, takes no damage and does not count
				// as a hit.
				if (MGSkill.getInvisible(current) != null)
				{
					//回避！
					current.SetEffect("RES_ID_EF4009", true);
				}
				else
				{
					SkillAffectedParam targetAffectedParam = MGSkill.getSkillAffectedParam(current, attacker);
					float defense = (float)current.DefBase;
					// Defense is floored at 1.
					defense = Math.Max(1f, defense + defense * (float)targetAffectedParam.DEF_PCT * 0.01f);
					bool isCriticalHit = false;
					if (isCriticalAbsolute)
					{
						isCriticalHit = true;
					}
					else
					{
						int criticalRate = criticalPct + targetAffectedParam.SUFFER_CRI_PCT;
						// Random.Range with int bounds returns 0..99. A rate of 100 or more always
						// crits, and a rate of 0 or less never does.
						if (criticalRate > UnityEngine.Random.Range(0, 100))
						{
							isCriticalHit = true;
						}
					}
                    
					// Example: DMG_PCT 10 with a critical and CriticalDamageBase 50 gives 0.9 +
					// 0.5 = 1.4.
					float damageRate = 1f - (float)targetAffectedParam.DMG_PCT * 0.01f;
					if (isCriticalHit)
					{
						damageRate += (float)attacker.CriticalDamageBase * 0.01f;
					}
					if (!this.TrgPrm.IsEnemy)
					{
						damageRate *= MGComboManager.GetComboRate(count);
					}
					float damage = attackPower * ((float)attacker.AtkBase / ((float)attacker.AtkBase + defense * 5f)) * damageRate;
					damage = UnityEngine.Mathf.Max(1f, damage);
					int damageBeforeShield = (int)damage;
					// A shield may absorb the hit. If it drops to 0, the effect plays and the
					// target is not counted as hit.
					damage = (float)current.Skill.AffectShieldSkill(damageBeforeShield);
					if (damage < (float)damageBeforeShield)
					{
						if (damage <= 0f)
						{
							//ガッツ！
							current.SetEffect("RES_ID_EF4009", true);
						}
					}
					if (damage > 0f)
					{
						isHit = true;
						isAnyHit = true;
						API_maingame_startQuest.skillEffectInfo poison = MGSkill.getPoison(current);
						if (poison != null)
						{
							// Poison adds a ceiling percentage on top. Example: 900 with ATK_PCT
							// 10 becomes 990.
							damage += (int)UnityEngine.Mathf.Ceil(damage * (float)poison.ATK_PCT * 0.01f);
						}
						int hitDamage = (int)damage;
						MGManager.Battle.SetDamage(current, hitDamage);
						current.Skill.EraceCheckDamageDeal();
						if (isCriticalHit)
						{
							//クリティカル！
							UnityEngine.Vector3 pos = current.CenterPosition + this.CRITICAL_EFFECT_SHIFT_POS;
							// The round index i staggers the popup's time and position.
							attacker.Work.StartCoroutine(this.createCriticalEffect(i, pos));
							isCritical = true;
						}
						if (MGManager.SoulBurst.IsActive && !this.TrgPrm.IsEnemy)
						{
							current.SetEffect("RES_ID_EF4018G", true);
						}
						else
						{
							current.SetEffect("RES_ID_EF1100_1", true);
						}
						if (!string.IsNullOrEmpty(this._strRare6FBEffect))
						{
							current.SetEffect(base.SACB_GetLoadedPrefab<UnityEngine.GameObject>(this._strRare6FBEffect), this._strRare6FBEffect, true);
						}
						if (targetAffectedParam.WEAK_TYPE != MGDef.WEAK_TYPE.NONE)
						{
							string path = (targetAffectedParam.WEAK_TYPE != MGDef.WEAK_TYPE.STRONG) ? "RES_ID_UIOBJECTMAINGAME_ELEMENTWEAK" : "RES_ID_UIOBJECTMAINGAME_ELEMENTREGIST";
							WeldaNex.SACustomBehaviour.CreateWork(MGManager.Prefab.get<UnityEngine.GameObject>(path), MGManager.UITransform, current.CenterPosition + this.ELEMENT_EFFECT_SHIFT_POS);
						}
						// On a successful cancel, the charge loop effect is removed, the label is
						// shown, a living unit's timeline entry is cancelled, and enemy cancels
						// are counted.
						if (current.Order.Cancel(this.Req.IsLogAction(attacker)))
						{
							current.LoopEffectDestroy("EF5001");
							//チャージキャンセル！
							WeldaNex.SACustomBehaviour.CreateWork(MGManager.Prefab.get<UnityEngine.GameObject>("RES_ID_UIOBJECTMAINGAME_CANCELACTION"), MGManager.UITransform, current.CenterPosition + this.CANCEL_EFFECT_SHIFT_POS);
							isCancel = true;
							if (!current.IsDead)
							{
								MGManager.Timeline.setCancel(current);
							}
							if (current.IsEnemy)
							{
								MGManager.Battle.addCancelAttackCnt(1);
							}
						}
						// Counts decimal digits. Example: 990 has 3 digits, so limitX is 300 −
						// 3×32/2 = 252. A target at x 280 shifts by −28.
						int digitLimit = 10;
						int digitCount = 1;
						while (hitDamage >= digitLimit)
						{
							digitLimit *= 10;
							digitCount++;
						}
						float digitWidth = isSpecial ? 50f : 32f;
						float limitX = DISP_DAMAGE_LIMIT_X - (float)digitCount * digitWidth / 2f;
						float x = current.FootPosition.x;
						float shiftX = 0f;
						if (x > limitX)
						{
							shiftX = limitX - x;
						}
						else if (x < -limitX)
						{
							shiftX = -limitX - x;
						}
						attacker.Work.StartCoroutine(this.createDamageNumber(hitDamage, isSpecial, i, current.FootPosition + new UnityEngine.Vector3(shiftX, 0f, 0f)));
						// A dead target plays the down motion and is cancelled on the timeline.
						if (current.IsDead)
						{
							//死んだ。。
							current.Motion.Request(MGDef.UNIT_MOTION.DOWN);
							MGManager.Timeline.setCancel(current);
						}
						else
						{
							current.Motion.Request(MGDef.UNIT_MOTION.DAMAGE);
						}
						// Life steal uses the damage after poison is added.
						if (this.RecoverLifeSteal((int)damage, isCriticalHit, current.IsDead))
						{
							isLifeSteal = true;
						}
					}
				}
			}
			// A player hit in a round adds one combo and feeds soul burst with the count from
			// before the increment. An enemy hit resets the combo and the cancel count.
			if (isHit)
			{
				if (!this.Req.Owner.IsEnemy)
				{
					MGManager.Combo.AddComboCount(1);
					MGManager.SoulBurst.AddGauge(count);
					count++;
				}
				else
				{
					MGManager.Combo.ResetCount();
					MGManager.Battle.resetCancelAttackCnt();
				}
			}
		}
		if (isLifeSteal)
		{
			attacker.SetEffect("RES_ID_EF4002G", true);
		}
		// Each distinct target rolls for a counter unless it is dead or this request is itself a
		// counter. OPT_1 30 succeeds on rolls 0..30, which is 31%. Every target gains SP whether
		// or not it was hit.
		foreach (MGChrParam current in this._atkTgtPrmList)
		{
			if (!current.IsDead && !this.Req.IsCounter)
			{
				API_maingame_startQuest.skillEffectInfo battleskillEffectByDiv = MGSkill.getCounterSkill(current);
				if (battleskillEffectByDiv != null && battleskillEffectByDiv.OPT_1 >= UnityEngine.Random.Range(0, 100))
				{
					// カウンター発動
					MGManager.Action.setCounterRequest(current, battleskillEffectByDiv);
				}
			}
			//SPゲージMAX対応
			if (current.IsEnemy)
			{
				current.addSpGauge(1);
			}
			else
			{
				current.addSpGauge(10);
			}
		}
		// Sounds play only if some hit landed. The critical sound replaces the weapon sound.
		if (isAnyHit)
		{
			if (isCritical)
			{
                //クリティカルヒットの音を鳴らす
				WeldaNex.SAAudioManager.Play("RES_ID_SE_1074", false, 2f);
			}
			if (isCancel)
			{
				//チャージキャンセルの音
				WeldaNex.SAAudioManager.Play("RES_ID_SE_0031", false, 2f);
				if (this.Req.SKInfo.SKILL_DIV == (int)MGDef.SKILL_MASTER_DIV.SPECIAL)
				{
					MGManager.Camera.setHitStop(10, 0.01f);
				}
				MGManager.Camera.setShake(0.2f, 10);
			}
			if (!isCritical)
			{
				//攻撃音
				if (attacker.Master != null)
				{
					WeldaNex.SAAudioManager.Play(MGDef.WeaponInfo.GetSE_RESID(attacker.Master.WEAPON, 2), false, 2f);
				}
				else
				{
					WeldaNex.SAAudioManager.Play("RES_ID_SE_1032", false, 2f);
				}
			}
		}
		// Non-special skills give the owner 30 SP. Special skills trigger a hit stop instead. The
		// shake always happens.
		if (this.Req.SKInfo.SKILL_DIV != (int)MGDef.SKILL_MASTER_DIV.SPECIAL)
		{
			this.Req.Owner.addSpGauge(30);
		}
		else
		{
			isHitStop = true;
		}
		if (isHitStop)
		{
			MGManager.Camera.setHitStop(10, 0.01f);
		}
		MGManager.Camera.setShake(0.2f, 10);
		this._isAtkTrggerd = true;
	}
	/// <summary>
	/// If the skill has no attack target, the SPECIAL motion plays first. Then every non-attack
	/// entry executes, and ward effects run on all units.
	/// </summary>
	protected System.Collections.IEnumerator OtherSkillExecute()
	{
		if (this._atkTgtPrmList.Count == 0)
		{
			yield return this.StartCoroutine(this.MotionSetWait(this.TrgPrm, MGDef.UNIT_MOTION.SPECIAL));
		}
		MGManager.Camera.setTarget(UnityEngine.Vector3.zero, 1f, 1f);
		foreach (MGSkillExecuteInfo current in this._skInfoBaseList)
		{
			if (!current.IsAttackSkill)
			{
				current.ExecuteInstante();
			}
		}
		MGBattleInfo battle = MGManager.Battle;
		List<MGChrParam> allParam = battle.AllParam;
		foreach (MGChrParam prm in allParam)
		{
			prm.SkillWardEffectExecute();
		}
		yield break;
	}
	/// <summary>
	/// Waits 0.15 s per round index, then offsets the popup. Index 3 gives (30, 75), and index 6
	/// gives (0, 45).
	/// </summary>
	private System.Collections.IEnumerator createDamageNumber(int damage, bool isSpecial, int delay, UnityEngine.Vector3 pos)
	{
		yield return new UnityEngine.WaitForSeconds((float)delay * 0.15f);
		float x = (float)(delay % 5 * 10 - delay / 5 * 10);
		float y = (float)(delay % 5 * 25 + delay / 5 * 20);
		UnityEngine.GameObject go = WeldaNex.SACustomBehaviour.CreateWork(MGManager.Prefab.get<UnityEngine.GameObject>((!isSpecial) ? "RES_ID_UIOBJECTMAINGAME_DAMAGEDISP" : "RES_ID_UIOBJECTMAINGAME_DAMAGEDISPSP"), MGManager.UITransform, pos + new UnityEngine.Vector3(x, y, 0f));
		UIObjectMainGame_AnimateObjectCommon dmg = go.GetComponent<UIObjectMainGame_AnimateObjectCommon>();
		dmg.Setup(damage);
		yield break;
	}
	private System.Collections.IEnumerator createCriticalEffect(int delay, UnityEngine.Vector3 pos)
	{
		yield return new UnityEngine.WaitForSeconds((float)delay * 0.15f);
		float x = (float)(delay % 5 * 10 - delay / 5 * 10);
		float y = (float)(delay % 5 * 25 + delay / 5 * 20);
		WeldaNex.SACustomBehaviour.CreateWork(MGManager.Prefab.get<UnityEngine.GameObject>("RES_ID_UIOBJECTMAINGAME_CRITICALACTION"), MGManager.UITransform, pos + new UnityEngine.Vector3(x, y, 0f));
		yield break;
	}
	/// <summary>
	/// Every instant life-steal entry is evaluated without stopping early, then the general
	/// life-steal check runs. The method returns true if any of them applied.
	/// </summary>
	public bool RecoverLifeSteal(int damageValue, bool isCritical, bool isDown)
	{
		bool result = false;
		foreach (MGSkillExecuteInfo current in this._skInfoBaseList)
		{
			if (!current.IsLifeStillSkill_Instante)
			{
				continue;
			}
			if (MGSkill.RecoverLifeStealCalc(this.Req.Owner, current.SKEffInfo, damageValue, isCritical, isDown))
			{
				result = true;
			}
		}
		if (MGSkill.execLifeStealSkill(this.Req.Owner, damageValue, isCritical, isDown))
		{
			result = true;
		}
		return result;
	}
	/// <summary>
	/// RARE_RANK is divided by 10 in integer arithmetic, so "62" gives 6. For rarity 6, the fifth
	/// character of FILE_PATH picks the effect, falling back to 1 when it is unknown, and the
	/// element is appended. A non-numeric rank or digit, or a path shorter than five characters,
	/// throws.
	/// </summary>
	private string getRare6FBEffectResId(MGChrParam param)
	{
		string result = string.Empty;
		int rareStar = UnityEngine.Mathf.FloorToInt((float)(int.Parse(param.Master.RARE_RANK) / 10));
		if (rareStar == 6)
		{
			int effectNo = int.Parse(param.Master.FILE_PATH.Substring(4, 1));
			if (!MGPrefabManager.RARE_RANK_6_FB_EFFECT.ContainsKey(effectNo))
			{
				effectNo = 1;
			}
			result = MGPrefabManager.RARE_RANK_6_FB_EFFECT[effectNo] + param.Element;
		}
		return result;
	}
}
