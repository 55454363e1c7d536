/*
 * Drives the global navigation footer. Start registers the object as the static Instance and
 * routes every child UIButton to onClickButton. onClickButton dispatches on the clicked button's
 * GameObject name. "bt_Chara" toggles a submenu. "bt_chat" opens the chat page through the owner
 * manager. Any other name changes screen using mainLinkList. The submenu icons are renamed to
 * charaLinkName keys, so their clicks resolve through the same table.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

public class UIObj_GNaviFooter : SACustomBehaviour
{
	[SerializeField]
	private GameObject _subWindow;
	[SerializeField]
	private List<GameObject> _subIconList = new List<GameObject>();

	private static UIObj_GNaviFooter _instance = null;
	public static UIObj_GNaviFooter Instance{
		get { return UIObj_GNaviFooter._instance; }
	}

	bool canClickButton = true;
	SAUIContentManager _ownerManger = null;

	/// <summary>
	/// Keys are button GameObject names and values are resource IDs. Every clickable name other
	/// than "bt_Chara" must be a key here, or the indexer in onClickButton throws.
	/// </summary>
	Dictionary<string, string> mainLinkList = new Dictionary<string, string>() {
		{"bt_MyRoom", "RES_ID_UIScreenMypage"},
		{"bt_Quest", "RES_ID_UIScreenMap"},
		{"bt_Gacha", "RES_ID_UIScreenGacha"},
		{"bt_Shop", "RES_ID_UIScreenShop"},
		{"bt_Other", "RES_ID_UIScreenOther"},
		{"bt_chat", "RES_ID_UIPageChat"},
		{"btn_CharaFormation", "RES_ID_UIScreenCharaFormation"},
		{"btn_Enhance", "RES_ID_UIScreenEnhance"},
		{"btn_Arousal", "RES_ID_UIScreenArousal"},
		{"btn_CharaSale", "RES_ID_UIScreenSale"},
		{"btn_CharaList", "RES_ID_UIScreenUnitInfo"}
	};
	/// <summary>
	/// Only the keys are read in this code: SetActiveSubMenu assigns them as the names of the
	/// submenu icons.
	/// </summary>
	Dictionary<string, string> charaLinkName = new Dictionary<string, string>(){
		{"btn_CharaFormation", "編成"},
		{"btn_Enhance", "強化"},
		{"btn_Arousal", "覚醒"},
		{"btn_CharaSale", "売却"},
		{"btn_CharaList", "図鑑"}
	};

	/// <summary>
	/// フッターのボタン制御
	/// </summary>
	/// <param name="flg">If set to <c>true</c> flg.</param>
	public void SetButtonEnable(bool flg) {
		// The instance check means the buttons are touched only after Start has registered this
		// object.
		if (UIObj_GNaviFooter._instance != null) {
			UIButton[] btList = this.GetComponentsInChildren<UIButton>();
			if (null != btList) {
				for (int i = 0; i < btList.Length; i++) {
					btList[i].isEnabled = flg;
				}
			}
		}
	}

	public void SetManager( SAUIContentManager manager ){
		_ownerManger = manager;
	}
	
	private bool subWindowFig = false;

	public IEnumerator Start() {
		UIObj_GNaviFooter._instance = this;

		UIButton[] btList = this.GetComponentsInChildren<UIButton>();
		foreach (UIButton btn in btList) {
			btn.onClick.Add(new EventDelegate(this, "onClickButton"));
		}
		_subWindow.SetActive(this.subWindowFig);

		yield return 0;
	}
	
	private void onClickButton() {
		if (!this.canClickButton) {
			return;
		}
		string wClickName = UIButton.current.name;
		switch (wClickName) {
		case "bt_Chara":
			this.SetActiveSubMenu(!this.subWindowFig ? true : false);
			break;
			case "bt_chat":
			// Chat opens only when an owner manager has been set and the chat connection is up.
			// The footer also fades out first.
			if (_ownerManger != null && ChatManager.Instance.ConnectFlg ) {
				SetAnimetorFlg( false );
				_ownerManger.PageOpen (
					mainLinkList[wClickName],
					true
				);	
			}
			break;
		default :
			// The resource ID is upper-cased for the screen change. An open submenu is closed
			// afterwards.
			if (mainLinkList[wClickName] != string.Empty)
				SAUISystemManager.setScreenChange(
					mainLinkList[wClickName].ToUpper()
				);
			if (this.subWindowFig == true)
				this.SetActiveSubMenu(false);
			break;
		}
	}
	
	public void SetActiveSubMenu(bool isActive) {
		this._subWindow.SetActive(isActive);
		if (isActive) {
			int i = 0;
			// Icons take the keys in the dictionary's enumeration order. _subIconList needs at
			// least as many entries as charaLinkName has keys.
			foreach (var item in this.charaLinkName) {
				this._subIconList[i].SetActive(true);
				this._subIconList[i].name = item.Key;
				i = i + 1;
			}
			for (int k = i; k < this._subIconList.Count; k++) {
				this._subIconList[k].SetActive(false);
			}
		}
		this.subWindowFig = isActive;
	}
	/// <summary>
	/// While false, onClickButton ignores every click.
	/// </summary>
	public void CanClickButton(bool isActive) {
		this.canClickButton = isActive;
	}

	public void SetAnimetorFlg( bool flg ){
		if (flg) {
			// Fades the whole footer to fully visible or fully transparent over 0.15 seconds.
			TweenAlpha.Begin(gameObject, 0.15f, 1);
		} else {
			TweenAlpha.Begin(gameObject, 0.15f, 0);
		}
	}
}
