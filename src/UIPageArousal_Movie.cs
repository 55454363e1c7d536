/*
 * Page that plays the awakening movie. UIInit disables the footer buttons, fills the
 * post-awakening status from the stacked screen parameters, and hides it so the movie can reveal
 * it through ExpUpStatusArea. The skip button forwards to the LWF object, and the movie calls
 * CloseRequest to return to the previous page.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// 覚醒演出ページ (LwfObject_Arousal を再生し、結果のステータスを重ねて出す)
/// </summary>
public class UIPageArousal_Movie : UIPageAppBase {

	[SerializeField] private GameObject			_expUpStatusArea;		// 覚醒後基本ステータス (UIPageEnhance_Movie_ExpUpStatus)
	[SerializeField] private LwfObject_Arousal	_lwfObject;				// 演出

	/// <summary>覚醒後基本ステータス表示 (演出から表示する)</summary>
	public GameObject ExpUpStatusArea {
		get { return _expUpStatusArea; }
	}

	protected override void UIInit() {
		// フッター非表示
		if( UIOverPageFooterGNavi.Instance != null ) {
			// Disables the footer buttons so navigation cannot interrupt the movie; a missing
			// footer is only logged and setup goes on.
			UIOverPageFooterGNavi.Instance.SetButtonEnable( false );
		} else {
			AppDebug.LogError( "UIOverPageFooterGNavi=NULL" );
		}

		// 結果のステータスを用意して隠しておく
		UIPageArousal.ScreenMoveParam screenMoveParam = SAStackManager.get<UIPageArousal.ScreenMoveParam>();
		// Status data is set only when both the parameters and the result character are present;
		// otherwise the area keeps whatever it had.
		if( screenMoveParam != null && screenMoveParam.evolutionArousalResult.charaInfo != null ) {
			UIPageEnhance_Movie_ExpUpStatus expUpStatus = _expUpStatusArea.GetComponent<UIPageEnhance_Movie_ExpUpStatus>();
			expUpStatus.SetData( screenMoveParam.selectCharaInfo, screenMoveParam.evolutionArousalResult.charaInfo );
		}
		// Hidden in every case, including when no data was set.
		_expUpStatusArea.SetActive( false );

		// Marks the page ready to the base page class.
		SetInitComplete();
	}

	#region UIEventTrigger

	protected override void UIButtonClicked( UIButton btn ) {
		switch( btn.name ) {
		// スキップ
		case "_btSkip":
			// Skipping is left to the LWF object; the page closes only when CloseRequest is
			// called.
			_lwfObject.skipMovie();
			break;
		}
	}

	/// <summary>
	/// 演出の終了 (LwfObject_Arousal から)
	/// </summary>
	public void CloseRequest() {
		AppDebug.Log( "Movie終了。自画面を閉じます(BackPage)" );
		// Returns to the page that opened the movie.
		OwnerScreenManager.BackPage();
	}

	#endregion

}
