/*
 * Shows one character's details from the ScreenMoveParam that UIPageLibrary_Chara puts on the
 * stack before opening this page. UIInit fills the skill cells, the description, the phantom frame
 * and the background right away, and requests the full-size sprite. LoadEndWait then assigns that
 * sprite, reveals the icon and completes initialization. The switch button toggles both info
 * roots.
 */
using System.Collections;
using System.Collections.Generic;
using WeldaNex;
using UnityEngine;

/// <summary>
/// 図鑑詳細ページクラス
/// </summary>
public class UIPageLibrary_Detail : UIPageAppBase
{
//// ===========================================

	//UIオブジェクトへの参照
	//スキル情報
	[SerializeField]
	private List<UIPageLibrary_SkillInfoCell>	_skillInfoCellList;

	//ファントム情報フレーム
	[SerializeField]
	private UIObjCharaFormation_PhantomInfoFrame _phantomInfoFrame;

	//キャラアイコン
	[SerializeField]
	private UI2DSprite _charaIcon;

	//背景
	[SerializeField]
	private UISprite _bg;

	//キャラ説明文
	[SerializeField]
	private UILabel _labelUnitDetail;

	//ファントム情報フレーム親オブジェクト
	[SerializeField]
	private GameObject		_objPhantomInfoFrameRoot;
	//キャラステータス・インフォメーション親オブジェクト
	[SerializeField]
	private GameObject		_objInfoDetailRoot;
//// ===========================================

	//アイコンのリソースID取得用
	private string _imgResID;
// ===========================================
	
	//受け渡し情報
	//前のページから受け取る情報
	private UIPageLibrary_Chara.ScreenMoveParam _screenMoveParam = new UIPageLibrary_Chara.ScreenMoveParam();
// ===========================================

	/// <summary>
	/// 画面生成処理
	/// </summary>
	protected override void UIInit()
	{
		_charaIcon.gameObject.SetActive (false); // バラ表示防止
		//スタックからデータを回収
		_screenMoveParam = SAStackManager.get<UIPageLibrary_Chara.ScreenMoveParam>();
		//データを呼び出す
		API_library_getList.libraryCharaInfo libraryInfo = _screenMoveParam.libraryCharaInfo;
		API_item_getList.charaInfo itemCharaInfo = _screenMoveParam.itemCharaInfo;
		foreach(API_library_getList.skillInfo skillInfo in libraryInfo.SKILL_INFO)
		{
			// Each skill goes to the cell at SKILL_DIV - 1, so SKILL_DIV 1 fills cell 0, and a
			// value outside the list's range throws.
			_skillInfoCellList[skillInfo.SKILL_DIV - 1].SetData(skillInfo);
		}
		//ユニット文章
		_labelUnitDetail.text = libraryInfo.ITEM_DETAIL;
		////ファントム情報の表示
		bool isAwake = (itemCharaInfo != null) && (itemCharaInfo.IS_AROUSAL != 0);
		// Without item data the frame gets rank -1 and not awakened. RARE_RANK is passed divided
		// by 10, so 40 becomes 4.
		int rank = itemCharaInfo != null ? itemCharaInfo.RANK : -1;
		_phantomInfoFrame.setData(rank, libraryInfo.RARE_RANK/10, isAwake, libraryInfo.ATTRIBUTE_CODE, libraryInfo.ITEM_NAME, false);
		if(_charaIcon != null)
		{
			////画像リソースの要求
			_imgResID = "RES_ID_" + libraryInfo.FILE_PATH.ToUpper() + "_FULL";
			// The resource ID is built from the uppercased file path; for example, chara001
			// becomes RES_ID_CHARA001_FULL.
			SACB_GetObjectRequest(_imgResID, typeof(Sprite));
		}
			
		//持っているキャラの背景を変える
		if(_bg)
		{
			//持っているかどうか
			bool hasChar = (itemCharaInfo != null) || (_screenMoveParam.libraryCharaInfo.HAS_ITEM > 0);
			// The character counts as owned when item data exists or HAS_ITEM is above zero.
			if (hasChar)
			{
				_bg.spriteName = "Common_UI_bg_common_07";
			}
			else
			{
				_bg.spriteName = "Common_UI_bg_common_08";
			}
		}

		StartCoroutine(LoadEndWait());
	}

	/// <summary>
    /// UIのロード処理が終わってから処理
	/// </summary>
	private IEnumerator LoadEndWait() {
		while( SACB_IsPrefabLoadEnd() == false ) { yield return 0; }
		//キャラ選択画面からの初期値
		//Spriteの取得
		_charaIcon.sprite2D = SACB_GetLoadedPrefab(this._imgResID) as Sprite;
        // The color is reset to white only when HAS_ITEM is exactly 1.
        if (_screenMoveParam.libraryCharaInfo.HAS_ITEM == 1)
            _charaIcon.color = new Color(1f, 1f, 1f); // HACK : 図鑑のグレーのキャラアイコンの見た目が悪いので対応（仕様？）
		//アイコン表示
		_charaIcon.gameObject.SetActive(true);
		//通信できる状態を設定
		SetInitComplete();
	}

	/// <summary>
	/// ボタンが押された時の処理
	/// </summary>
	protected override void UIButtonClicked(UIButton btn)
	{
		switch (btn.name)
		{
		case "btBack":
			//ページを戻す
			OwnerScreenManager.BackPage();
			break;

		case "bt_Switch":
			bt_SwitchClicked();
			break;
		
		default:
			break;
		}
	}
	
	/// <summary>
	/// 切替ボタンが押されたら表示を交換
	/// </summary>
	public void bt_SwitchClicked()
	{
		// Both roots receive the same value, the opposite of _objInfoDetailRoot's current state,
		// so they are shown or hidden together.
		bool active = !_objInfoDetailRoot.activeSelf;
		_objInfoDetailRoot.SetActive(active);
		_objPhantomInfoFrameRoot.SetActive(active);
	}
}
