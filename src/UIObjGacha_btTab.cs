/*
 * Drives one gacha tab button: Awake caches the UIButton and child UILabel, tabDiv holds the
 * number given to the tab, title reads and writes the label text, and setState swaps sprite,
 * height and outline color between the selected and unselected looks.
 */
using UnityEngine;
using static COLOR_CODE_LIST;

public class UIObjGacha_btTab : WeldaNex.SACustomBehaviour {

	public const string		BASE_TAB_SPRITE_NAME = "Common_UI_btn_common_11";
	public const string		CURRENT_TAB_SPRITE_NAME = "Common_UI_btn_common_28";
	/// <summary>
	/// Both states share the 150 width; the selected tab is 60 high against 50 for the others.
	/// </summary>
	public const int		TAB_BUTTON_W_BASE = 150;
	public const int		TAB_BUTTON_H_BASE = 50;
	public const int		TAB_BUTTON_H_CURRENT = 60;

	private UIButton _targetButton;
	private UILabel _labelTitle;
	/// <summary>
	/// Stays -1 until a tab number is assigned.
	/// </summary>
	private int _tabDiv = -1;

	// タブに割り当てた番号
	public int tabDiv {
		get {
			return _tabDiv;
		}

		set {
			_tabDiv = value;
		}
	}

	// タイトル言語変更用
	public string title {
		get {
			return _labelTitle.text;
		}

		set {
			_labelTitle.text = value;
		}
	}

	/// <summary>
	/// Both cached references are null until this runs, so title and setState rely on Awake having
	/// run first.
	/// </summary>
	public void Awake( ) {
		this._targetButton = this.GetComponent<UIButton>();
		this._labelTitle = this.GetComponentInChildren<UILabel>();
	}


	/**
	 * 開始時に実行。viewを切り替える時にtargetをcurrentにするかどうかを決める。
	 */
	public void setState( bool isSelected ) {
		if( isSelected ) {
			// 選択され中のボタン変更情報を設定
			this._targetButton.isEnabled = false;
			this._targetButton.normalSprite = UIObjGacha_btTab.CURRENT_TAB_SPRITE_NAME;
			this._targetButton.GetComponent<UISprite>().SetDimensions( UIObjGacha_btTab.TAB_BUTTON_W_BASE, UIObjGacha_btTab.TAB_BUTTON_H_CURRENT );
			this._targetButton.GetComponentInChildren<UILabelColorSetter>().OutLineColor = COLOR_CODE_LIST.COLOR.ORANGE_NEW_TAB;
		} else {
			// 非選択状態ボタン変更情報を設定
			this._targetButton.isEnabled = true;
			this._targetButton.normalSprite = UIObjGacha_btTab.BASE_TAB_SPRITE_NAME;
			this._targetButton.GetComponent<UISprite>().SetDimensions( UIObjGacha_btTab.TAB_BUTTON_W_BASE, UIObjGacha_btTab.TAB_BUTTON_H_BASE );
			this._targetButton.GetComponentInChildren<UILabelColorSetter>().OutLineColor = COLOR_CODE_LIST.COLOR.ORANGE;
		}
	}

}
