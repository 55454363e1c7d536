/*
 * Shows the gacha movie page with the footer navigation buttons disabled, and on CloseRequest
 * reads the stacked lwfParam dictionary to choose between moving to a given screen and page or
 * going back one page.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// ガチャムービー再生ページ
/// </summary>
public class UIPageGacha_Movie : UIPageAppBase {
	
	protected override void UIInit() {
		// フッター非表示
		if( UIOverPageFooterGNavi.Instance != null ) {
			UIOverPageFooterGNavi.Instance.SetButtonEnable( false );
		} else {
			AppDebug.LogError( "UIOverPageFooterGNavi=NULL" );
		}

		SetInitComplete ();
	}
	
	#region UIEventTrigger
	
	protected override void UIButtonClicked( UIButton btn ) {	}
	
	/// <summary>
	/// UViewerLayoutMoivePlayer_AndroidからのCall
	/// </summary>
	public void CloseRequest() {

		//ガチャムービー終了後の処理 =end
		try {
			// If lwfParam is absent or not a string dictionary, param is null and ContainsKey
			// throws, so the catch block falls back to BackPage.
			Dictionary<string,string> param = SAStackManager.get( "lwfParam" ) as Dictionary<string,string>;

			// Both callback IDs must be present; one alone is treated the same as none.
			if( param.ContainsKey( "CALLBACK_SCREEN_ID" ) && param.ContainsKey( "CALLBACK_PAGE_ID" ) ) {
				AppDebug.Log( "Movie終了。指定された画面へ遷移します。  遷移先=" +
				              param[ "CALLBACK_SCREEN_ID" ] + ", " + param[ "CALLBACK_PAGE_ID" ] );
				SAUISystemManager.setScreenChange( param[ "CALLBACK_SCREEN_ID" ], param[ "CALLBACK_PAGE_ID" ] );
			} else {
				AppDebug.Log( "Movie終了。自画面を閉じます(BackPage)" );
				OwnerScreenManager.BackPage();
			}
		} catch( System.Exception ex ) {
			AppDebug.LogError( "パラメータが存在しません msg=" + ex.Message );
			OwnerScreenManager.BackPage();
		}
	}

	#endregion

}
