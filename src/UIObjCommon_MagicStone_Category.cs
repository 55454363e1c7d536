/*
 * Shows one magic stone category: picks the icon from the stone's ACCESARY_DIV and greys out and
 * disables the button when none are held.
 */
using UnityEngine;

//魔石のカテゴリ表示
public class UIObjCommon_MagicStone_Category : AppCustomBehaviour
{
	//魔石のアイコン
	[SerializeField]
	private UISprite _sprIcon;

	//持っている数
	[SerializeField]
	private GameObject _objStockNum;
	[SerializeField]
	private UILabel _labelNum;

	public API_item_getList.accesaryMst _accesaryMst;


	public void SetData(API_item_getList.accesaryMst accesaryMst, int stockNum)
	{
		_accesaryMst = accesaryMst;

		// D2 pads to two digits, so division 3 gives the suffix "_03".
		_sprIcon.spriteName = "CharaFormationScreen_thumb_stone_" + _accesaryMst.ACCESARY_DIV.ToString("D2");

		bool isActive = stockNum > 0;
		_objStockNum.SetActive(isActive);
		if (isActive)
		{
			_labelNum.text = stockNum.ToString();
		}

		_sprIcon.color = (isActive) ? Color.white : Color.gray;
		gameObject.GetComponent<UIButton>().isEnabled = isActive;
	}
}
