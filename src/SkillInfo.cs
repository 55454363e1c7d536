/*
 * Turns an integer skill division into a skill object, chooses its targets and applies its effect
 * to them. getInstance looks the division up in a static table and creates a fresh instance of the
 * mapped class. The caller then runs Setup with the owner, the master data, the effect data and
 * the chosen enemy; unless TARGET_DIV is 0, Setup calls SetTarget. SetTarget gathers candidates,
 * filters them by element, passes them through the subclass's RemoveDisableTarget and randomly
 * trims them to TARGET_COUNT. ExecuteInstante then acts on TargetList, and some subclasses move
 * Step to ERACE when they finish.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スキル情報（非破棄）
/// </summary>
public abstract class MGSkillInfoBase
{
	/// <summary>
	/// スキルステータス
	/// </summary>
	public enum STEP
	{
		/// <summary>
		/// 生成
		/// </summary>
		CREATE = 0,

		/// <summary>
		/// 対象選択
		/// </summary>
		SET_TARGET,

		/// <summary>
		/// 発動
		/// </summary>
		EXECUTE,

		/// <summary>
		/// 効果適応（ダメージ等）
		/// </summary>
		AFFECT,

		/// <summary>
		/// 消失
		/// </summary>
		ERACE,
	}

	/// <summary>
	/// 個別情報のインスタンスを作る為の辞書
	/// </summary>
	static Dictionary<int, System.Type> InstanceTypeList;
	
	/// <summary>
	/// Runs once, before the class is first used. Several divisions share a class: 1 and 2 both map
	/// to SK0001, and many map to SK0000. Dictionary.Add throws on a key that is already present,
	/// and here that would happen during type initialization, so each new division must get a
	/// distinct key.
	/// </summary>
	static MGSkillInfoBase()
	{
		InstanceTypeList = new Dictionary<int, System.Type>();
		InstanceTypeList.Add( 1, typeof( MGSkillInfo_SK0001 ) );
		InstanceTypeList.Add( 2, typeof( MGSkillInfo_SK0001 ) );
		InstanceTypeList.Add( 10, typeof( MGSkillInfo_SK0010 ) );
		InstanceTypeList.Add( 11, typeof( MGSkillInfo_SK0011 ) );
		InstanceTypeList.Add( 15, typeof( MGSkillInfo_SK0015 ) );
		InstanceTypeList.Add( 20, typeof( MGSkillInfo_SK0020 ) );
		InstanceTypeList.Add( 21, typeof( MGSkillInfo_SK0021 ) );
		InstanceTypeList.Add( 22, typeof( MGSkillInfo_SK0022 ) );
		InstanceTypeList.Add( 23, typeof( MGSkillInfo_SK0023 ) );
		InstanceTypeList.Add( 24, typeof( MGSkillInfo_SK0024 ) );
		InstanceTypeList.Add( 30, typeof( MGSkillInfo_SK0030 ) );
		InstanceTypeList.Add( 40, typeof( MGSkillInfo_SK0040 ) );
		InstanceTypeList.Add( 41, typeof( MGSkillInfo_SK0000 ) );
		InstanceTypeList.Add( 50, typeof( MGSkillInfo_SK0000 ) );
		InstanceTypeList.Add( 51, typeof( MGSkillInfo_SK0000 ) );
		InstanceTypeList.Add( 52, typeof( MGSkillInfo_SK0000 ) );
		InstanceTypeList.Add( 53, typeof( MGSkillInfo_SK0000 ) );
		InstanceTypeList.Add( 101, typeof( MGSkillInfo_SK0101 ) );
		InstanceTypeList.Add( 102, typeof( MGSkillInfo_SK0102 ) );
		InstanceTypeList.Add( 104, typeof( MGSkillInfo_SK0000 ) );
		InstanceTypeList.Add( 105, typeof( MGSkillInfo_SK0000 ) );
		InstanceTypeList.Add( 106, typeof( MGSkillInfo_SK0000 ) );
		InstanceTypeList.Add( 110, typeof( MGSkillInfo_SK0000 ) );
		InstanceTypeList.Add( 111, typeof( MGSkillInfo_SK0000 ) );
		InstanceTypeList.Add( 112, typeof( MGSkillInfo_SK0112 ) );
		InstanceTypeList.Add( 113, typeof( MGSkillInfo_SK0000 ) );
		InstanceTypeList.Add( 114, typeof( MGSkillInfo_SK0114 ) );
		InstanceTypeList.Add( 115, typeof( MGSkillInfo_SK0000 ) );
		InstanceTypeList.Add( 116, typeof( MGSkillInfo_SK0116 ) );
		InstanceTypeList.Add( 120, typeof( MGSkillInfo_SK0000 ) );
	}

	/// <summary>
	/// 個別情報の生成
	/// </summary>
	/// <returns>個別情報のインスタンス</returns>
	public static MGSkillInfoBase getInstance( int skillDiv )
	{
		// An unregistered division returns null, so callers must check the result before calling
		// Setup. Activator.CreateInstance needs a public parameterless constructor, which every
		// registered class has implicitly.
		if( InstanceTypeList.ContainsKey( skillDiv ) ) {
			return System.Activator.CreateInstance( InstanceTypeList[ skillDiv ] ) as MGSkillInfoBase;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Assigned only in Setup, so Owner is null until Setup has run, and SetTarget dereferences it.
	/// </summary>
	private MGChrParam _ownerParam;
	protected MGChrParam Owner { get { return _ownerParam; } }

	/// <summary>
	/// スキルマスター情報
	/// </summary>
	private API_maingame_startQuest.skillInfo	_skInfo;
	public API_maingame_startQuest.skillInfo SKInfo { get { return _skInfo; } }

	/// <summary>
	/// スキル効果情報
	/// </summary>
	private API_maingame_startQuest.skillEffectInfo _skEffInfo;
	public API_maingame_startQuest.skillEffectInfo SKEffInfo { get { return _skEffInfo; } }

	/// <summary>
	/// 対象となるパーティキャラクター情報
	/// </summary>
	private List<MGChrParam> _targetList = new List<MGChrParam>();
	public List<MGChrParam> TargetList { get { return _targetList; } }

	/// <summary>
	/// 指定した敵のターゲット
	/// </summary>
	private MGChrParam _selectedEnemyTarget;
	
	/// <summary>
	/// スキルステータス
	/// </summary>
	protected STEP _step;
	public STEP Step { get { return _step; } }

	/// <summary>
	/// ダメージ計算式用のID
	/// </summary>
	private int _uniqID;

	/// <summary>
	/// TARGET_DIV 0 is also the value for which Setup skips SetTarget. TargetList then stays as it
	/// was (empty for a new instance) unless SetTargetFromList fills it.
	/// </summary>
	public bool IsTargetFollowAttack { get { return _skEffInfo.TARGET_DIV == 0; } }

	/// <summary>
	/// SetTarget has no case for 20. For a non-enemy owner the candidate list therefore starts
	/// empty; for an enemy owner the division is rewritten to 1.
	/// </summary>
	public bool IsTargetInputSelect { get { return _skEffInfo.TARGET_DIV == 20; } }

	public bool IsAttackSkill { get {
			return _skEffInfo.SKILL_EFFECT_DIV == 1 ||
				_skEffInfo.SKILL_EFFECT_DIV == 2;
		} }
	
	/// <summary>
	/// ステータスの変更
	/// </summary>
	public void setStatus( STEP step )
	{
		// Lets outside code advance the step. Some ExecuteInstante overrides also write _step
		// directly.
		_step = step;
	}

	/// <summary>
	/// 生成。必要な情報をセットする
	/// </summary>
	/// <param name="owner">パーティキャラクター情報</param>
	/// <param name="skInfo">スキルマスター情報</param>
	/// <param name="skEffInfo">スキル効果情報</param>
	/// <param name="selectedTarget">指定した敵のターゲット</param>
	/// <returns></returns>
	public virtual bool Setup( MGChrParam owner, API_maingame_startQuest.skillInfo skInfo, API_maingame_startQuest.skillEffectInfo skEffInfo, MGChrParam selectedTarget )
	{
		// Every field that SetTarget reads (Owner, SKEffInfo, the selected enemy) is assigned
		// before SetTarget runs, so this order must be kept.
		this._ownerParam = owner;
		this._skInfo = skInfo;
		this._skEffInfo = skEffInfo;
		this._step = STEP.CREATE;
		this._selectedEnemyTarget = selectedTarget;

		if (_skEffInfo.TARGET_DIV != 0) {
			this.SetTarget();
		}

		// The base version always reports success. SK0101 overrides Setup to return false when its
		// HP condition fails.
		return true;
	}

	/// <summary>
	/// 対象を入れる
	/// </summary>
	private void SetTarget()
	{
		// Works on local copies, so the enemy rewrite and the multi-range override never change
		// the effect master data.
		int targetDiv = this.SKEffInfo.TARGET_DIV;
		int targetCount = this.SKEffInfo.TARGET_COUNT;

		//敵キャラの場合、指定した相手(5)・入力指定(20以上)は区分1から1人を対象にする。
		if(Owner.IsEnemy)
		{
			// Example: an enemy using division 25 with count 3 is handled as division 1 with count
			// 1, which picks one random candidate from the enemy's own team.
			if (targetDiv == 5 || targetDiv >= 20)
			{
				targetDiv = 1;
				targetCount = 1;
			}
		}

		//ここで、選択対象取得前にフラグを見て必要であれば対象人数を0にし、指定範囲全てを攻撃対象に取る。
		if (MGSkill.IsSkillHave(Owner,MGDef.SKILL_EFFECT_DIV.TARGET_RANGE_MULTI))
		{
			// A count of 0 skips the random trim below, so every candidate that survives filtering
			// becomes a target. The check is made against the owner, not the targets.
			targetCount = 0;
		}

		//*******************************
		// 対象リストアップ
		//*******************************
		List<MGChrParam> list = new List<MGChrParam>();
		//キャラクター情報を得る
		switch( targetDiv ) {

		// なし
		case 0:
			break;

		case 1:
			// Division 1 targets the owner's own side: the ENEMY team for an enemy owner, MYPARTY
			// otherwise.
			list = MGManager.Battle.AlivalParamList( Owner.IsEnemy ? MGDef.TEAM.ENEMY : MGDef.TEAM.MYPARTY );
			break;

		case 2:
			// Division 2 targets the opposite side of the owner.
			list = MGManager.Battle.AlivalParamList( Owner.IsEnemy ? MGDef.TEAM.MYPARTY : MGDef.TEAM.ENEMY );
			break;

		// 全体
		case 3:
			list = MGManager.Battle.AlivalParamList( MGDef.TEAM.ALL );
			break;

		// 自分
		case 4:
			// The owner is added without any IsDead check; later filtering is left to the
			// subclass.
			list.Add( Owner );
			break;

		// 指定した相手
		case 5:
			//指定した敵が死んでいる場合は、敵の先頭を入れておく。
			if(_selectedEnemyTarget != null)
			{
				// With no selected enemy the list stays empty. If the selected enemy is dead,
				// Battle.TargetEnemy is used instead.
				if(_selectedEnemyTarget.IsDead == true)
				{
					list.Add(MGManager.Battle.TargetEnemy);
				}
				else
				{
					list.Add(_selectedEnemyTarget);
				}
			}
			break;
		}

		//*******************************
		//	属性被り
		//*******************************
		if (this.SKEffInfo.TARGET_ATTRIBUTE != 0)
		{
			// Any TARGET_ATTRIBUTE value not listed below leaves the mask at 0. Since x & 0 is
			// always 0, that empties the candidate list.
			int elementValue = 0;
			switch (this.SKEffInfo.TARGET_ATTRIBUTE)
			{
				//地水火風
				//マスターの俗に言うマジックナンバー部分に具体的な数値を指定したので、直値にしてます。
				case -1:
				// Values -1 and 1 to 4 behave the same: the owner's Element is the mask, and a
				// candidate stays if it shares any bit with it. The attribute value itself is
				// never used as a mask.
				case 1:
				case 2:
				case 3:
				case 4:
					elementValue = Owner.Element;
					break;

				//前衛：2の（キャラの属性-1）% 4 乗
				case -2:
					// Example: Element 3 gives (3-1)%4 = 2, so the mask is 4; Element 1 gives 1.
					// C# remainder keeps the sign, so Element 0 gives -1, Pow yields 0.5, the cast
					// gives 0, and every candidate is dropped.
					elementValue = (int)Mathf.Pow(2f, (float)((Owner.Element - 1) % 4));
					break;

				//後衛：2の（キャラの属性+1）% 4 乗
				case -3:
					// Example: Element 3 gives (3+1)%4 = 0, so the mask is 1; Element 1 gives 2,
					// so the mask is 4; Element 2 gives 8.
					elementValue = (int)Mathf.Pow(2f, (float)((Owner.Element + 1) % 4));
					break;

				default:
					break;
			}
			
			// Builds a new list instead of removing entries in place while iterating.
			List<MGChrParam> matchList = new List<MGChrParam>();
			foreach(MGChrParam pr in list)
			{
				if((pr.Element & elementValue) != 0)
				{
					matchList.Add(pr);
				}
			}

			//属性が一致したキャラだけを残す。
			list = matchList;
		}

		//*******************************
		// リストから使用できないキャラクターを除外
		//*******************************
		list = this.RemoveDisableTarget( list );

		//*******************************
		// ランダムで人数分削ってあげる。
		//*******************************
		if(targetCount > 0)
		{
			// The trim removes entries from list. That relies on RemoveDisableTarget handing back
			// a list of its own, and every override in this file builds a new one.
			List<MGChrParam> selectedTargetList = new List<MGChrParam>();
			List<MGChrParam> tmpRangeUpTargetList = new List<MGChrParam>();
			foreach (MGChrParam pr in list)
			{
				//近距離攻撃できない状態の人を探す。
				if (MGSkill.IsSkillHave(pr, MGDef.SKILL_EFFECT_DIV.STATE_ERROR_NARROW_RANGE))
				{
					// Characters carrying STATE_ERROR_NARROW_RANGE are gathered so they can be
					// chosen first.
					tmpRangeUpTargetList.Add(pr);
				}
			}

			//対象リストからランダムで選ぶ。
			while (list.Count != 0 && tmpRangeUpTargetList.Count != 0 && selectedTargetList.Count < targetCount)
			{
				// UnityEngine.Random.Range with ints excludes the upper bound, so the index is
				// always valid. Example: count 2 with candidates A, B, C where only B is flagged:
				// B is picked here, then one of A or C is picked at random below.
				MGChrParam pr = tmpRangeUpTargetList[UnityEngine.Random.Range(0, tmpRangeUpTargetList.Count)];
				selectedTargetList.Add(pr);
				// The pick is removed from both lists so it cannot be chosen twice.
				list.Remove(pr);
				tmpRangeUpTargetList.Remove(pr);
			}

			//残りも加える。
			while (list.Count != 0 && selectedTargetList.Count < targetCount)
			{
				// Fills the remaining slots at random from the unflagged candidates. If fewer
				// candidates exist than the count, all of them are taken.
				MGChrParam pr = list[UnityEngine.Random.Range(0, list.Count)];
				selectedTargetList.Add(pr);
				list.Remove(pr);
			}

			list = selectedTargetList;
		}

		// Replaces the list reference, so a list read earlier through TargetList no longer
		// reflects the targets.
		_targetList = list;
	}
	
	/// <summary>
	/// 対象を直接指定する場合はこちら
	/// </summary>
	/// <param name="targetList">対象リスト</param>
	public void SetTargetFromList( List<MGChrParam> targetList )
	{
		// Applies only the subclass filter. The enemy division rewrite, the element check and the
		// count trim are all skipped. The caller's list is not kept, because each override returns
		// a new list.
		_targetList = this.RemoveDisableTarget( targetList );
	}

	/// <summary>
	/// 即時実行スキルを実行する（各Classで上書きしてください）
	/// </summary>
	public abstract void ExecuteInstante();
	
	/// <summary>
	/// 対象者リストから、使用不可能の人を削除する。
	/// （各Classで上書きしてください。）
	/// </summary>
	/// <param name="list"></param>
	/// <returns></returns>
	protected abstract List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list );
}

/// <summary>
/// 未実装スキル
/// </summary>
public class MGSkillInfo_SK0000 : MGSkillInfoBase
{
	/// <summary>
	/// Keeps every candidate, including dead ones; ExecuteInstante skips those.
	/// </summary>
	protected override List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list )
	{
		return new List<MGChrParam>( list );
	}

	public override void ExecuteInstante( )
	{
		foreach( MGChrParam charaInfo in TargetList )
		{
			if( charaInfo.IsDead == true ) continue;

			// The effect visual appears only when AddSkillEffect reports that the effect was
			// added.
			if( charaInfo.Skill.AddSkillEffect( Owner.UniqID, this.SKEffInfo ) == true )
			{
				charaInfo.SetEffect( "RES_ID_EF4007G", true );
			}
		}
	}
}

/// <summary>
/// 個別情報 SK0001 攻撃スキル
/// </summary>
public class MGSkillInfo_SK0001 : MGSkillInfoBase
{
	/// <summary>
	/// スキル上限回数
	/// </summary>
	public int MaxHitCount { get { return Mathf.Max( 1, this.SKEffInfo.OPT_1 ); } }

	/// <summary>
	/// 自分を取得
	/// </summary>
	public MGChrParam Attacker { get { return Owner; } }
	
	/// <summary>
	/// スキル効果情報を取得
	/// </summary>
	public API_maingame_startQuest.skillEffectInfo AtkSkEffInfo { get { return this.SKEffInfo; } }

	/// <summary>
	/// No exclusions apply here.
	/// </summary>
	protected override List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list )
	{
		return new List<MGChrParam>( list );
	}

	/// <summary>
	/// 攻撃スキルの実行
	/// </summary>
	public void ExecuteAttack( )
	{
	}

	public override void ExecuteInstante()
	{
	}
}

/// <summary>
/// 個別情報 SK0010 攻撃アクティブＵＰスキル（全体）
/// </summary>
public class MGSkillInfo_SK0010 : MGSkillInfoBase
{
	/// <summary>
	/// Drops characters for which IsSkillHave reports PASSING_DIV10.
	/// </summary>
	protected override List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list )
	{
		List<MGChrParam> nList = new List<MGChrParam>();

		foreach( MGChrParam charaInfo in list )
		{
			//自分がステあの場合は対象外
			if( MGSkill.IsSkillHave( charaInfo, MGDef.SKILL_EFFECT_DIV.PASSING_DIV10 ) == true ) continue;

			nList.Add( charaInfo );
		}

		return nList;
	}

	/// <summary>
	/// Dead targets are skipped, and the visual is shown only when the effect is actually added.
	/// </summary>
	public override void ExecuteInstante()
	{
		foreach( MGChrParam charaInfo in TargetList )
		{
			//対象が死亡時は何もしない
			if( charaInfo.IsDead == true ) continue;

			//対象にスキル効果を設定
			if( charaInfo.Skill.AddSkillEffect( Owner.UniqID, this.SKEffInfo ) == true )
			{
				//エフェクトを生成する
				charaInfo.SetEffect( "RES_ID_EF4007G", true );
			}
		}
	}
}

/// <summary>
/// 個別情報 SK0011 クリティカルＵＰスキル（全体）
/// </summary>
public class MGSkillInfo_SK0011 : MGSkillInfoBase
{
	/// <summary>
	/// Same pattern as SK0010, but keyed on PASSING_DIV11.
	/// </summary>
	protected override List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list )
	{
		List<MGChrParam> nList = new List<MGChrParam>();
		
		foreach( MGChrParam charaInfo in list ) {
			//自分がステあの場合は対象外
			if ( MGSkill.IsSkillHave( charaInfo, MGDef.SKILL_EFFECT_DIV.PASSING_DIV11 ) == true ) continue;

			nList.Add ( charaInfo );
		}

		return nList;
	}

	public override void ExecuteInstante()
	{
		foreach( MGChrParam charaInfo in TargetList )
		{
			//対象が死亡時は何もしない
			if( charaInfo.IsDead == true ) continue;

			//対象にスキル効果を設定
			if( charaInfo.Skill.AddSkillEffect( Owner.UniqID, this.SKEffInfo ) == true )
			{
				//エフェクトを生成する
				charaInfo.SetEffect( "RES_ID_EF4008G", true );
			}
		}
	}
}

/// <summary>
/// 個別情報 SK0015 ＳＰ増減スキル
/// </summary>
public class MGSkillInfo_SK0015 : MGSkillInfoBase
{
	protected override List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list )
	{
		return new List<MGChrParam>( list );
	}

	public override void ExecuteInstante()
	{
		// Only GAUGE_TARGET_DIV 1 does anything. For other values nothing is applied and the step
		// stays unchanged.
		switch( this.SKEffInfo.GAUGE_TARGET_DIV )
		{
			// ヒロイン
			case 1:
				foreach( MGChrParam charaInfo in TargetList )
				{
					// Ceil rounds up. Example: MaxSp 150 with OPT_1 15 gives 22.5, so 23 is added.
					// A negative OPT_1 lowers the gauge: -22.5 rounds to -22. Dead targets are not
					// skipped here.
					charaInfo.addSpGauge( ( int )( Mathf.Ceil( charaInfo.MaxSp * this.SKEffInfo.OPT_1 * 0.01f ) ) );
					charaInfo.SetEffect( "RES_ID_EF4003G", true );
				}
				// Marks the skill finished as soon as the gauge change has been applied.
				_step = STEP.ERACE;
				break;
		}
	}
}

/// <summary>
/// 個別情報 SK0020,SK0021,SK0022,SK0023,SK0024 ステータス異常スキル
/// </summary>
public abstract class MGSkillInfo_SK002X_Base : MGSkillInfoBase
{
	/// <summary>
	/// Drops characters for which IsSkillHave reports PASSING_DIV20 or INVISIBLE. SK0020 and SK0022
	/// replace this with stricter versions.
	/// </summary>
	protected override List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list )
	{
		List<MGChrParam> nList = new List<MGChrParam>();
		
		foreach( MGChrParam charaInfo in list ) {
			//自分が味方側で、かつステアの場合。
			//又は透明フラグが立っている場合は対象外
			if ( MGSkill.IsSkillHave( charaInfo, MGDef.SKILL_EFFECT_DIV.PASSING_DIV20, MGDef.SKILL_EFFECT_DIV.INVISIBLE ) == true ) continue;

			nList.Add ( charaInfo );
		}

		return nList;
	}

	/// <summary>
	/// Called only after AddSkillEffect succeeds, to show the subclass's visual.
	/// </summary>
	protected abstract void CreateSK02xEffect( MGChrParam prm );

	public override void ExecuteInstante()
	{
		foreach( MGChrParam charaInfo in TargetList )
		{
			// Chance = OPT_1 minus the target's REGIST_PCT, compared against an integer roll from
			// 0 to 99. Example: 60 - 20 = 40 succeeds on rolls 0 to 40, which is 41 of 100. A
			// chance of 99 or more always succeeds, and a negative chance never does. Dead targets
			// are not skipped.
			float skillRate = SKEffInfo.OPT_1;
			SkillAffectedParam affRate = MGSkill.getSkillAffectedParam( charaInfo, Owner );
			skillRate -= affRate.REGIST_PCT;
			
			//成功率を計算
			if( skillRate >= Random.Range( 0, 100 ) )
			{
				//対象にスキル効果を設定
				if( charaInfo.Skill.AddSkillEffect( Owner.UniqID, this.SKEffInfo ) == true )
				{
					//エフェクトを生成する
					CreateSK02xEffect( charaInfo );
				}
			}
		}
	}
}

/// <summary>
/// 個別情報 SK0020 毒にさせる
/// </summary>
public class MGSkillInfo_SK0020 : MGSkillInfo_SK002X_Base
{
	/// <summary>
	/// RemoveDisableTargetの対象外チェック
	/// </summary>
	protected override List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list )
	{
		// Applies the shared exclusions, then also drops characters with STATE_ERROR_STUN.
		List<MGChrParam> nList = new List<MGChrParam>();
		
		foreach( MGChrParam charaInfo in list ) {
			//自分が味方側で、かつステアの場合。
			//又は透明フラグが立っている場合は対象外
			if( MGSkill.IsSkillHave( charaInfo, MGDef.SKILL_EFFECT_DIV.PASSING_DIV20, MGDef.SKILL_EFFECT_DIV.INVISIBLE ) == true ) continue;
			
			//毒には成らない状態の場合無視する
			if( MGSkill.IsSkillHave( charaInfo, MGDef.SKILL_EFFECT_DIV.STATE_ERROR_STUN ) == true ) continue;

			nList.Add ( charaInfo );
		}
		
		return nList;
	}
	
	protected override void CreateSK02xEffect( MGChrParam prm )
	{
		//エフェクトを生成する
		prm.SetEffect( "RES_ID_EF4008G", true );
	}
}

/// <summary>
/// 個別情報 SK0021 近距離攻撃できないようにする
/// </summary>
public class MGSkillInfo_SK0021 : MGSkillInfo_SK002X_Base
{
	/// <summary>
	/// Uses the base class's target filter unchanged.
	/// </summary>
	protected override void CreateSK02xEffect( MGChrParam prm )
	{
		//エフェクトを生成する
		prm.SetEffect( "RES_ID_EF4008G", true );
	}
}
/// <summary>
/// 個別情報 SK0022 行動を停止させる
/// </summary>
public class MGSkillInfo_SK0022 : MGSkillInfo_SK002X_Base
{
	/// <summary>
	/// RemoveDisableTargetの対象外チェック
	/// </summary>
	protected override List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list )
	{
		// Applies the shared exclusions, then also drops characters with STATE_ERROR_SLEEP.
		List<MGChrParam> nList = new List<MGChrParam>();
		
		foreach( MGChrParam charaInfo in list ) {
			//自分が味方側で、かつステアの場合。
			//又は透明フラグが立っている場合は対象外
			if( MGSkill.IsSkillHave( charaInfo, MGDef.SKILL_EFFECT_DIV.PASSING_DIV20, MGDef.SKILL_EFFECT_DIV.INVISIBLE ) == true ) continue;
			
			//既にスタンしている場合なし
			if( MGSkill.IsSkillHave( charaInfo, MGDef.SKILL_EFFECT_DIV.STATE_ERROR_SLEEP ) == true ) continue;

			nList.Add ( charaInfo );
		}
		
		return nList;
	}
	
	protected override void CreateSK02xEffect( MGChrParam prm )
	{
		//エフェクトを生成する
		prm.SetEffect( "RES_ID_EF4008G", true );
	}
}
/// <summary>
/// 個別情報 SK0023 眠らせる
/// </summary>
public class MGSkillInfo_SK0023 : MGSkillInfo_SK002X_Base
{
	/// <summary>
	/// Uses the base class's target filter unchanged.
	/// </summary>
	protected override void CreateSK02xEffect( MGChrParam prm )
	{
		//エフェクトを生成する
		prm.SetEffect( "RES_ID_EF4008G", true );
	}
}
/// <summary>
/// 個別情報 SK0024 回復効果を低下させる
/// </summary>
public class MGSkillInfo_SK0024 : MGSkillInfo_SK002X_Base
{
	/// <summary>
	/// Uses the base class's target filter unchanged.
	/// </summary>
	protected override void CreateSK02xEffect( MGChrParam prm )
	{
		//エフェクトを生成する
		prm.SetEffect( "RES_ID_EF4008G", true );
	}
}

/// <summary>
/// 個別情報 SK0030 死亡時、発動カウントを減らす
/// </summary>
public class MGSkillInfo_SK0030 : MGSkillInfoBase
{
	/// <summary>
	/// RemoveDisableTargetの対象外チェック（死亡しているキャラでないと対象を取らない）
	/// </summary>
	protected override List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list )
	{
		// The reverse of the usual filter: only dead characters stay. When a division other than 4
		// or 5 is used, whether any remain depends on what AlivalParamList returns.
		List<MGChrParam> nList = new List<MGChrParam>();
		
		foreach( MGChrParam charaInfo in list ) {
			//死亡していない場合は対象外
			if ( charaInfo.IsDead == false ) continue;
			
			nList.Add ( charaInfo );
		}
		
		return nList;
	}
	
	public override void ExecuteInstante()
	{
		// AddSkillEffect's result is ignored, so no visual is shown for this skill.
		foreach( MGChrParam charaInfo in TargetList )
		{
			//対象が死亡している場合のみ設定する
			if( charaInfo.IsDead == true )
			{
				//対象にスキル効果を設定
				charaInfo.Skill.AddSkillEffect( Owner.UniqID, this.SKEffInfo );
			}
		}
	}
}

/// <summary>
/// 個別情報 SK0040 ダメージ軽減
/// </summary>
public class MGSkillInfo_SK0040 : MGSkillInfoBase
{
	/// <summary>
	/// RemoveDisableTargetの対象外チェック（全てのキャラが対象）
	/// </summary>
	protected override List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list )
	{
		// All candidates stay; dead ones are skipped at execution.
		return new List<MGChrParam>( list );
	}
	
	public override void ExecuteInstante()
	{
		foreach( MGChrParam charaInfo in TargetList )
		{
			//対象が死亡時は何もしない
			if( charaInfo.IsDead == true ) continue;
			
			//対象にスキル効果を設定
			if( charaInfo.Skill.AddSkillEffect( Owner.UniqID, this.SKEffInfo ) == true )
			{
				//エフェクトを生成する
				charaInfo.SetEffect( "RES_ID_EF4009", true );
			}
		}
	}
}

/// <summary>
/// 個別情報 SK0041 反撃
/// </summary>
public class MGSkillInfo_SK0041 : MGSkillInfoBase
{
	/// <summary>
	/// RemoveDisableTargetの対象外チェック（全てのキャラが対象）
	/// </summary>
	protected override List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list )
	{
		// This class has no entry in the division table, so getInstance never creates it; division
		// 41 maps to SK0000.
		return new List<MGChrParam>( list );
	}
	
	public override void ExecuteInstante()
	{
		foreach( MGChrParam charaInfo in TargetList )
		{
			//対象が死亡時は何もしない
			if( charaInfo.IsDead == true ) continue;
			
			//対象にスキル効果を設定
			if( charaInfo.Skill.AddSkillEffect( Owner.UniqID, this.SKEffInfo ) == true )
			{
				//エフェクトを生成する
				charaInfo.SetEffect( "RES_ID_EF4010", true );
			}
		}
	}
}

/// <summary>
/// 個別情報 SK0102 攻撃/回復時、特定ステータスを回復
/// </summary>
public class MGSkillInfo_SK0102 : MGSkillInfoBase
{
	/// <summary>
	/// RemoveDisableTargetの対象外チェック（全てのキャラが対象）
	/// </summary>
	protected override List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list )
	{
		return new List<MGChrParam>( list );
	}
	
	public override void ExecuteInstante()
	{
		// EFFECT_TURN 0 heals immediately and finishes the skill. Any other value attaches a
		// lasting effect instead.
		switch( this.SKEffInfo.EFFECT_TURN )
		{
			// HP回復（計算式 回復 = 回復対象の MaxHP x 回復効果値(%) + 回復効果値(固定値)）
			case 0:
			
				foreach( MGChrParam charaInfo in TargetList )
				{
					//状態異常（回復阻害）状態なら何もしない
					if( MGSkill.IsSkillHave( charaInfo, MGDef.SKILL_EFFECT_DIV.STATE_ERROR_RECOVERRY_FAIL ) == true ) continue;
					
					// Example: MaxHp 1000, HP_PCT 10 and HP_PLUS 50 give (int)100 + 50 = 150. The
					// cast truncates the percentage part before the fixed amount is added. In this
					// branch the recovery-fail check is the only skip.
					charaInfo.setCure( (int)(charaInfo.MaxHp * this.SKEffInfo.HP_PCT * 0.01f ) + this.SKEffInfo.HP_PLUS );
					
					//エフェクトを生成する
					charaInfo.SetEffect( "RES_ID_EF4002G", true );
				}
				//即時実行にした
				_step = STEP.ERACE;
				break;
				
			// The step is left unchanged here, and AddSkillEffect's result is ignored.
			default:

				foreach( MGChrParam charaInfo in TargetList )
				{
					//対象が死亡時は何もしない
					if( charaInfo.IsDead == true ) continue;
					
					//対象にスキル効果を設定
					charaInfo.Skill.AddSkillEffect( Owner.UniqID, this.SKEffInfo );
				}
				break;
		}
	}
}

/// <summary>
/// 個別情報 SK0101 BR覚醒１（ＨＰ条件付きＨＰ回復スキル）
/// </summary>
public class MGSkillInfo_SK0101 : MGSkillInfoBase
{
	/// <summary>
	/// 使用条件をチェックし、使用できなければfalseを返す。
	/// </summary>
	public override bool Setup(MGChrParam owner, API_maingame_startQuest.skillInfo skInfo, API_maingame_startQuest.skillEffectInfo skEffInfo, MGChrParam selectedEnemy)
	{
		//現在のHPの使用条件をチェック
		base.Setup( owner, skInfo, skEffInfo, selectedEnemy );
		
		// base.Setup has already chosen targets, so they stay set even when this returns false.
		// Any CONDITION_DIV other than 1 or 2 always allows use.
		switch( this.SKEffInfo.CONDITION_DIV )
		{
			//自分のHPが指定値未満→使用不可
			case 1:
			
				// Example: OPT_1 50 with NowHpRate 30 blocks use; a rate of exactly 50 passes.
				if(Owner.NowHpRate < skEffInfo.OPT_1)
				{
					return false;
				}
				break;
				
			//自分のHPが指定値より多い→使用不可
			case 2:

				// Example: OPT_1 50 with NowHpRate 70 blocks use.
				if(Owner.NowHpRate > skEffInfo.OPT_1)
				{
					return false;
				}
				break;
		}
		
		return true;
	}
	
	/// <summary>
	/// RemoveDisableTargetの対象外チェック（全てのキャラが対象）
	/// </summary>
	protected override List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list )
	{
		return new List<MGChrParam>( list );
	}
	
	/// <summary>
	/// Nothing happens at immediate execution; healing only happens when RecoverLifeSteal is
	/// called.
	/// </summary>
	public override void ExecuteInstante( )
	{
		//何もない。こいつは条件でHP回復する用の効果。回復はRecoverLifeStealで行う。
	}

	/// <summary>
	/// ダメージ量を受け取って、自分のHPを回復してくれる奴。
	/// </summary>
	/// <param name="damageValue">ダメージ</param>
	/// <param name="isCritcal">クリティカル発動フラグ</param>
	/// <param name="isDown">弱体化発生フラグ</param>
	public void RecoverLifeSteal( int damageValue, bool isCritcal, bool isDown )
	{
		// CONDITION_DIV 10 requires a critical hit and 11 requires isDown; any other value always
		// heals. Example: 400 damage with HP_PCT 25 heals (int)(400 × 25 × 0.01) = 100 HP to the
		// owner.
		switch( this.SKEffInfo.CONDITION_DIV )
		{
			//クリティカルが発生したら回復
			case 10:

				if(isCritcal == false)
				{
					return;
				}
				break;

			//敵の弱体化が発生したら回復
			case 11:

				if (isDown == false)
				{
					return;
				}
				break;
		}

		//定量回復
		int heal = (int)(damageValue * this.SKEffInfo.HP_PCT * 0.01f);

		//キャラクタのHP回復
		Owner.setCure(heal);

		//エフェクトを生成する
		Owner.SetEffect( "RES_ID_EF4002G", true );
	}
}

/// <summary>
/// 個別情報 SK0112 状態異常解除(部分)－近距離攻撃できないようにする
/// </summary>
public class MGSkillInfo_SK0112 : MGSkillInfoBase
{
	protected override List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list )
	{
		return new List<MGChrParam>( list );
	}

	public override void ExecuteInstante()
	{
		foreach( MGChrParam charaInfo in TargetList )
		{
			// Passes 10 and OPT_1 for every target, dead or alive, and shows the visual
			// unconditionally.
			charaInfo.Skill.EraceAffectedSkill_DIV( 10, this.SKEffInfo.OPT_1);

			//エフェクトを生成する
			charaInfo.SetEffect( "RES_ID_EF4008G", true );
		}
	}
}
/// <summary>
/// 個別情報 SK0114 状態異常解除(部分)－行動を停止させる
/// </summary>
public class MGSkillInfo_SK0114 : MGSkillInfoBase
{
	protected override List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list )
	{
		return new List<MGChrParam>( list );
	}
	
	public override void ExecuteInstante()
	{
		foreach( MGChrParam charaInfo in TargetList )
		{
			// Same as SK0112, but passes 11.
			charaInfo.Skill.EraceAffectedSkill_DIV( 11, this.SKEffInfo.OPT_1);
			
			//エフェクトを生成する
			charaInfo.SetEffect( "RES_ID_EF4008G", true );
		}
	}
}
/// <summary>
/// 個別情報 SK0116 状態異常解除(部分)－眠らせる
/// </summary>
public class MGSkillInfo_SK0116 : MGSkillInfoBase
{
	protected override List<MGChrParam> RemoveDisableTarget( List<MGChrParam> list )
	{
		return new List<MGChrParam>( list );
	}
	
	public override void ExecuteInstante()
	{
		foreach( MGChrParam charaInfo in TargetList )
		{
			// Unlike SK0112 and SK0114, this uses the parameterless variant and ignores OPT_1.
			charaInfo.Skill.EraceAffectedSkill_DIV20();
			
			//エフェクトを生成する
			charaInfo.SetEffect( "RES_ID_EF4008G", true );
		}
	}
}
