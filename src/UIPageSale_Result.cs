/*
 * Shows the sale result; init completes at once, and btYes, the only handled button, restarts the
 * sale screen at its top page, while the other overrides pass through to the base class.
 */
using UnityEngine;

/// <summary>
/// 売却結果UI
/// </summary>
public class UIPageSale_Result : UIPageAppBase
{

	#region member 定数
	#endregion // member 定数
	// ----------------------------------------
	#region member 変数
	#endregion // member 変数
	// ----------------------------------------
	#region Overrid

    /// <summary>
    /// UIの初期化
    /// </summary>
    protected override void UIInit()
    {
        SetInitComplete();
    }

	
    protected override bool isPopPageOnStartPage()
    {
		// Always false, so this page does not pop itself when it returns to the start.
		return false;
    }
	
    protected override void UIInitEnd()
    {
        base.UIInitEnd();

    }
    
    protected override void UIUpdate()
    {
        base.UIUpdate();
    }
    
    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
		case "btYes":
			// Changes to the sale screen at its top page rather than going back through the sale
			// pages.
			WeldaNex.SAUISystemManager.setScreenChange( "RES_ID_UISCREENSALE" , "RES_ID_UIPAGESALE_TOP" );
			break;
        }
    }

    /// <summary>
    /// 開く / 戻ってきた / スタックマネージでgetするたびに発生
    /// </summary>
    protected override void UIShowContentTriggerd()
    {
        base.UIShowContentTriggerd();
    }

    /// <summary>
    /// ページを始める状況になった場合の通知を受けるトリガー
    /// 画面全体のタッチ可能状況が変わると呼ばれます。
    /// UIロード時にも呼ばれます
    /// true 受け入れる
    /// false 受け入れない
    /// </summary>
    protected override bool UITouchEnableTriggerd()
    {
        return base.UITouchEnableTriggerd();
    }

    /// <summary>
    /// ページを受けられなかった場合に呼ばれるトリガー
    /// 画面全体のタッチ可能状況が変わると呼ばれます。
    /// UITouchEnableTriggerd でfalseの場合データが始まる前はこれが呼ばれますが
    /// 始まった後には呼び出せないためデータが始まった後に受けられなかった場合のみ呼ばれるトリガーとなる
    /// </summary>
    protected override void UITouchDisableTriggerd()
    {
        base.UITouchDisableTriggerd();
    }

    /// <summary>
    /// 隠す
    /// </summary>
    protected override void UIHideContentTriggerd()
    {
        base.UIHideContentTriggerd();
    }

    /// <summary>
    /// 消える
    /// </summary>
    public override void UIDeleteTriggerd()
    {
        base.UIDeleteTriggerd();
    }
	
	// ----------------------------------------
	#endregion // Overrid
}
