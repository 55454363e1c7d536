/*
 * Shows one day of the login bonus: SetData fills in the icon, name and amount, and Update turns
 * on StandbyFlg once the today or next-day animation has played for EFFECT_TIME. Callers poll
 * StandbyFlg to know when the next tap may be taken.
 */
using UnityEngine;
using WeldaNex;

/// <summary>
/// ログインボーナスの1日分の報酬
/// </summary>
public class UILoginItemObject : MonoBehaviour
{
	/// <summary>今日・明日の演出の時間</summary>
	private const float EFFECT_TIME = 0.5f;

	[SerializeField]
	private Animator _anim;

	[SerializeField]
	private UISprite _icon;

	[SerializeField]
	private UILabel _itemName;

	[SerializeField]
	private UILabel _amount;

	/// <summary>
	/// Set to true once and never cleared in this class, so the wait runs only once per object.
	/// </summary>
	private bool _standbyFlg;
	/// <summary>
	/// Seconds counted since the today or next-day animation flag was first seen as true.
	/// </summary>
	private float _effectTime;

	/// <summary>演出のアニメーター (endFlg:受取済 todayFlg:今日 nextDayFlg:明日)</summary>
	public Animator Anim
	{
		get { return _anim; }
	}

	/// <summary>演出が終わって次のタップを受けられるか</summary>
	public bool StandbyFlg
	{
		get { return _standbyFlg; }
	}

	/// <summary>
	/// 報酬を設定する
	/// </summary>
	public void SetData(API_user_login.bonusItem item)
	{
		_itemName.text = item.ITEM_NAME;
		// For example, AMOUNT 5 shows "×5".
		_amount.text = "×" + item.AMOUNT.ToString();
		// When FILE_PATH is empty the icon is left as it was, so a reused object keeps its
		// previous sprite.
		if (!string.IsNullOrEmpty(item.FILE_PATH))
		{
			// The resource ID is built from the upper-cased path; for example, FILE_PATH "abc"
			// gives "RES_ID_ABC_ICON".
			SAResourceManager.SetSprite("RES_ID_" + item.FILE_PATH.ToUpper() + "_ICON", null, _icon, false);
		}
	}

	void Update()
	{
		// 今日・明日の演出が始まったら、演出の時間の後に次のタップを受ける
		if (_standbyFlg || !(_anim.GetBool("todayFlg") || _anim.GetBool("nextDayFlg")))
		{
			return;
		}
		// Time only adds up while one of the two flags is on; at 0.5 seconds or more StandbyFlg
		// turns on and the early return stops any further counting.
		_effectTime += Time.deltaTime;
		if (_effectTime >= EFFECT_TIME)
		{
			_standbyFlg = true;
		}
	}
}
