/*
 * Loads the stamp drawing prefab, places a copy under this object at a fixed local offset, and
 * then exposes this object as the shared Instance so menus can pass stamp requests on to the draw
 * object. Instance stays null until that load finishes, and SetStamp does nothing before the draw
 * object exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

public class UIObjectMainGame_StampManager : SACustomBehaviour
{
  static UIObjectMainGame_StampManager _instance = null;
	public static UIObjectMainGame_StampManager Instance { get { return _instance; } }

	public const float STAMP_POS_X = -30.0f; 
	public const float STAMP_POS_Y = 360.0f;

	public const string OBJ_RES_ID = "RES_ID_UIOBJECTMAINGAME_STAMPDRAWOBJ";
	UIObjectMainGame_StampDrawObj _stampDrawObj = null;

    int _stampID = 0;

    List<int> _stampIdList = new List<int>();

	//---------------------------------------------------------- Public Methods

	//----------------------------------------------------------- Event Methods
	protected IEnumerator Start()
	{
		this.SACB_GetObjectRequest(OBJ_RES_ID, typeof(GameObject));
		while(!this.SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}
		GameObject obj = CreateWork(this.SACB_GetLoadedPrefab<GameObject>(OBJ_RES_ID), CacheTransform);
		Vector3 vec = obj.transform.localPosition;
		vec.x = STAMP_POS_X;
		vec.y = STAMP_POS_Y;
		obj.transform.localPosition = vec;

		_stampDrawObj = obj.GetComponent<UIObjectMainGame_StampDrawObj>();

		// Assigned last, so Instance only returns this object once the draw object has been
		// created and positioned.
		_instance = this;
	}

	public void SetStamp(int id,string userName)
	{
		if( _stampDrawObj == null ) return;

		_stampDrawObj.SetData(id,userName);
	}
}
