/*
 * Keeps a list item's selection state: a number icon, a select frame and a dark cover. The
 * selection flag blocks re-selection until ReSetSelectFlag clears it.
 */
using UnityEngine;
using WeldaNex;

public class UIObj_ListItemBase : SACustomBehaviour
{
	[SerializeField]
	private	GameObject		_selectFrame;
	[SerializeField]
	private UISprite		_selectNumIcon;
	
	[SerializeField]
	private GameObject		_darkCoverObj;

	private int _number;
	private bool _selectFlag;

	#region 選択
	public void SetSelectNum(int num, bool flag = true)
	{
		// A second call while the item is selected is ignored, so the first number stays until a
		// reset.
		if(_selectFlag == false)
		{
			SetNumSprite(num);
			_number			= num;
			
			_selectFrame.SetActive(flag);
			SetCharaDarkCover(flag);
			_selectFlag = true;
		}
	}
	
	public void SetNumSprite(int num){
		string spriteNum;
		// Pads single digits to two places, e.g. 5 gives the suffix "05" and 12 stays "12".
		if (num < 10) {
			spriteNum = "0" + num.ToString();
		} else {
			spriteNum = num.ToString();
		}
		// The cover is always switched on here; SetSelectNum then sets it to its own flag.
		SetCharaDarkCover(true);
		_selectNumIcon.spriteName = "Common_UI_ico_num_01_" + spriteNum;
	}
	#endregion

	public void setSelectFrame(bool isSet)
	{
		AppDebug.Log("_selectFrame = " + _selectFrame);
		this._selectFrame.SetActive(isSet);
	}
	
	public int GetNumber()
	{
		return _number;
	}
	
	public void SetNumber(int num)
	{
		_number		=	num;
		SetNumSprite(num);
	}
	
	public bool GetSelectFlag()
	{
		return _selectFlag;
	}

	public void ReSetSelectFlag()
	{
		_selectFrame.SetActive(false);
		_selectFlag =	false;
	}
	
	public void SetCharaDarkCover(bool flag)
	{
		this._darkCoverObj.SetActive (flag);
	}
}
