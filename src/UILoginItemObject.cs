using UnityEngine;
using WeldaNex;

/// <summary>
/// ログインボーナスの1日分の報酬
/// </summary>
public class UILoginItemObject : MonoBehaviour
{
	[SerializeField]
	private Animator _anim;

	[SerializeField]
	private UISprite _icon;

	[SerializeField]
	private UILabel _itemName;

	[SerializeField]
	private UILabel _amount;

	private bool _standbyFlg;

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
		_amount.text = "×" + item.AMOUNT.ToString();
		if (!string.IsNullOrEmpty(item.FILE_PATH))
		{
			SAResourceManager.SetSprite("RES_ID_" + item.FILE_PATH.ToUpper() + "_ICON", null, _icon, false);
		}
	}

	/// <summary>
	/// アニメーションイベント: 演出の区切り (次のタップを受けられる)
	/// </summary>
	public void TriggerNone()
	{
		_standbyFlg = true;
	}
}
