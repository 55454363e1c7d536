/*
 * Enhancement or evolution effect page. At init it disables the footer navigation, fills the two
 * result status panels from the ScreenMoveParam on the stack, and hides them. ExpUpStatusArea and
 * SkillUpStatusArea expose those panels so they can be shown later. The skip button calls
 * skipMovie on _lwfObject, and CloseRequest goes back one page.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// 強化・ランクアップ演出ページ (LwfObject_Enhance を再生し、結果のステータスを重ねて出す)
/// </summary>
public class UIPageEnhance_Movie : UIPageAppBase {

	[SerializeField] private GameObject			_expUpStatusArea;		// 強化後基本ステータス (UIPageEnhance_Movie_ExpUpStatus)
	[SerializeField] private GameObject			_skillUpStatusArea;		// 強化後スキル (UIPageEnhance_Movie_SkillUpStatus)
	[SerializeField] private LwfObject_Enhance	_lwfObject;				// 演出

	/// <summary>強化後基本ステータス表示 (演出から表示する)</summary>
	public GameObject ExpUpStatusArea {
		get { return _expUpStatusArea; }
	}

	/// <summary>強化後スキル表示 (演出から表示する)</summary>
	public GameObject SkillUpStatusArea {
		get { return _skillUpStatusArea; }
	}

	protected override void UIInit() {
		// フッター非表示
		if( UIOverPageFooterGNavi.Instance != null ) {
			// The footer buttons are disabled during the effect; a missing footer instance is only
			// logged, and init continues.
			UIOverPageFooterGNavi.Instance.SetButtonEnable( false );
		} else {
			AppDebug.LogError( "UIOverPageFooterGNavi=NULL" );
		}

		// 結果のステータスを用意して隠しておく
		UIPageCharaEnhance.ScreenMoveParam screenMoveParam = SAStackManager.get<UIPageCharaEnhance.ScreenMoveParam>();
		if( screenMoveParam != null ) {
			UIPageEnhance_Movie_ExpUpStatus expUpStatus = _expUpStatusArea.GetComponent<UIPageEnhance_Movie_ExpUpStatus>();
			UIPageEnhance_Movie_SkillUpStatus skillUpStatus = _skillUpStatusArea.GetComponent<UIPageEnhance_Movie_SkillUpStatus>();
			// EVOLUTION reads evolutionExecuteResult and also passes the selected character; every
			// other load division reads enhanceExecuteResult.
			if( screenMoveParam.loadDiv == UIPageCharaEnhance.LOAD_DIV.EVOLUTION ) {
				if( screenMoveParam.evolutionExecuteResult.charaInfo != null ) {
					expUpStatus.SetData( screenMoveParam.evolutionExecuteResult, screenMoveParam.getExpAll );
					skillUpStatus.SetData( screenMoveParam.selectCharaInfo, screenMoveParam.evolutionExecuteResult );
				}
			} else {
				if( screenMoveParam.enhanceExecuteResult.charaInfo != null ) {
					expUpStatus.SetData( screenMoveParam.enhanceExecuteResult, screenMoveParam.getExpAll );
					skillUpStatus.SetData( screenMoveParam.enhanceExecuteResult );
				}
			}
		}
		// Both panels are hidden even when no param or no charaInfo was found; in that case
		// SetData is skipped and the panels stay unfilled.
		_expUpStatusArea.SetActive( false );
		_skillUpStatusArea.SetActive( false );

		SetInitComplete();
	}

	#region UIEventTrigger

	protected override void UIButtonClicked( UIButton btn ) {
		switch( btn.name ) {
		// スキップ
		case "_btSkip":
			_lwfObject.skipMovie();
			break;
		}
	}

	/// <summary>
	/// 演出の終了 (LwfObject_Enhance から)
	/// </summary>
	public void CloseRequest() {
		AppDebug.Log( "Movie終了。自画面を閉じます(BackPage)" );
		OwnerScreenManager.BackPage();
	}

	#endregion

}
