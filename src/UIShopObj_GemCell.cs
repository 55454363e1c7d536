/*
 * Lays out one gem-shop exchange cell from a shop item and the user's balances. SetData hides
 * every currency icon, requests the item icon, fills name, price, description and option text, and
 * decides whether the buy button is enabled. It then builds one content row per entry when there
 * are several and finally sizes the background to fit. The item and cell ID are kept so
 * GetShopItemInfo and GetCellID can identify the cell later, and ButtonActiveChange switches the
 * button's colours and input together.
 */
using UnityEngine;
using WeldaNex;
///<summary>
/// ジェムの交換クラス
/// </summary>
public class UIShopObj_GemCell : SACustomBehaviour
{
    /// <summary>
    /// Layout heights used by SetData: background = 140 + description height + (20 + contents-frame
    /// height when the frame is kept), never below 210.
    /// </summary>
    public const int ITEM_INFO_FRAME_BASE_HEIGHT = 20;
    public const int ITEM_INFO_BG_BASE_HEIGHT = 140;
    public const int ITEM_INFO_BG_MIN_HEIGHT = 210;

    /// <summary>
    /// 交換アイテムの画像
    /// </summary>
    [SerializeField] private UISprite _itemTex;
    /// <summary>
    /// 価格コインの画像
    /// </summary>
    [SerializeField] private UISprite _priceTex;
    /// <summary>
    /// 価格ゴールドの画像
    /// </summary>
    [SerializeField] private UISprite _goldTex;
    /// <summary>
    /// 価格ジェムの画像
    /// </summary>
    [SerializeField] private UISprite _stoneTex;

    /// <summary>
    /// 交換アイテムの名前
    /// </summary>
    [SerializeField] private UILabel _labelItemName;
    /// <summary>
    /// 交換アイテムの価格
    /// </summary>
    [SerializeField] private UILabel _labelItemPrice;
    /// <summary>
    /// 交換アイテムの詳細
    /// </summary>
    [SerializeField] private UILabel _labelDetail;
    /// <summary>
    /// ボタンの名前
    /// </summary>
    [SerializeField] private UILabel _labelButton;
    /// <summary>
    /// ボタンのオブジェクト
    /// </summary>
    [SerializeField] private UIButton _button;

    [SerializeField] private UIWidget _objBG;
    [SerializeField] private UITable _tblItemInfo;
    [SerializeField] private UITable _tblItemDetail;
    [SerializeField] private UIGrid _gridItemDetail;
    [SerializeField] private GameObject _itemInfoFrame;

    [SerializeField] private UILabel _labelOpt;

    private int _cellID;
    private API_shop_getList2.shopItemInfo _shopItemInfo = new API_shop_getList2.shopItemInfo();
    [SerializeField]
    private UIObjShop_ItemInfo _prefShopItemInfo;

    ///<summary>
    ///ジェム交換アイテム情報
    /// </summary>
    public void SetData(API_shop_getList2.shopItemInfo info, API_user_getUserInfo.userInfo userInfo,int cellID)
    {
        bool buySw = false;
        _shopItemInfo = info;
        _cellID = cellID;

        // 先に全ての価格・通貨表記を非表示にする
        _priceTex.gameObject.SetActive(false);
        _goldTex.gameObject.SetActive(false);
        _stoneTex.gameObject.SetActive(false);

        if (_itemTex)
        {
            // A FILE_PATH of i100 gives RES_ID_I100_ICON; SetSpriteCallback shows the icon once
            // the request reports back.
            string str = "RES_ID_" + info.FILE_PATH + "_ICON";
            str = str.ToUpper();
            SAResourceManager.SetSprite(str, SetSpriteCallback, _itemTex, false);

        }

        if (_labelItemName)
        {
            if (info.ITEM_NAME != null)
            {
                string itemAmount = string.Empty;
                // AMOUNT and UNIT_NAME are joined without a space, e.g. 5 and 個 give 5個, shown
                // after the name in colour markup.
                itemAmount = info.AMOUNT.ToString() + info.UNIT_NAME;

                _labelItemName.text = string.Format("{0} [00ffb9]{1}[-]", info.ITEM_NAME.ToString(), itemAmount);
            }
            else
            {
                _labelItemName.text = string.Empty;
            }
        }
        if (_labelItemPrice)
        {
            // Division 1 shows PRICE; other divisions show TICKET_AMOUNT when it is above 0 and
            // "0" otherwise, each followed by TICKET_UNIT_NAME when present.
            if(info.SHOP_DIV_CODE == 1)
            {
                _labelItemPrice.text = info.PRICE.ToString();
                if(info.TICKET_UNIT_NAME != null)
                {
                    _labelItemPrice.text += info.TICKET_UNIT_NAME;
                }
            }
            else if(info.TICKET_AMOUNT > 0)
            {
                _labelItemPrice.text = info.TICKET_AMOUNT.ToString();
                if (info.TICKET_UNIT_NAME != null)
                {
                    _labelItemPrice.text += info.TICKET_UNIT_NAME;
                }
            }
            else
            {
                _labelItemPrice.text = "0";

            }

        }
        if (_labelDetail)
        {
            if(info.CATCH_COPY != null)
            {
                _labelDetail.text = info.CATCH_COPY.ToString();
            }
            else
            {
                _labelDetail.text = string.Empty;
            }

        }
        if (_button)
        {

            // 表示すべき通貨表記を表示する
            switch (info.SHOP_DIV_CODE)
            {
                // コイン
                case 1:
                    _priceTex.gameObject.SetActive(true);
                    buySw = true;
                    break;
                // ゴールド
                case 2:
                    _goldTex.gameObject.SetActive(true);

                    if(info.TICKET_AMOUNT <= userInfo.VM)
                    {
                        buySw = true;
                    }
                    break;
                //クリスタル
                case 3:
                //ガチャチケット
                case 4:
                    _stoneTex.gameObject.SetActive(true);

                    if(info.TICKET_AMOUNT <= userInfo.GEM)
                    {
                        buySw = true;
                    }
                    break;
            }

            // 上限を超えていると購入できない
            if (info.MAX_TOTAL_BUY_COUNT > 0 && info.MAX_TOTAL_BUY_COUNT <= info.TOTAL_BUY_COUNT)
            {
                AppDebug.LogWarning("最大購入数を超えています。 : " + info.ITEM_NAME);
                buySw = false;
            }

            ButtonActiveChange(buySw);
        }

        // Cleared first because the end date and remaining-count lines are appended to it.
        _labelOpt.text = string.Empty;
        // 終了日
        if (!string.IsNullOrEmpty(_shopItemInfo.END_DATE_STR))
        {
            _labelOpt.text = "[ffff00](" + _shopItemInfo.END_DATE_STR + ")[-]\n";
        }

        // 最大購入可能数
        if (_shopItemInfo.MAX_TOTAL_BUY_COUNT != 0)
        {
            // Any non-zero maximum shows a remaining count: maximum 5 with 2 bought gives 残り3/5 in
            // ffff00, and 0 or fewer left switches to 888800.
            int remainNum = _shopItemInfo.MAX_TOTAL_BUY_COUNT - info.TOTAL_BUY_COUNT;
            string colorCode = remainNum > 0 ? "ffff00" : "888800";

            _labelOpt.text += "[" + colorCode + "][残り" + remainNum + "/" + _shopItemInfo.MAX_TOTAL_BUY_COUNT + _shopItemInfo.UNIT_NAME + "購入可能][-]";
        }

        // アイテム内容物
        if (_shopItemInfo.CONTENTS.Count <= 1)
        {
            // With one content entry or none the frame is destroyed. The field is also nulled
            // because Unity destroys objects only at the end of the frame, and the height
            // calculation below tests it for null.
            Destroy(_itemInfoFrame);
            _itemInfoFrame = null;
        }
        else
        {
            foreach (var num in _shopItemInfo.CONTENTS)
            {
                // One UIObjShop_ItemInfo row is created under the grid for each content entry.
                var work = CreateWork(_prefShopItemInfo.gameObject, _gridItemDetail.transform);
                var wi = work.GetComponent<UIObjShop_ItemInfo>();
                wi.SetData(num);
            }

            // The grid and detail table are repositioned only after every row exists; the item
            // table below is repositioned in both branches.
            _gridItemDetail.Reposition();
            _tblItemDetail.Reposition();
        }
        _tblItemInfo.Reposition();

        // 背景のサイズ調整
        float descHeight = _labelDetail.height;
        float itmFrmHeight = 0;
        if (_itemInfoFrame != null)
        {
            // Anchors are refreshed before localSize is read, so the frame height reflects the
            // rows just added.
            _itemInfoFrame.GetComponent<UISprite>().ResetAndUpdateAnchors();
            itmFrmHeight = ITEM_INFO_FRAME_BASE_HEIGHT + _itemInfoFrame.GetComponent<UISprite>().localSize.y;
        }

        // Example: description 60 and frame 100 give 140 + 60 + 120 = 320; description 40 with no
        // frame gives 180, which is raised to the 210 minimum.
        int bgHeight = (int)(ITEM_INFO_BG_BASE_HEIGHT + descHeight + itmFrmHeight);

        // サイズ調整
        if (bgHeight < ITEM_INFO_BG_MIN_HEIGHT)
        {
            bgHeight = ITEM_INFO_BG_MIN_HEIGHT;
        }
        // Only the height changes; the current width is kept.
        _objBG.SetDimensions((int)_objBG.localSize.x, bgHeight);
    }

    /**<summary>
     * 画像セット用関数
     * </summary>
     */
    public void SetSpriteCallback(string resID, object newObj)
    {
        // Passed to SAResourceManager.SetSprite in SetData; it only makes the icon object active.
        _itemTex.gameObject.SetActive(true);
    }

    /// <summary>
    /// セルのIDを取得
    /// </summary>
    public int GetCellID()
    {
        return _cellID;
    }

    /// <summary>
    /// ショップ情報を取得
    /// </summary>
    public API_shop_getList2.shopItemInfo GetShopItemInfo()
    {
        return _shopItemInfo;
    }

    /// <summary>
    /// ボタンのアクティブ状態変更
    /// </summary>
    public void ButtonActiveChange(bool isActive)
    {
        // Text colour, outline colour and isEnabled are switched together, so the label's look
        // follows the button state.
        if (isActive == true)
        {
            _labelButton.color = COLOR_CODE_LIST.LABEL_CENTER_ON;
            _labelButton.effectColor = COLOR_CODE_LIST.BLUE_BUTTON_LABEL_OUT_LINE_ON;
            _button.isEnabled = true;
        }
        else
        {
            _labelButton.color = COLOR_CODE_LIST.LABEL_CENTER_OFF;
            _labelButton.effectColor = COLOR_CODE_LIST.BLUE_BUTTON_LABEL_OUT_LINE_OFF;
            _button.isEnabled = false;
        }
    }

}
