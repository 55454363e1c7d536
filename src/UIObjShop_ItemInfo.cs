/*
 * Fills one shop item entry by requesting its icon sprite and showing its name with its count.
 */
using WeldaNex;
using System;
using UnityEngine;

public class UIObjShop_ItemInfo : SACustomBehaviour
{
	[SerializeField] private UISprite _sprItem;
	[SerializeField] private UILabel _labelInfo;

	public void SetData(API_shop_getList2.itemarr  setItemInfo)
	{
		if (_sprItem)
		{
			// A FILE_PATH of "abc" becomes "RES_ID_ABC_ICON" after upper-casing.
			string resID = "RES_ID_" + setItemInfo.FILE_PATH + "_ICON";
			resID = resID.ToUpper();
			SAResourceManager.SetSprite(resID, SetSpriteCallback, _sprItem, false);
		}

		if (_labelInfo)
		{
			string name = setItemInfo.NAME;
			int count = setItemInfo.COUNT;
			if (name != null)
			{
				_labelInfo.text = name + " x " + count;
			}
			else
			{
				// A missing name clears the label rather than showing the count alone.
				_labelInfo.text = string.Empty;
			}
		}
	}

	public void SetSpriteCallback(string resID, object newObj)
	{
		// The sprite is shown only once the resource manager reports the load.
		_sprItem.gameObject.SetActive(true);
	}
}
