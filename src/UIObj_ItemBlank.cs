/*
 * Shows an id as label text and reads it back by parsing that text, so the label holds the only
 * copy of the id.
 */
using UnityEngine;
using WeldaNex;

public class UIObj_ItemBlank : AppCustomBehaviour {

	[SerializeField]
	private UILabel			_labelId;
	
	public int	id
	{
		get { return int.Parse (_labelId.text); }
	}

	public void SetData(int id)
	{
		AppDebug.Log("SetData()");
		this._labelId.text					=	id.ToString ();
		this._labelId.gameObject.SetActive	(true);

		AppDebug.Log("SetData()_");
	}
	
}
