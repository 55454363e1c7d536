/*
 * Shows the arousal result. UIInit hides and disables the footer, reads the parameters the
 * confirmation page left on the stack, and sets a flag. On the first idle frame, UIUpdate builds
 * the parameter map for the arousal LWF animation and opens the movie page. After the movie page
 * has been opened, the start-page check or btBack changes back to the arousal selection screen.
 */
using UnityEngine;
using WeldaNex;
using System.Collections;
using System.Collections.Generic;

public class UIPageCharaArousal_Result : UIPageAppBase
{
    /// <summary> 対象選択アイテム */
    public const string LIST_OBJ_RES_ID = "RES_ID_UIOBJ_CHARACTERTHUMBNAIL";

    /// <summary>
    /// Becomes true once the movie page has been opened; until then the start-page check does not
    /// leave this page.
    /// </summary>
    private bool _displayEnhanceMovieEndFlg;
    /// <summary>
    /// Set by displayEnhanceMovie and cleared once the movie page opens, so the movie is opened
    /// only once.
    /// </summary>
    bool displayMovieFlg;

    //能力強化パラメータ格納クラス
    UIPageArousal.ScreenMoveParam _screenMoveParam = new UIPageArousal.ScreenMoveParam();

    protected override void UIInit()
    {
        // StartCoroutine runs LoadEndWait until its first yield right away, so SetInitComplete is
        // called before the rest of UIInit.
        this.StartCoroutine(LoadEndWait());

        if (UIOverPageFooterGNavi.Instance != null)
        {
            UIOverPageFooterGNavi.Instance.SetButtonEnable(false);
            if( UIOverPageFooterGNavi.Instance.gameObject.GetComponent<UIPanel>()){
             	// Setting alpha to 0 hides the footer panel, on top of disabling its buttons.
             	UIOverPageFooterGNavi.Instance.gameObject.GetComponent<UIPanel>().alpha = 0f;
            }
        }
        else
        {
            AppDebug.LogError("UIOverPageFooterGNavi=NULL");
        }
       _screenMoveParam = SAStackManager.get<UIPageArousal.ScreenMoveParam>();

       this.displayEnhanceMovie();
    }

    private IEnumerator LoadEndWait()
    {
        AppDebug.Log("通信完了");

        this.SetInitComplete();

        yield return 0;
    }

    protected override bool isPopPageOnStartPage()
    {
		if (_displayEnhanceMovieEndFlg)
        {
            // 選択画面に戻る
            SAUISystemManager.setScreenChange("RES_ID_UIScreenArousal", "RES_ID_UIPageArousal");
        }

        return false;
    }

    protected override void UIButtonClicked(UIButton btn)
    {
        switch (btn.name)
        {
            case "btBack":
                SAUISystemManager.setScreenChange("RES_ID_UIScreenArousal", "RES_ID_UIPageArousal");
                break;
        }
    }

    protected override void UIUpdate()
    {
        base.UIUpdate();
        if (displayMovieFlg && OwnerScreenManager.IsStateIdle == true )
        {
            Dictionary<string, string> lweParam = new Dictionary<string, string>();

            lweParam["TARGET_FILE_PATH"] = _screenMoveParam.selectCharaInfo.FILE_PATH;
            // Only the first five materials get a SRC_FILE_PATHn entry. For three materials the
            // map holds SRC_FILE_PATH1 to 3, and SRC_ITEM_COUNT holds the real count, "3".
            if (_screenMoveParam.selectCharaMaterial.Count >= 5)
            {
                lweParam["SRC_FILE_PATH5"] = _screenMoveParam.selectCharaMaterial[4].FILE_PATH;
            }
            if (_screenMoveParam.selectCharaMaterial.Count >= 4)
            {
                lweParam["SRC_FILE_PATH4"] = _screenMoveParam.selectCharaMaterial[3].FILE_PATH;
            }
            if (_screenMoveParam.selectCharaMaterial.Count >= 3)
            {
                lweParam["SRC_FILE_PATH3"] = _screenMoveParam.selectCharaMaterial[2].FILE_PATH;
            }
            if (_screenMoveParam.selectCharaMaterial.Count >= 2)
            {
                lweParam["SRC_FILE_PATH2"] = _screenMoveParam.selectCharaMaterial[1].FILE_PATH;
            }
            if (_screenMoveParam.selectCharaMaterial.Count >= 1)
            {
                lweParam["SRC_FILE_PATH1"] = _screenMoveParam.selectCharaMaterial[0].FILE_PATH;
            }
            lweParam["SRC_ITEM_COUNT"] = _screenMoveParam.selectCharaMaterial.Count.ToString();

            // The movie page reads its parameters and LWF path from these stack keys, so they must
            // be set before PageOpen.
            SAStackManager.set("lwfParam", lweParam );
            SAStackManager.set("lwfName", "Release/098_LWF/arousal/lwf_arousal");
            OwnerScreenManager.PageOpen("RES_ID_UIPageArousal_Movie",true);

            displayMovieFlg = false;
            _displayEnhanceMovieEndFlg = true;
        }
    }
    public void displayEnhanceMovie()
    {
        displayMovieFlg = true;
    }

}
