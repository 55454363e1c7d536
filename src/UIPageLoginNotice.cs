/*
 * Shows a login notice read from the stack under STACK_CM_INFO: its title, lower text and an image
 * loaded by resource ID. Tapping the image records the tap and follows the notice's link. The
 * check button sends an update asking the server not to show the notice again, including whether
 * the image was tapped, and the page closes when that call's result returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WeldaNex;

public class UIPageLoginNotice : UIPageAppBase {
    /// <summary>
    /// メンバ変数
    /// </summary>
    [SerializeField] private UISprite _image;
    [SerializeField] private UILabel _title;
    [SerializeField] private UILabel _comment;
    [SerializeField] private UIButton _btn;

    /// <summary>
    /// Set when the image button is tapped and sent as is_click by the check button. It is not
    /// cleared while the page exists.
    /// </summary>
    private bool _clickFlg;
    private API_user_login.cmInfo _data;

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void UIInit() {
        // Every button action below reads from the cmInfo stored under this key.
        _data = SAStackManager.get("STACK_CM_INFO") as API_user_login.cmInfo;

        _title.text = _data.TITLE;
        _comment.text = _data.LOWER_TEXT;

        // The resource ID is RES_ID_ plus the upper-cased FILE_PATH. When loading completes,
        // setImageCallback assigns the unconverted FILE_PATH as the button's normal sprite.
        SAResourceManager.SetSprite("RES_ID_" + _data.FILE_PATH.ToUpper(), setImageCallback, _image);

        StartCoroutine(setup());
    }

    /// <summary>
    /// 初期化アセットロード待ち
    /// </summary>
    /// <returns></returns>
    IEnumerator setup() {
        // This page requests no prefab itself; the loop only waits until the loader reports done,
        // then marks init complete.
        while (!SACB_IsPrefabLoadEnd()) { yield return 0; }

        SetInitComplete();
        yield return 0;
    }


    private void setImageCallback(string resID, object newObj) {
        _btn.normalSprite = _data.FILE_PATH;
    }

    /// <summary>
    /// 初期化後処理
    /// </summary>
    protected override void UIInitEnd() {
        base.UIInitEnd();
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected override void UIUpdate() {
        base.UIUpdate();
    }

    /// <summary>
    /// ボタンタップ
    /// </summary>
    protected override void UIButtonClicked(UIButton btn) {
        switch (btn.name) {
            case "imageBtn":
                _clickFlg = true;

                UIPageInfo_Top.BannerSceneTransition(OwnerScreenManager, _data.LINK_DIV, _data.TRANSITION_URL, _data.LINK_DETAIL);
                break;
            case "checkBtn":
                var dic = new Dictionary<string, string>();
                dic.Add("cm_code", _data.CM_CODE.ToString());
                dic.Add("is_never_show", "1");
                // Sends 1 if the image was tapped earlier on this page, otherwise 0.
                dic.Add("is_click", _clickFlg ? "1" : "0");

                AppPageBaseCallWebAPI(DRWwwManager.API.UPDATE_CM_CONDITION, dic);
                break;
            case "backBtn":
                OwnerScreenManager.BackPage();
                break;
        }
    }

    protected override bool AppPageBaseAPIPopOnStartPage() {
        switch (APILastCallhandler.APICode) {
            case DRWwwManager.API.UPDATE_CM_CONDITION:
                // The page closes only after the condition update returns, not when the check
                // button is pressed.
                OwnerScreenManager.BackPage();
                break;
        }
        return false;
    }

    /// <summary>
    /// 画面開始
    /// </summary>
    protected override void UIShowContentTriggerd() {
        base.UIShowContentTriggerd();
    }

    /// <summary>
    /// タッチアクション許可
    /// </summary>
    protected override bool UITouchEnableTriggerd() {
        base.UITouchEnableTriggerd();
        return true;
    }

    /// <summary>
    /// タッチアクション不許可
    /// </summary>
    protected override void UITouchDisableTriggerd() {
        base.UITouchDisableTriggerd();
    }

    /// <summary>
    /// 画面終了
    /// </summary>
    protected override void UIHideContentTriggerd() {
        base.UIHideContentTriggerd();
    }

    /// <summary>
    /// 画面削除
    /// </summary>
    public override void UIDeleteTriggerd() {
        base.UIDeleteTriggerd();
    }
}
