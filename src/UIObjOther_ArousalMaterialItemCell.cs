/*
 * Fills one material item cell from an itemInfo. The icon is requested by a resource ID built from
 * the upper-cased FILE_PATH, and the name and count labels are set when their data is present.
 */
using WeldaNex;

using UnityEngine;

/// <summary>
/// 覚醒した素材アイテム単体の生成
/// </summary>
public class UIObjOther_ArousalMaterialItemCell : SACustomBehaviour
{
	[SerializeField]
	private	UILabel		_nameLabel;
	
	[SerializeField]
	private	UILabel		_numLabel;
	
	[SerializeField]
	private	UISprite		_itemTex;

	public void SetData(API_item_getList.itemInfo itemInfo)
	{
		// A null itemInfo leaves every widget unchanged.
		if (itemInfo == null)
		{
			return ;
		}

		if (_itemTex != null && itemInfo.FILE_PATH != null)
		{
			string	setString	= itemInfo.FILE_PATH;
			
			// For example, FILE_PATH "abc" gives the resource ID RES_ID_ABC_ICON.
			setString	= itemInfo.FILE_PATH.ToUpper();
			
			try
			{
				SAResourceManager.SetSprite(
					"RES_ID_" + setString + "_ICON",
					ImageCallback,
					_itemTex
				);
			}
			catch
			{
				// If the sprite request throws, the icon is hidden; ImageCallback shows it again
				// once a load completes.
				_itemTex.gameObject.SetActive(false);
			}
		}
		
		if(_nameLabel != null && itemInfo.ITEM_NAME != null)
		{
			_nameLabel.text	= itemInfo.ITEM_NAME;
		}
		
		// A negative COUNT leaves the count label unchanged.
		if(_numLabel != null && itemInfo.COUNT >= 0)
		{
			_numLabel.text	= itemInfo.COUNT.ToString() + "個";
		}
	}

	public void ImageCallback(string resID, object newObj)
	{
		_itemTex.gameObject.SetActive(true);
	}
}
