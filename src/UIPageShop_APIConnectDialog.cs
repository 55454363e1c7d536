/*
 * Runs a shop server call behind a waiting page. On init it reads a shop item and a source-screen
 * key from SAStackManager, validates the item, and calls the shop-execute API for a purchase or
 * the list API otherwise. The success callback routes by the same key: list results are checked
 * and put on the stack before switching to the shop screen's item or top page, while purchase
 * results are stored and announced in a dialog. _isError and _errorCode are shared by init,
 * isPopPageOnStartPage and the list handler, so a failure in any of them ends in an error dialog
 * carrying the code.
 */
using WeldaNex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/** <summary>
 * 通信ウィンドウ
 */
// ---------------------------------------------
// 
// ---------------------------------------------
/// <summary>
/// ショップ通信ダイアログ
/// </summary>
public class UIPageShop_APIConnectDialog : UIPageAppBase
{
    /// <summary>
    /// Stays null until APISuccessCallback stores the header; LoadEndWait polls it to finish
    /// waiting.
    /// </summary>
    public DRWwwBase.Header _apiHeader;

    private API_shop_execute.result _shop_ExecuteAPIResult = new API_shop_execute.result();
    private API_shop_getList2.result _shop_GetListAPIResult = new API_shop_getList2.result();

    private bool _isError = false;
    private string _errorCode = string.Empty; //エラーコード

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void UIInit()
    {
        //エラー情報初期化
        _isError = false;
        // Reset on each init so codes appended during a previous run do not carry over.
        _errorCode = string.Empty;

        //受け渡し用クラスにセット
        API_shop_getList2.shopItemInfo setStackScreenChange = SAStackManager.get<API_shop_getList2.shopItemInfo>();

        //APIに渡すデータをセット
        Dictionary<string, string> data = new System.Collections.Generic.Dictionary<string, string>();

        AppDebug.Log("遷移元画面 : " + SAStackManager.get<string>());

        //起動時のエラーチェック
        if(setStackScreenChange == null)
        {
            //「エラー番号(58_101)」
            _isError = true;
            // The item checks run in order and stop at the first failure, so only one code is set,
            // and the !_isError guard keeps later checks from touching a null item. They run
            // before the request branch, so even the list request needs a valid shop item on the
            // stack.
            _errorCode = "58_101";
        }
        if(!_isError && setStackScreenChange.ITEM_CODE < 0)
        {
            //「エラー番号(58_102)」
            _isError = true;
            _errorCode = "58_102";
        }
        if(!_isError && setStackScreenChange.ITEM_NAME == null)
        {
            //「エラー番号(58_103)」
            _isError = true;
            _errorCode = "58_103";
        }
        if(!_isError && setStackScreenChange.PRICE < 0)
        {
            //「エラー番号(58_104)」
            _isError = true;
            _errorCode = "58_104";
        }
        if(!_isError && setStackScreenChange.AMOUNT < 0)
        {
            //「エラー番号(58_105)」
            _isError = true;
            _errorCode = "58_105";
        }
        if(_isError)
        {
            // On a failed check no API is called; init completes at once and isPopPageOnStartPage
            // shows the stored code.
            SetInitComplete();

            return;
        }

        // The source-screen key picks the request: Buy_Item sends a purchase, and any other key
        // fetches the shop list.
        switch (SAStackManager.get<string>())
        {
            //アイテム購入
            case "Buy_Item":
                AppDebug.Log(string.Format("Buy_Item : shop_item_id = {0} : name = {1}",
                                           setStackScreenChange.ITEM_CODE.ToString(),
                                           setStackScreenChange.ITEM_NAME.ToString()));
                //shop_item_id
                data.Add("shop_item_id", setStackScreenChange.SHOP_ITEM_CODE.ToString());
                //price/prod_id
                if (setStackScreenChange.SHOP_DIV_CODE == 1)
                {
                    // Division 1 sends only the price; every other division instead sends the item
                    // code and AMOUNT as the item to use.
                    data.Add("price", setStackScreenChange.PRICE.ToString());
                }
                else
                {
                    data.Add("use_item_code", setStackScreenChange.ITEM_CODE.ToString());
                    data.Add("use_item_count", setStackScreenChange.AMOUNT.ToString());
                }

                //アイテム購入APIを呼び出す
                DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.SHOP_EXECUTE, APICallbackFunc,data);
                break;
            default:
                DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.SHOP_GETLIST2, APICallbackFunc, null);
                break;
        }

        // データ取得完了待ち
        StartCoroutine(LoadEndWait());


        AppDebug.Log("初期化完了");
        SetInitComplete();
    }

    /// <summary>
    /// 起動ページを破棄するか エラー時はエラーダイアログを表示する
    /// </summary>
    protected override bool isPopPageOnStartPage()
    {
        // False is returned in every case, so the page is not popped on start; this hook only
        // raises the error dialog when init's checks failed.
        if(_isError)
        {
            AppDebug.Log(string.Format("通信エラー : データを取得できませんでした。\nエラーコード({0})", _errorCode));
            UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "データを取得できませんでした。" + "\n" + "エラーコード(" + _errorCode + ")", true);
        }

        return false;
    }

    /// <summary>
    /// データ取得完了待ち
    /// </summary>
    private IEnumerator LoadEndWait()
    {
        // Yields one frame at a time until APISuccessCallback has stored a header; if no success
        // arrives, the loop keeps waiting.
        while (_apiHeader == null)
        {
            // API通信完了まで待ち
            yield return 0;
        }

        AppDebug.Log("通信完了");
        SetInitComplete();

        yield return 0;
    }

    //API通信成功時のコールバック
    protected override void APISuccessCallback(DRWwwBase.Header header)
    {
        _apiHeader = header;

        //直前のページでのコール判断
        switch(SAStackManager.get<string>())
        {
            // Coming from the shop top opens the item page and vice versa; the temporary event
            // menu also leads to the top page. Unknown keys show a routing error dialog.
            case "RES_ID_UIPAGESHOP_TOP":
                SetShopGetListResult(_apiHeader, "RES_ID_UIPAGESHOP_ITEM");

                break;

            case "RES_ID_UIPAGESHOP_ITEM":
            case "Menu_TempEvent":
                SetShopGetListResult(_apiHeader, "RES_ID_UIPAGESHOP_TOP");

                break;
            case "Buy_Item":
                BuyItem(_apiHeader);

                break;

            default:
                UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "遷移エラー", "遷移先を取得できませんでした。", true);

                break;
        }
    }

    /// <summary>
    /// 画面遷移
    /// </summary>
    protected override void UIButtonClicked(UIButton btn)
    {
    }

    /// <summary>
    /// API_shop_getList2からの結果を受け取り
    /// </summary>
    public void SetShopGetListResult(DRWwwBase.Header header,string res_id)
    {
        // Counts the non-null entries in shopItem; a count of zero, as with an empty list, is an
        // error (58_102).
        int countError = 0;

        //データチェック
        if(header.getResult<API_shop_getList2.result>() != null)
        {
            _shop_GetListAPIResult = header.getResult<API_shop_getList2.result>();
        }
        else
        {
            // Codes are appended with a trailing comma, so a single failure shows as 58_101, in
            // the dialog.
            _errorCode += "58_101" + ",";
            _isError = true;
        }

        //データチェック
        if(!_isError && _shop_GetListAPIResult.shopItem != null)
        {
            foreach(API_shop_getList2.shopItemInfo val in _shop_GetListAPIResult.shopItem)
            {
                if(!_isError && val != null)
                {
                    countError += 1;
                }
            }

            if(!_isError && countError != 0)
            {
                //正常
            }
            else
            {
                _errorCode += "58_102" + ",";
                _isError = true;
            }
        }
        else
        {
            // A null shopItem list lands here, and so does an earlier failure: if the result
            // itself was null, this branch also runs and the code reads 58_101,58_103,.
            _errorCode += "58_103" + ",";
            _isError = true;
        }

        if(_isError)
        {
            AppDebug.Log(string.Format("通信エラー : データを取得できませんでした。\nエラーコード({0})", _errorCode));
            UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "データを取得できませんでした。" + "\n" + "エラーコード(" + _errorCode + ")", true);
        }
        else
        {

            // The validated result is put on the stack before switching to the shop screen page
            // named by res_id.
            SAStackManager.set<API_shop_getList2.result>(_shop_GetListAPIResult);

            //遷移データを次画面へセット
            SAUISystemManager.setScreenChange("RES_ID_UISCREENSHOP", res_id);
        }
    }

    /// <summary>
    /// APIからの結果を受け取り
    /// </summary>
    public void BuyItem(DRWwwBase.Header header)
    {
        //初期化
        string errorCode = string.Empty;

        //データチェック
        if(header.getResult<API_shop_execute.result>() != null)
        {
            //アイテム購入成功
            if (header.getResult<API_shop_execute.result>().resultCode != 1)
            {
                _shop_ExecuteAPIResult = header.getResult<API_shop_execute.result>();
                AppDebug.Log(_shop_ExecuteAPIResult.resultMessage);
            }
            else
            {
                // A result code of 1 is handled as a failure (58_201); a missing result gives
                // 58_202.
                errorCode += "58_201" + ",";
                _isError = true;
            }
        }
        else
        {
            errorCode += "58_202" + ",";
            _isError = true;
        }

        // _isError is shared with init and the list handler and decides the dialog here, while the
        // local errorCode holds only this call's codes.
        if(_isError)
        {
            AppDebug.Log("通信エラー エラーコード : " + errorCode);
            UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "通信エラー", "データを取得できませんでした。" + "\n" + "エラーコード(" + errorCode + ")", true);
        }
        else
        {
            //スタック情報書き換え
            SAStackManager.set<API_shop_execute.result>(_shop_ExecuteAPIResult);
            // On success the result replaces the shop-execute entry on the stack, and its server
            // message becomes the completion dialog's text.
            UIPageCommon_OkDialog.OpenDialog(OwnerScreenManager, "購入完了", _shop_ExecuteAPIResult.resultMessage, true);
        }
    }
}
