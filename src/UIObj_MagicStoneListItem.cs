/*
 * Wraps one equipment entry in a list row. SetData instantiates a thumbnail prefab under the root,
 * disables its collider, and either passes it the data or hides it when the entry is null.
 */
using UnityEngine;
using WeldaNex;

public class UIObj_MagicStoneListItem : AppCustomBehaviour
{
	private	const	float				LONG_TAP_TIME		=	0.5f;
	[SerializeField]
	private		GameObject		_prefEquipThumb;
	private		UIObj_MagicStoneThumbnail	_scrEquipCell;

	[SerializeField]
	private		GameObject	_objThumbRoot;	

	private		API_item_getList.equipInfo	_equipInfo;



	public void SetData(API_item_getList.equipInfo equipInfo)
	{
		AppDebug.Log("SetData()");

		this._equipInfo		=	equipInfo;

		// Each call creates a new thumbnail under the root.
		_scrEquipCell		=	SACustomBehaviour.CreateWork(_prefEquipThumb, _objThumbRoot.transform).GetComponent< UIObj_MagicStoneThumbnail >();
		_scrEquipCell.GetComponent< BoxCollider >().enabled	=	false;

		if(_equipInfo != null)
		{
			_scrEquipCell.SetData(_equipInfo);
			_scrEquipCell.gameObject.SetActive (true);
		}
		else
		{
			_scrEquipCell.gameObject.SetActive(false);
		}


		AppDebug.Log("SetData()_");
	}

}
