using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アクション (1回の行動の演出と効果) の基底。
/// リクエスト (RequestBase) から MGAction のオブジェクトに付けられ、ActionUpdate が終わると Complete になる
/// </summary>
public abstract class MGActionBase : AppCustomBehaviour
{
	/// <summary>
	/// アクションのリクエスト (どのアクションを誰が行うか)
	/// </summary>
	public abstract class RequestBase
	{
		/// <summary>行動するキャラ</summary>
		protected MGChrParam _ownerPrm;

		public MGChrParam Owner { get { return _ownerPrm; } }

		/// <summary>
		/// アクションのコンポーネントを作る
		/// </summary>
		public abstract MGActionBase Create(GameObject owner);

		/// <summary>
		/// 戦闘ログに残す行動の種類 (記録しないものは NONE)
		/// </summary>
		public virtual MGDef.ATTACKLOG IsLogAction(MGChrParam owner)
		{
			return MGDef.ATTACKLOG.NONE;
		}
	}

	private RequestBase _maker;
	private bool _isComplete = false;

	/// <summary>
	/// アクションが終わった
	/// </summary>
	public bool IsComplete { get { return _isComplete; } }

	/// <summary>
	/// 作成元のリクエストを登録
	/// </summary>
	public void setMaker(RequestBase req, int uniqID)
	{
		_maker = req;
	}

	/// <summary>
	/// 作成元のリクエストを取得
	/// </summary>
	public T getMaker<T>() where T : RequestBase
	{
		return _maker as T;
	}

	IEnumerator Start()
	{
		yield return StartCoroutine(ActionUpdate());
	}

	/// <summary>
	/// アクションの本体 (最後に Complete を呼ぶ)
	/// </summary>
	protected abstract IEnumerator ActionUpdate();

	/// <summary>
	/// アクション終了
	/// </summary>
	protected void Complete()
	{
		_isComplete = true;
	}

	/// <summary>
	/// 攻撃が当たるタイミング (モーションの ATK_TRG から呼ばれる)
	/// </summary>
	protected virtual void AttackTrigger()
	{
	}

	/// <summary>
	/// モーションのユーザーデータ (トリガー) を受け取る
	/// </summary>
	protected void TriggerCallback(string trigger)
	{
		foreach (string key in trigger.Split('\n'))
		{
			if (key.Trim() == "ATK_TRG")
			{
				AttackTrigger();
			}
		}
	}

	/// <summary>
	/// モーションを再生して終わるまで待つ
	/// </summary>
	protected IEnumerator MotionSetWait(MGChrParam prm, MGDef.UNIT_MOTION motion)
	{
		prm.Motion.Request(motion);
		yield return 0;
		while (!prm.Motion.IsMotionEndOrIdle)
		{
			yield return 0;
		}
	}
}
