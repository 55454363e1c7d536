/*
 * Plays a character cut-in. The Sender carries the acting character's parameters, and UIInit wires
 * the animator end callback and starts loading the character, background and effect textures. Once
 * all three have loaded they are applied, the show animation starts and init is reported complete.
 * Enabling touch activates the animator object, and the animation's trigger pops the page.
 */
using System.Collections;
using UnityEngine;
using WeldaNex;

/////////////////////////////////////////////////////////////////
//013 カットイン演出
/////////////////////////////////////////////////////////////////
public class UIPageMainGame_CutIn : UIPageAppBase
{
    //=========================
	// 編集情報
	//=========================
	[SerializeField]
	private UITexture	_textureCharaImage;
	[SerializeField]
	private UITexture	_textureBGImage;
	[SerializeField]
	private SAUtil_AnimatorHelper	_animatorHelper;
	/// <summary>
	/// Every renderer in this array receives the same effect texture, chosen by character ID.
	/// </summary>
	[SerializeField]
	private Renderer[]	_thunderEffects;

	//=========================
	// 送信情報
	//=========================
	public class Sender : SAUIContentBase.SenderBase
	{
		public Sender(MGChrParam prm)
		{
			Param = prm;
		}
		public MGChrParam Param  { get; private set; }
	}

	//=========================
	// 初期化
	//=========================
	protected override void UIInit(){
		_animatorHelper.setTriggerCallback(MotionEndCallback);
		StartCoroutine(imageLoad());
	}

	//=========================
	// 画像の取得
	//=========================
	IEnumerator imageLoad(){
		// There is no null check, so the page must be opened with a Sender, as the main page's
		// ActionSetup does.
		var sender = GetSenderObject<Sender>();
		string bgImageName = string.Empty;
		string materialName = string.Empty;
		// Four character IDs each select a background name and an effect texture name; any other
		// ID leaves both names at string.Empty, and they are still requested below.
		switch(sender.Param.CharaID){
		    case 60100001: 
		    	bgImageName  = "RES_ID_CUTIN_BACK_I5011";
		    	materialName = "RES_ID_UIPAGEMAINGAME_EFFECT_CUTIN_BLUE";
		    	break;
		    case 60100002: 
		    	bgImageName  = "RES_ID_CUTIN_BACK_I5012";
		    	materialName = "RES_ID_UIPAGEMAINGAME_EFFECT_CUTIN_PURPLE";
		    	break;
		    case 60100003: 
		    	bgImageName  = "RES_ID_CUTIN_BACK_I5013";
		    	materialName = "RES_ID_UIPAGEMAINGAME_EFFECT_CUTIN_YELLOW";
		    	break;
		    case 60100004: 
		    	bgImageName  = "RES_ID_CUTIN_BACK_I5014";
		    	materialName = "RES_ID_UIPAGEMAINGAME_EFFECT_CUTIN_GREEN";
		    	break;
		}
		// The character image comes from the unit master's FILE_PATH, mapped through the
		// UNIT_BTBACK resource type.
		var resourceName = AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_BTBACK, sender.Param.Master.FILE_PATH, 0);
		SACB_GetObjectRequest(resourceName, 	typeof(Texture));
		SACB_GetObjectRequest(bgImageName,  	typeof(Texture));
		SACB_GetObjectRequest(materialName,		typeof(Texture));
		// Waits until every queued request has finished before any loaded texture is read.
		while(!SACB_IsPrefabLoadEnd())
			yield return 0;
		_textureCharaImage.mainTexture 	= SACB_GetLoadedPrefab<Texture>(resourceName);
		_textureBGImage.mainTexture 	= SACB_GetLoadedPrefab<Texture>(bgImageName);
		foreach( Renderer ren in _thunderEffects ){
			ren.material.mainTexture = SACB_GetLoadedPrefab<Texture>(materialName);
		}
		_animatorHelper.setBool("bShow", true);
		// Init completes only after the textures are assigned and the show flag is set.
		SetInitComplete();
	}

	//=========================
	// 画面のタッチ有効化時
	//=========================
	protected override bool UITouchEnableTriggerd(){
		_animatorHelper.gameObject.SetActive(true);
		return base.UITouchEnableTriggerd();
	}

	//=========================
	// ボタンが押された
	//=========================
	protected override void UIButtonClicked(UIButton btn){
	}

	//=========================
	// アニメ終了
	//=========================
	public void MotionEndCallback(SAUtil_AnimatorHelper.TRIGGER trg){
		// Any trigger type closes the page; trg is not inspected.
		OwnerScreenManager.BackPage();
	}
}
