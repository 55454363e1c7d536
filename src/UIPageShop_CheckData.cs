/*
 * Static checks for shop API results. ShopGetList, CheckShopItem and ShopExecute return true when
 * data is missing or out of range, and the item-level checks write the names of failing fields to
 * the error log. ShopGetList runs CheckShopItem over every listed item, and ShopExecute walks a
 * purchase result down to CheckBuyItemInfo. The two Initializ methods build objects whose checked
 * fields hold -1 or null, values the matching check rejects.
 */
using UnityEngine;
using WeldaNex;

public class UIPageShop_CheckData : SACustomBehaviour
{
    /// <summary>
    /// ショップのジェムデータ
    /// </summary>
    public static bool ShopGetList(API_shop_getList2.result setShopGetListResult)
    {
        //変数初期化
        API_shop_getList2.result apiShopGetList = new API_shop_getList2.result();
        //引数取り出し
        apiShopGetList = setShopGetListResult;

        // A null result or a null item list counts as an error, so true is returned before any
        // item is looked at.
        if (setShopGetListResult == null) { return true; }
        if (setShopGetListResult.shopItem == null) { return true; }

        int i = 0;
        bool returnErrorFlg = false;

        // Every item is checked rather than stopping at the first failure, so each bad item gets
        // its own log entry; one bad item is enough for true.
        foreach (API_shop_getList2.shopItemInfo val in apiShopGetList.shopItem)
        {
            if (UIPageShop_CheckData.CheckShopItem(val) == true)
            {
                returnErrorFlg = true;
            }
            i = i + 1;
        }

        // False only when the list exists and every item passes; an empty list passes here.
        return returnErrorFlg;
    }

    /// <summary>
    /// ショップ情報クラス生成
    /// </summary>
    public static API_shop_getList2.shopItemInfo InitializShopItem()
    {
        // Numbers start at -1 and strings at null, and each field CheckShopItem tests is set to a
        // value it rejects, so a fresh instance fails every one of those checks.
        API_shop_getList2.shopItemInfo shopItemInfo = new API_shop_getList2.shopItemInfo();

        shopItemInfo.SHOP_ITEM_CODE = -1;             //商品ID （プラットフォーム、ショップ種別(クレジット/ゴールド/召喚チケット/ジェム)、プラットフォはここから取得する）
        shopItemInfo.SHOP_DIV_CODE = -1;             //ショップ種別コード 1:クレジット 2:ゴールド 3:召喚チケット
        shopItemInfo.PLATFORM_ITEM_CODE = null;             //プラットフォーム商品ID
        shopItemInfo.ITEM_CODE = -1;             //アイテムコード
        shopItemInfo.ITEM_NAME = null;             //アイテム名
        shopItemInfo.FILE_PATH = null;             //アイテム画像パス
        shopItemInfo.AMOUNT = -1;             //アイテム付与個数
        shopItemInfo.BONUS_AMOUNT = -1;             //表示用ボーナスリソース数量
        shopItemInfo.CATCH_COPY = null;             //アイテム説明文
        shopItemInfo.PRICE = -1;             //販売価格
        shopItemInfo.TICKET_ITEM_NAME = null;             //タイケット名
        shopItemInfo.TICKET_AMOUNT = -1;             //必要タイケット数
        shopItemInfo.TICKET_UNIT_NAME = null;             //タイケット単位
        shopItemInfo.TICKET_FILE_PATH = null;             //チケット画像パス
        shopItemInfo.START_DATE = null;             //表示開始日時
        shopItemInfo.END_DATE = null;             //表示終了日時
        shopItemInfo.LIMIT_SALE_DIV = -1;             //販売期間判定区分 0:期間指定 1:指定なし 2:期間指定(日跨ぎ)
        shopItemInfo.LIMIT_SALE_COUNT = -1;             //期間限定購入可能回数
        shopItemInfo.LIMIT_SALE_PRICE = -1;             //期間限定販売価格
        shopItemInfo.RECOMMEND_FLG = -1;             //おすすめフラグ
        shopItemInfo.MAX_TOTAL_BUY_COUNT = -1;             //最大累積購入可能数
        shopItemInfo.TOTAL_BUY_COUNT = -1;             //累積購入数
        shopItemInfo.HAS_AMOUNT = -1;             //購入後所持数

        return shopItemInfo;
    }

    /// <summary>
    /// ショップデータチェック
    /// </summary>
    public static bool CheckShopItem(API_shop_getList2.shopItemInfo setShopItemInfo)
    {
        API_shop_getList2.shopItemInfo shopItemInfo = InitializShopItem();
        bool returnFlg = false;
        string errorData = string.Empty;

        shopItemInfo = setShopItemInfo;

        // The log starts with a header giving SHOP_ITEM_CODE so the entry can be matched to an
        // item; each failing field name is then appended on its own line.
        errorData = "パラメータがありません" + "\n" +
                    "API_shop_getList.shopItemInfo" + " : " +
                    "SHOP_ITEM_CODE=" + shopItemInfo.SHOP_ITEM_CODE + "\n";

        // Numeric fields fail only when negative, so 0 passes, and string fields fail only when
        // null; all checks run, so every failing field is listed.
        if (shopItemInfo.SHOP_ITEM_CODE < 0)
        {
            // 商品ID
            errorData = errorData + "SHOP_ITEM_CODE" + "\n";
            returnFlg = true;
        }
        if (shopItemInfo.SHOP_DIV_CODE < 0)
        {
            // ショップ種別コード
            errorData = errorData + "SHOP_DIV_CODE" + "\n";
            returnFlg = true;
        }
        // PLATFORM_ITEM_CODE is required for every item, whatever its shop division.
        if (shopItemInfo.PLATFORM_ITEM_CODE == null)
        {
            //プラットフォーム商品ID
            errorData = errorData + "PLATFORM_ITEM_CODE" + "\n";
            returnFlg = true;
        }
        if (shopItemInfo.ITEM_CODE < 0)
        {
            //アイテムコード
            errorData = errorData + "ITEM_CODE" + "\n";
            returnFlg = true;
        }
        if (shopItemInfo.ITEM_NAME == null)
        {
            //アイテム名
            errorData = errorData + "ITEM_NAME" + "\n";
            returnFlg = true;
        }
        if (shopItemInfo.FILE_PATH == null)
        {
            //アイテム画像パス
            errorData = errorData + "FILE_PATH" + "\n";
            returnFlg = true;
        }
        if (shopItemInfo.AMOUNT < 0)
        {
            //アイテム付与個数
            errorData = errorData + "AMOUNT" + "\n";
            returnFlg = true;
        }
        if (shopItemInfo.BONUS_AMOUNT < 0)
        {
            //表示用ボーナスリソース数量
            errorData = errorData + "BONUS_AMOUNT" + "\n";
            returnFlg = true;
        }
        if (shopItemInfo.CATCH_COPY == null)
        {
            //アイテム説明文
            errorData = errorData + "CATCH_COPY" + "\n";
            returnFlg = true;
        }
        if (shopItemInfo.PRICE < 0)
        {
            //販売価格
            errorData = errorData + "PRICE" + "\n";
            returnFlg = true;
        }
        // Ticket fields are checked for every item regardless of SHOP_DIV_CODE.
        if (shopItemInfo.TICKET_AMOUNT < 0)
        {
            //必要タイケット数
            errorData = errorData + "TICKET_AMOUNT" + "\n";
            returnFlg = true;
        }
        if (shopItemInfo.TICKET_UNIT_NAME == null)
        {
            //タイケット単位
            errorData = errorData + "TICKET_UNIT_NAME" + "\n";
            returnFlg = true;
        }
        // Both display dates only need to be present as strings; their contents are not parsed
        // here.
        if (shopItemInfo.START_DATE == null)
        {
            //表示開始日時
            errorData = errorData + "START_DATE" + "\n";
            returnFlg = true;
        }
        if (shopItemInfo.END_DATE == null)
        {
            //表示終了日時
            errorData = errorData + "END_DATE" + "\n";
            returnFlg = true;
        }
        if (shopItemInfo.LIMIT_SALE_COUNT < 0)
        {
            //期間限定購入可能回数
            errorData = errorData + "LIMIT_SALE_COUNT" + "\n";
            returnFlg = true;
        }
        if (shopItemInfo.LIMIT_SALE_PRICE < 0)
        {
            //販売価格
            errorData = errorData + "LIMIT_SALE_PRICE" + "\n";
            returnFlg = true;
        }
        if (shopItemInfo.RECOMMEND_FLG < 0)
        {
            //おすすめフラグ
            errorData = errorData + "RECOMMEND_FLG" + "\n";
            returnFlg = true;
        }
        if (shopItemInfo.MAX_TOTAL_BUY_COUNT < 0)
        {
            //最大累積購入可能数
            errorData = errorData + "MAX_TOTAL_BUY_COUNT" + "\n";
            returnFlg = true;
        }
        // The purchase counts only need to be non-negative here; whether the limit is reached is
        // decided in UIShopObj_GemCell.
        if (shopItemInfo.TOTAL_BUY_COUNT < 0)
        {
            //累積購入数
            errorData = errorData + "TOTAL_BUY_COUNT" + "\n";
            returnFlg = true;
        }
        if (shopItemInfo.HAS_AMOUNT < 0)
        {
            //購入後所持数
            errorData = errorData + "HAS_AMOUNT" + "\n";
            returnFlg = true;
        }

        // One log entry is written after all checks; e.g. PRICE -1 and CATCH_COPY null give the
        // header followed by PRICE and CATCH_COPY lines, and true is returned.
        if (returnFlg) { AppDebug.LogError(errorData); }

        return returnFlg;
    }

    /// <summary>
    /// ショップ購入データチェック
    /// </summary>
    public static bool ShopExecute(API_shop_execute.result setShopExecuteResult)
    {
        API_shop_execute.result apiShopExecute = new API_shop_execute.result();

        apiShopExecute = setShopExecuteResult;

        // Checks stop at the first failure in this order: null result, negative resultCode, null
        // message, null buyItemInfo, then the field check; resultCode 0 passes.
        if (apiShopExecute == null) { return true; }
        if (apiShopExecute.resultCode < 0) { return true; }         //購入結果プレゼント受け取りAPIの戻り結果を判定する
        if (apiShopExecute.resultMessage == null) { return true; }         //購入結果に表示するリザルトメッセージを判定する
        if (apiShopExecute.buyItemInfo == null) { return true; } //所持数を判定する
        // CheckBuyItemInfo logs any failing fields of buyItemInfo before its return value is
        // tested here.
        if (UIPageShop_CheckData.CheckBuyItemInfo(apiShopExecute.buyItemInfo) == true) { return true; } //所持数を判定する

        return false;
    }

    /// <summary>
    /// 購入アイテム情報クラス生成
    /// </summary>
    public static API_shop_execute.buyItemInfo InitializBuyItemInfo()
    {
        // Every field CheckBuyItemInfo tests starts at -1 or null, a value that check flags.
        API_shop_execute.buyItemInfo buyItemInfo = new API_shop_execute.buyItemInfo();

        buyItemInfo.SHOP_ITEM_CODE = -1;   //商品ID （プラットフォーム、ショップ種別(クレジット/ゴールド/召喚チケット/ジェム)、プラットフォはここから取得する）
        buyItemInfo.ITEM_CODE = -1;        //アイテムコード
        buyItemInfo.ITEM_NAME = null;      //アイテム名
        buyItemInfo.FILE_PATH = null;      //アイテム画像パス
        buyItemInfo.AMOUNT = -1;           //アイテム付与個数
        buyItemInfo.BEFORE_AMOUNT = -1;    //購入後所持数

        return buyItemInfo;
    }

    /// <summary>
    /// 購入アイテム情報クラスのパラメーターチェック
    /// </summary>
    public static bool CheckBuyItemInfo(API_shop_execute.buyItemInfo setBuyItemInfo)
    {
        API_shop_execute.buyItemInfo buyItemInfo = new API_shop_execute.buyItemInfo();
        bool returnFlg = false;
        string errorData = string.Empty;

        buyItemInfo = setBuyItemInfo;
        // Same log layout as CheckShopItem: a header with SHOP_ITEM_CODE, then one line per
        // failing field.
        errorData = "パラメータがありません" + "\n" +
                    "API_shop_execute.buyItemInfo" + " : " +
                    "SHOP_ITEM_CODE=" + buyItemInfo.SHOP_ITEM_CODE + "\n";

        // Negative numbers and null strings are flagged, and all six fields are tested before the
        // single log entry is written.
        if (buyItemInfo.SHOP_ITEM_CODE < 0)
        {
            // 商品ID
            errorData = errorData + "SHOP_ITEM_CODE" + "\n";
            returnFlg = true;
        }
        if (buyItemInfo.ITEM_CODE < 0)
        {
            //アイテムコード
            errorData = errorData + "ITEM_CODE" + "\n";
            returnFlg = true;
        }
        if (buyItemInfo.ITEM_NAME == null)
        {
            //アイテム名
            errorData = errorData + "ITEM_NAME" + "\n";
            returnFlg = true;
        }
        if (buyItemInfo.FILE_PATH == null)
        {
            //アイテム画像パス
            errorData = errorData + "FILE_PATH" + "\n";
            returnFlg = true;
        }
        if (buyItemInfo.AMOUNT < 0)
        {
            //アイテム付与個数
            errorData = errorData + "AMOUNT" + "\n";
            returnFlg = true;
        }
        if (buyItemInfo.BEFORE_AMOUNT < 0)
        {
            //購入後所持数
            errorData = errorData + "BEFORE_AMOUNT" + "\n";
            returnFlg = true;
        }

        if (returnFlg) { AppDebug.LogError(errorData); }

        return false;
    }
}
