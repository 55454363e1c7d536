/*
 * Keeps a button on one character: each frame it moves to the character's base position and
 * destroys itself once the character is dead, and a click makes that character the battle's enemy
 * target.
 */
using UnityEngine;

/// <summary>
/// 敵キャラクターの選択ボタン: 押した敵を攻撃目標にする
/// </summary>
public class MGObject_ChrSelectButton : AppCustomBehaviour
{
	private MGChrParam _prm;

	public void SetParam(MGChrParam prm)
	{
		_prm = prm;
	}

	void Update()
	{
		// Until SetParam is called the button neither moves nor reacts.
		if (_prm == null) return;
		if (_prm.IsDead)
		{
			Destroy(gameObject);
			return;
		}
		if (_prm.Work != null)
		{
			CacheTransform.localPosition = _prm.Work.BasePosition;
		}
	}

	/// <summary>
	/// 押された (NGUI の OnClick)
	/// </summary>
	void OnClick()
	{
		if (_prm == null || _prm.IsDead) return;
		MGManager.Battle.setEnemyTarget(_prm);
	}
}
