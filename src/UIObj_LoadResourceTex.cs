/*
 * Hides its GameObject, then picks a resource id either from a fixed enum-to-name table or from
 * the inspector string. It asks SAResourceManager to load that id into this object's UISprite or
 * UITexture. The matching callback shows the object again only once the component actually has an
 * atlas or main texture, so a failed load leaves it hidden. LoadTex repeats the same request for a
 * reload after Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WeldaNex;

public class UIObj_LoadResourceTex : MonoBehaviour
{
	/// <summary>
	/// NULL maps to an empty name, so only the other entries build ids. Any new RES_ID_LIST member
	/// needs an entry here, or the lookup throws KeyNotFoundException.
	/// </summary>
	private Dictionary<RES_ID_LIST, string> RES_ID = new	Dictionary<RES_ID_LIST, string>()
	{
		{ RES_ID_LIST.NULL						, string.Empty },
		{ RES_ID_LIST.DEAL_ICON_TICKET			, "i40400001_ticket" },
		{ RES_ID_LIST.SEOUL_GEM_ICON_TICKET		, "i40500001_ticket" },
	};

	public	enum TEX_DIV
	{
		SPRITE,
		TEXTURE
	}
	
	public	enum RES_ID_LIST {
		NULL,
		DEAL_ICON_TICKET,
		SEOUL_GEM_ICON_TICKET,
	}

	public	TEX_DIV		_texDiv;
	public	RES_ID_LIST	_resIdList;
	public	string		_resId = string.Empty;

	void Start () 
	{
		this.gameObject.SetActive (false);

		// For NULL the inspector value of _resId is kept; for other members a table value v
		// becomes "RES_ID_v", which is uppercased when requested.
		switch (this._resIdList)
		{
			case RES_ID_LIST.NULL:
				break;
	
			default:
				this._resId		=	"RES_ID_" + RES_ID[this._resIdList];
				break;
		}
		
		// With no id there is nothing to request, so the object stays hidden.
		if (this._resId == string.Empty) {
			AppDebug.LogError("UIObj_LoadResourceTex.RES_ID=");
			return;
		}
		switch(this._texDiv)
		{
			case TEX_DIV.SPRITE:
				UISprite sprite = this.gameObject.GetComponent<UISprite> (); 
				SAResourceManager.SetSprite(this._resId.ToUpper (), this.SetSpriteCallback, sprite);
				break;
			case TEX_DIV.TEXTURE:
				UITexture texture = this.gameObject.GetComponent<UITexture> ();
				SAResourceManager.SetTexture(this._resId.ToUpper (), typeof (Texture), this.SetTextureCallback, texture);
				break;
		}
	}

	public void LoadTex() 
	{
		this.gameObject.SetActive (false);

		switch (this._resIdList)
		{
			case RES_ID_LIST.NULL:
				break;
	
			default:
				this._resId		=	"RES_ID_" + RES_ID[this._resIdList];
				break;
		}

		switch(this._texDiv)
		{
			case TEX_DIV.SPRITE:
				UISprite sprite = this.gameObject.GetComponent<UISprite> (); 
				SAResourceManager.SetSprite(this._resId.ToUpper (), this.SetSpriteCallback, sprite);
				break;
			case TEX_DIV.TEXTURE:
				UITexture texture = this.gameObject.GetComponent<UITexture> ();
				SAResourceManager.SetTexture(this._resId.ToUpper (), typeof (Texture), this.SetTextureCallback, texture);
				break;
		}
	}

	private void SetSpriteCallback(string resId, object newObj)
	{
		if (this.gameObject.GetComponent<UISprite> () == null) {
			AppDebug.LogError ("UISprite=NULL");
			return;
		}
		if (this.gameObject.GetComponent<UISprite> ().atlas == null) {
			AppDebug.LogError ("リソースがありません : " + this._resId);
			return;
		}
		
		this.gameObject.SetActive (true);
	}
	
	private void SetTextureCallback(string resId, object newObj)
	{
		if (this.gameObject.GetComponent<UITexture> () == null) {
			AppDebug.LogError ("UISprite=NULL");
			return;
		}
		if (this.gameObject.GetComponent<UITexture> ().mainTexture == null) {
			AppDebug.LogError ("リソースがありません : " + this._resId);
			return;
		}
		
		this.gameObject.SetActive (true);
	}

}
