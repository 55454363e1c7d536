/*
 * Shows an evolution material: a rarity icon chosen by tens up to rank 60, an icon requested from
 * SAResourceManager, and an amount label. The load callback only hides the loading indicator, and
 * the material passed in is kept for GetMaterial.
 */
using UnityEngine;
using System;
using WeldaNex;

public class UIObj_MaterialThumbnail : SACustomBehaviour
{
	[SerializeField]
	private	UISprite	_materialIcon;
	[SerializeField]
	private	UISprite	_rarityIcon;
	[SerializeField]
	private	UILabel		_matNumLabel;
	[SerializeField]
	private	GameObject	_load_wait;
	[SerializeField]
	private	GameObject	_darkCoverObj;

	private int _number;
	private API_evolution_getArousalInfo.material _materialInfo;

	public void	SetData(API_evolution_getArousalInfo.material material)
	{
		_materialInfo = material;
		SetCharaRareRank (material.RARE_RANK);
		SetCharacterImage(material.FILE_PATH);

		// An amount of 3 shows as "×3".
		_matNumLabel.text = "×" + material.AMOUNT.ToString();
	}
	
	public	void	SetCharaRareRank(int rareRank)
	{
		this._rarityIcon.gameObject.SetActive (true);
		// Ranks above 60 share the "_01" icon.
		if (rareRank <= 60) {
			this._rarityIcon.spriteName   = "Common_UI_ico_rare_01_0" + (rareRank / 10).ToString();
		} else {
			this._rarityIcon.spriteName   = "Common_UI_ico_rare_01_01";
		}
	}

	public void SetCharacterImage(string filePath)
	{
		// A path p requests "RES_ID_" plus uppercased p plus "_ICON", loaded into the material
		// icon sprite.
		SAResourceManager.SetSprite ("RES_ID_" + filePath.ToUpper() + "_ICON", this.setImageCallback, this._materialIcon);	
	}

	private void setImageCallback (string resID, object newObj)
	{
		this._load_wait.SetActive (false);
	}

	public void SetDarkCover(bool flag)
	{
		this._darkCoverObj.SetActive (flag);
	}

	public API_evolution_getArousalInfo.material GetMaterial()
	{
		return _materialInfo;
	}


}
