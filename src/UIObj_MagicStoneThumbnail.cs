/*
 * Draws one equipment thumbnail from an equipInfo: a rarity icon, an icon sprite chosen by how
 * many sub slots are filled, and a "+n" level label. The icon comes from a cached atlas when that
 * atlas already contains the sprite; otherwise it comes from SAResourceManager, whose callback
 * stores the returned atlas and hides the loading indicator. A separate selection state shows a
 * two-digit number icon and blocks re-selection until reset.
 */
using UnityEngine;
using System;
using WeldaNex;

public class UIObj_MagicStoneThumbnail : SACustomBehaviour
{
	[SerializeField]
	private	UISprite	_magicStoneIcon;
	[SerializeField]
	private UISprite	_rarityIcon;
	
	[SerializeField]
	private	UISprite	_selectNumIcon;

	[SerializeField]
	private	GameObject	_selectFrame;
	[SerializeField]
	private UILabel		_labelLv;

	[SerializeField]
	private	GameObject	_load_wait;

	[SerializeField]
	private GameObject	_objEquipmentMark;

	private int _number;
	private bool _selectFlag;

	public int subEffectNum
	{
		get { return this._subEffectNum; }
	}

	private int _subEffectNum;
	
	private API_item_getList.equipInfo		_equipInfo;
	
	public void	SetData(API_item_getList.equipInfo info)
	{
		this._equipInfo	=	info;
		// Must run before SetCharacterImage, which appends this count to the icon name.
		this._subEffectNum = getSubEffectNum();
		
		SetCharaRareRank(this._equipInfo.RARE_RANK);
		if(this._equipInfo.FILE_PATH != null)
		{
			SetCharacterImage(this._equipInfo.FILE_PATH.ToString());
		}
		
		if (this._equipInfo.LEVEL > 1) {
			// Level 1 shows no label; level 4, for example, shows "+3", and cyan marks LEVEL equal
			// to MAX_LEVEL.
			this._labelLv.text	=	"+" + (this._equipInfo.LEVEL - 1).ToString ();
			bool flag = (this._equipInfo.LEVEL == this._equipInfo.MAX_LEVEL);
			this._labelLv.color = flag ? Color.cyan : Color.white;
			_labelLv.gameObject.SetActive(true);
		} else {
			this._labelLv.text	=	string.Empty;
			_labelLv.gameObject.SetActive(false);
		}
	}

	public void setEquipmentMark(bool isActive) 
	{
		_magicStoneIcon.color = isActive ? Color.gray : Color.white;
		this._objEquipmentMark.SetActive(isActive);
	}
	
	public	void	SetCharaRareRank(int rareRank)
	{
		this._rarityIcon.gameObject.SetActive (true);
		// Ranks up to 60 pick the icon by tens, e.g. 30 gives "Common_UI_ico_rare_01_03"; any
		// higher rank falls back to the "_01" icon.
		if (rareRank <= 60) {
			this._rarityIcon.spriteName   = "Common_UI_ico_rare_01_0" + (rareRank / 10).ToString();
		} else {
			this._rarityIcon.spriteName   = "Common_UI_ico_rare_01_01";
		}
	}
	
	public void SetCharacterImage(string filePath)
	{

		string fileName = filePath;

		// With two filled sub slots, a path p becomes "p_2_icon"; with none, it becomes "p_icon".
		if( _subEffectNum > 0 ) fileName = fileName + "_" + _subEffectNum;

		fileName = fileName + "_icon";
		bool isExistSprite = false;
		
		// The atlas is only set by an earlier load callback, so the first image on an instance
		// always goes through the resource manager.
		if ( magicStoneIconAtlas != null)
		{
			isExistSprite = (magicStoneIconAtlas.spriteList.Find (delegate(UISpriteData info) {
				return info.name == fileName;
			}) != null);
		}
		if (!isExistSprite) {
			string resId = "RES_ID_" + fileName.ToUpper ();
			SAResourceManager.SetSprite (resId, this.setImageCallback, this._magicStoneIcon);
		} else {

			this._magicStoneIcon.atlas = magicStoneIconAtlas;
			AppDebug.Log("_magicStoneIcon.atlas = " + _magicStoneIcon.atlas );
			this._magicStoneIcon.spriteName = fileName;
			AppDebug.Log("_magicStoneIcon.spriteName = " + this._magicStoneIcon.spriteName);
		}

	}

	UIAtlas magicStoneIconAtlas = null;
	
	private void setImageCallback(string resID,object newObj){
		// Expects newObj to be a GameObject carrying a UIAtlas; later images whose sprites are in
		// it skip loading.
		this.magicStoneIconAtlas = (newObj as GameObject).GetComponent< UIAtlas > ();
		this._load_wait.SetActive(false);
	}
	
	public API_item_getList.equipInfo	GetEquipInfo()
	{
		return	this._equipInfo;
	}

	#region 選択
	public void SetSelectNum(int num)
	{
		if(this._selectFlag == false)
		{
			this._selectFlag = true;
			SetNumber(num);
		}
	}
	
	public void ReSetSelectFlag()
	{
		SetNumberActive(false);
		this._selectFlag		=	false;
	}
	
	public void SetNumSprite(int num){
		// D2 pads to two digits, e.g. 7 gives "Common_UI_ico_num_02_07".
		_selectNumIcon.spriteName = "Common_UI_ico_num_02_" + num.ToString ("D2");
	}
	
	public int GetNumber()
	{
		return _number;
	}
	
	public void SetNumber(int num)
	{
		this._number		= num;
		SetNumSprite(num);
		SetNumberActive(true);
	}

	public void SetNumberActive(bool isActive){
		// Errors while toggling the icon are logged instead of propagating.
		try
		{
			this._selectNumIcon.gameObject.SetActive(isActive);
		}catch(Exception ex){
			AppDebug.LogError("★" + ex);
		}
	}

	public void SetSelectFrameActive(bool isActive)
	{
		this._selectFrame.SetActive (isActive);
	}
	
	public bool GetSelectFlag()
	{
		return _selectFlag;
	}

	//エンチャ数返し
	public int getSubEffectNum() 
	{
		// Counts the sub slots that are not empty strings, giving 0 to 3.
		int count = 0; 

		if(!_equipInfo.SUB1_SLOT.Equals(string.Empty))
		{
			count++;
		}
		if(!_equipInfo.SUB2_SLOT.Equals(string.Empty))
		{
			count++;
		}
		if(!_equipInfo.SUB3_SLOT.Equals(string.Empty))
		{
			count++;
		}

		return count;
	}
	#endregion
}
