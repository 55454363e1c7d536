/*
 * One row in a character list. SetData creates the character thumbnail once and reuses it, passes
 * it the data or hides it for null, and turns the target cursor off. Selection calls go straight
 * to the thumbnail and return -1 or false when none exists yet. Holding a press longer than
 * LONG_TAP_TIME fires the long-tap callback once, with the charaInfo given to SetData.
 */
using UnityEngine;
using System;
using WeldaNex;

public class UIObj_PhantomListItem : AppCustomBehaviour
{
	private	const	float			 LONG_TAP_TIME		=	0.5f;

	[SerializeField]
	private		GameObject		_prefCharaThumb;
	private		UIObj_CharacterThumbnail	_scrCharaCell;

	[SerializeField]
	private		GameObject		_objThumbRoot;	

	[SerializeField]
	private		GameObject		_objTargetCursor;
	
	private		SAUIContentManager	_manager;
	public	API_item_getList.charaInfo  _item_charaInfo;

	private		float			_lastPressTime;
	private		Action<API_item_getList.charaInfo>	_longtapCallback;
	
	public	API_item_getList.charaInfo charaInfo{
		// Needs SetData first, since the thumbnail is created there.
		get{ return _scrCharaCell.GetCharaInfo(); }
	}

	public void	SetData(SAUIContentManager manager, API_item_getList.charaInfo charaInfo, Action<API_item_getList.charaInfo> callback = null, bool isEnableFormationDisp = true)
	{
		AppDebug.Log("SetData()");
		this._manager		=	manager;
		this._item_charaInfo	=	charaInfo;
		_longtapCallback  	=	callback;

		if(_scrCharaCell == null) 
		{
			_scrCharaCell		=	SACustomBehaviour.CreateWork(_prefCharaThumb, _objThumbRoot.transform).GetComponent< UIObj_CharacterThumbnail >();
			_scrCharaCell.GetComponent< BoxCollider >().enabled	=	false;
		}

		if(_item_charaInfo != null)
		{
			_scrCharaCell.SetData(_manager, _item_charaInfo, isEnableFormationDisp);
			_scrCharaCell.gameObject.SetActive (true);
		}
		else
		{
			_scrCharaCell.gameObject.SetActive(false);
		}

		setTargetCursor(false);

		AppDebug.Log("SetData()_");
	}
	
	#region 選択
	public void SetSelectNum(int num, bool flag = true)
	{
		if(_scrCharaCell != null)
		{
			_scrCharaCell.SetSelectNum(num, flag);

		}
	}
	
	public int GetNumber()
	{
		if (_scrCharaCell != null) {
			return _scrCharaCell.GetNumber ();
		}
		return -1;
	}
	
	public void SetNumber(int num)
	{
		// Unity's bool conversion also treats a destroyed thumbnail as absent.
		if (_scrCharaCell) {
			_scrCharaCell.SetNumber (num);
		}
	}
	
	public bool GetSelectFlag()
	{
		if (_scrCharaCell) {
			return _scrCharaCell.GetSelectFlag ();
		}
		return false;
	}
	
	public void ReSetSelectFlag()
	{
		if (_scrCharaCell) {
			_scrCharaCell.ReSetSelectFlag ();
		}
	}
	#endregion
	
	public	API_item_getList.charaInfo	GetCharaInfo()
	{
		return	this._scrCharaCell.GetCharaInfo();
	}

	public	void	SetCharaDarkCover(bool flag)
	{
		this._scrCharaCell.SetCharaDarkCover(flag);
	}

	public	void	setTargetCursor(bool isActive)
	{
		this._objTargetCursor.SetActive(isActive);
	}

	
	#region long tap
	private	void Update(){
		// Zero means no press is in progress; realtimeSinceStartup keeps the timing independent of
		// Time.timeScale.
		if( _lastPressTime > 0f ){
			float elapsedPressTime = Time.realtimeSinceStartup - _lastPressTime;
			if( elapsedPressTime > LONG_TAP_TIME ){
				AppDebug.Log("長押し");

				// Cleared before the callback so the same hold fires only once.
				_lastPressTime = 0f;
				
				if( _longtapCallback != null ){
					_longtapCallback(_item_charaInfo);
				}
			}
		}
	}
	
	/// <summary>
	/// Press and release both arrive here; a release before the limit, or a drag start, cancels the
	/// pending long tap.
	/// </summary>
	private	void OnPress( bool pressed ){
		AppDebug.Log("OnPress");
		if( pressed ){
			_lastPressTime = Time.realtimeSinceStartup;
		} else {
			_lastPressTime = 0f;
		}
	}
	
	private	void OnDragStart(){
		_lastPressTime = 0f;
	}
	#endregion
	

}
