/*
 * Shows the result of a gem-shop purchase. On init it takes the purchase parameters from
 * SAStackManager, requests the bought item's icon and writes the owned count as before ▶ after;
 * pressing OK returns to the previous page.
 */
using UnityEngine;
using WeldaNex;

/** <summary>
 * ジェム交換所系 UI系クラス
 */
// ---------------------------------------------
// ページ
// ---------------------------------------------
// ---------------------------------------------
/// <summary>
/// ジェム交換所 購入結果画面
/// </summary>
public class UIPageGemShopResult : UIPageAppBase
{
    [SerializeField] private UISprite _itemTex;                 //アイテム購入後の画像
    [SerializeField] private UILabel _label;                    //所持数
    private UIPageGemShop.ScreenMoveParam _screenMoveParam = new UIPageGemShop.ScreenMoveParam();
    /// <summary>
    /// 初期化
    /// </summary>
    protected override void UIInit()
    {
        //データ受け取り
        _screenMoveParam = SAStackManager.get<UIPageGemShop.ScreenMoveParam>();

        //画像設定
        if(_itemTex && _screenMoveParam.executeResult.buyItemInfo != null)
        {
                // The resource ID is built from the file path and upper-cased, so a FILE_PATH of
                // i100 becomes RES_ID_I100_ICON.
                string str = "RES_ID_" + _screenMoveParam.executeResult.buyItemInfo.FILE_PATH + "_ICON";
                str = str.ToUpper();
                SAResourceManager.SetSprite(str, SetSpriteCallback, _itemTex, false);
        }


        //所持数設定
        if(_label && _screenMoveParam.executeResult.buyItemInfo != null)
        {
                // BEFORE_AMOUNT goes on the left and AMOUNT on the right, e.g. 所持数 3 ▶ 8.
                _label.text = string.Format("所持数 {0} ▶ {1}", _screenMoveParam.executeResult.buyItemInfo.BEFORE_AMOUNT, _screenMoveParam.executeResult.buyItemInfo.AMOUNT);
        }

        // Init is reported complete even when buyItemInfo is null; both widgets are then left
        // unset.
        SetInitComplete();
    }

    /// <summary>
    /// 画像セット
    /// </summary>
    public void SetSpriteCallback(string resID, object newObj)
    {

    }

    /// <summary>
    /// 通常更新
    /// </summary>
    protected override void UIUpdate()
    {
        base.UIUpdate();
    }

    /// <summary>
    /// 画面遷移
    /// </summary>
    protected override void UIButtonClicked(UIButton btn)
    {
        // ダイアログ
        switch (btn.name)
        {
            //OK
            case "btOk":
                OwnerScreenManager.BackPage();
                break;
        }
    }
}
