/*
 * Runs a Google Play purchase from payment to grant. buy records the payment in the local
 * PAYMENT_TBL with status 0. incrementItem opens the shop connect dialog, whose SHOP_EXECUTE
 * response arrives in onCallApiFinished. finishIncrementItem then consumes the purchase and sets
 * status 1. _isPurchasing and _isIncrementing allow only one purchase or grant at a time. A
 * payment left at status 0 is retried, oldest first, after the next successful product list fetch
 * started by getShopItemInfo. Update closes the connect dialog once it is back on top and idle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// ストア (Google Play の課金) の購入管理。
/// 購入 → 決済の記録 (PAYMENT_TBL, STATUS=0) → サーバに付与を依頼 (SHOP_EXECUTE) →
/// 付与が済んだら購入を消費して記録を完了 (STATUS=1) にする。
/// 付与が済まなかった決済は、次に商品情報を取った時 (マイページ) にもう一度付与を依頼する
/// </summary>
public class StoreManager : SAManagerBase<StoreManager>
{
	private const string PAYMENT_TABLE = "PAYMENT_TBL";
	private const int PAYMENT_STATUS_PAID = 0;			// 決済済み・付与前
	private const int PAYMENT_STATUS_FINISHED = 1;		// 付与済み
	private const string PLATFORM_DIV = "2";			// Google Play
	private const int SHOP_DIV_CODE_CASH = 1;			// 課金アイテム

	// 課金アイテム (ストアの商品ID → ショップの商品)
	private Dictionary<string, API_shop_getList2.shopItemInfo> _shopItemDic = new Dictionary<string, API_shop_getList2.shopItemInfo>();

	/// <summary>
	/// Guards against subscribing to the API event twice.
	/// </summary>
	private bool _isListening;
	private bool _isPurchasing;
	private bool _isIncrementing;
	/// <summary>
	/// Set by getShopItemInfo and consumed by the next successful product list response, so each
	/// fetch starts at most one retry.
	/// </summary>
	private bool _isRetryIncrement;

	// 付与を依頼中の決済
	private string _incrementPaymentId;
	/// <summary>
	/// Used to match the SHOP_EXECUTE response to this grant by shop_item_id, and passed on to the
	/// result page.
	/// </summary>
	private API_shop_getList2.shopItemInfo _incrementShopItem;

	// 付与の通信ダイアログを閉じる (結果を表示する) 待ち
	private SAUIContentManager _connectDialogManager;
	private bool _isShowResult;

	/// <summary>
	/// インスタンス (無ければ作る)
	/// </summary>
	public static new StoreManager Instance
	{
		get
		{
			// If no instance exists, a persistent GameObject is created and the component is
			// added. The returned value is then read back from the base class.
			if (SAManagerBase<StoreManager>.Instance == null)
			{
				GameObject go = new GameObject("StoreManager");
				DontDestroyOnLoad(go);
				go.AddComponent<StoreManager>();
			}
			return SAManagerBase<StoreManager>.Instance;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// If DRWwwManager does not exist yet, this does nothing. buy and getShopItemInfo call
		// listen again later.
		listen();
	}

	/// <summary>
	/// 購入できるか (購入・付与の処理中は不可)
	/// </summary>
	public bool canPurchase()
	{
		return !_isPurchasing && !_isIncrementing;
	}

	/// <summary>
	/// 商品情報を取得する (取れたら付与の済んでいない決済の付与を依頼する)
	/// </summary>
	public void getShopItemInfo()
	{
		listen();
		_isRetryIncrement = true;
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("platform_div", PLATFORM_DIV);
		DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.SHOP_GETLIST2, null, param);
	}

	/// <summary>
	/// 購入する
	/// </summary>
	/// <param name="productId">ストアの商品ID</param>
	/// <param name="price">価格 (今月の購入金額に加える)</param>
	public void buy(string productId, int price)
	{
		if (!canPurchase())
		{
			AppDebug.LogWarning("[payment]購入・付与の処理中です productId=" + productId);
			return;
		}
		listen();
		_isPurchasing = true;
		// The price is held as pending, then added to the monthly total on success or reset to 0
		// on failure.
		AccountManager.UserTmpPay = price;

		AppDebug.Log("[payment]購入 productId=" + productId + ", price=" + price);
		// purchaseProduct's return value picks the success or failure path straight away.
		if (GoogleIAB.purchaseProduct(productId))
		{
			purchaseSucceededEvent(productId);
		}
		else
		{
			purchaseFailedEvent(productId);
		}
	}

	/// <summary>
	/// 購入できなかった (決済されていないので何も付与しない)
	/// </summary>
	private void purchaseFailedEvent(string productId)
	{
		AppDebug.Log("[payment]購入失敗 productId=" + productId);
		AccountManager.UserTmpPay = 0;
		_isPurchasing = false;

		SAUIContentManager manager = currentManager();
		if (manager != null)
		{
			UIPageCommon_OkDialog.OpenDialog(manager, "購入失敗", "購入が完了しませんでした。\n代金は請求されていません。", false);
		}
	}

	/// <summary>
	/// 決済された: 記録してサーバに付与を依頼する
	/// </summary>
	private void purchaseSucceededEvent(string productId)
	{
		AppDebug.Log("[payment]購入成功 productId=" + productId);

		// 今月の購入金額 (年齢ごとの上限の判定に使う)
		AccountManager.UserPaySum += AccountManager.UserTmpPay;
		AccountManager.UserTmpPay = 0;

		Dictionary<string, string> fields = new Dictionary<string, string>();
		// The receipt is the product ID joined by an underscore to the local time in
		// yyyyMMddHHmmss format.
		fields.Add("RECEIPT", productId + "_" + DateTime.Now.ToString("yyyyMMddHHmmss"));
		fields.Add("PRODUCT_NAME", productId);
		fields.Add("ORG_JSON", string.Empty);
		fields.Add("PLATFORM", PLATFORM_DIV);
		fields.Add("STATUS", PAYMENT_STATUS_PAID.ToString());
		SADataManager.execInsertSQL(PAYMENT_TABLE, fields, false, SADataManager.DB_KIND.USER);

		// The largest ID is taken as the row just inserted. That ID links the later grant to this
		// payment.
		Dictionary<int, Dictionary<string, string>> rows = SADataManager.execSelectSQL(SADataManager.DB_KIND.USER, "SELECT MAX(ID) AS ID FROM " + PAYMENT_TABLE);
		// Cleared before the ID check, so a failed record does not block later purchases.
		_isPurchasing = false;
		if (!rows.ContainsKey(0) || string.IsNullOrEmpty(rows[0]["ID"]))
		{
			AppDebug.LogError("[payment]決済を記録できませんでした productId=" + productId);
			return;
		}
		if (_shopItemDic.ContainsKey(productId))
		{
			incrementItem(rows[0]["ID"], productId);
		}
		else
		{
			// 商品情報を取ってから付与する
			getShopItemInfo();
		}
	}

	/// <summary>
	/// 決済した商品の付与をサーバに依頼する (ショップの通信ダイアログが SHOP_EXECUTE を呼ぶ)
	/// </summary>
	private void incrementItem(string paymentId, string productId)
	{
		API_shop_getList2.shopItemInfo shopItem;
		SAUIContentManager manager = currentManager();
		// Returns without changing any state, so the row stays at status 0 and a later retry can
		// still grant it.
		if (!_shopItemDic.TryGetValue(productId, out shopItem) || manager == null)
		{
			// 商品情報が取れてから付与する
			AppDebug.LogWarning("[payment increment]商品情報がありません productId=" + productId + ", payment_id=" + paymentId);
			return;
		}

		AppDebug.Log("[payment increment]付与 productId=" + productId + ", payment_id=" + paymentId);
		// Blocks purchases and retries until the matching SHOP_EXECUTE response arrives.
		_isIncrementing = true;
		_incrementPaymentId = paymentId;
		_incrementShopItem = shopItem;
		_connectDialogManager = manager;
		_isShowResult = false;

		// The shop item and the "Buy_Item" string are stacked before the dialog page opens.
		SAStackManager.set<API_shop_getList2.shopItemInfo>(shopItem);
		SAStackManager.set<string>("Buy_Item");
		manager.PageOpen("RES_ID_UIPageShop_APIConnectDialog", true);
	}

	/// <summary>
	/// 付与が済んだ: 購入を消費して記録を完了にする
	/// </summary>
	/// <param name="paymentId">決済の記録 (PAYMENT_TBL.ID)</param>
	/// <param name="resultCode">付与の結果</param>
	public void finishIncrementItem(string paymentId, int resultCode)
	{
		AppDebug.Log("[payment increment]finish payment_id=" + paymentId + ", resultCode=" + resultCode);
		if (resultCode < 0)
		{
			// 付与されていないので、次にまた依頼する
			return;
		}

		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("ID", paymentId);
		param.Add("STATUS", PAYMENT_STATUS_PAID.ToString());
		Dictionary<int, Dictionary<string, string>> rows = SADataManager.execSelectSQL(SADataManager.DB_KIND.USER, "SELECT * FROM " + PAYMENT_TABLE + " WHERE ID = @ID AND STATUS = @STATUS", param);
		// Only a row still at status 0 is finished, so a repeated call for the same ID consumes
		// nothing more.
		if (!rows.ContainsKey(0))
		{
			AppDebug.LogWarning("[payment increment]付与前の決済がありません payment_id=" + paymentId);
			return;
		}

		// The store purchase is consumed only after the server grant succeeded. The row is then
		// marked finished.
		GoogleIAB.consumeProduct(rows[0]["PRODUCT_NAME"]);

		Dictionary<string, string> fields = new Dictionary<string, string>();
		fields.Add("STATUS", PAYMENT_STATUS_FINISHED.ToString());
		SADataManager.execUpdateSQL(SADataManager.DB_KIND.USER, PAYMENT_TABLE, fields, "ID", paymentId);
	}

	/// <summary>
	/// 付与の済んでいない決済 (古いものから1件) の付与を依頼する
	/// </summary>
	private void retryIncrement()
	{
		// No retry starts while a purchase or a grant is in progress. The next product list fetch
		// can try again.
		if (!canPurchase())
		{
			return;
		}
		// One payment at a time, the oldest first. Any others wait for later fetches.
		Dictionary<int, Dictionary<string, string>> rows = SADataManager.execSelectSQL(SADataManager.DB_KIND.USER, "SELECT * FROM " + PAYMENT_TABLE + " WHERE STATUS = " + PAYMENT_STATUS_PAID + " ORDER BY ID ASC LIMIT 1");
		if (rows.ContainsKey(0))
		{
			incrementItem(rows[0]["ID"], rows[0]["PRODUCT_NAME"]);
		}
	}

	private void listen()
	{
		if (!_isListening && DRWwwManager.Instance != null)
		{
			DRWwwManager.Instance.onCallApiFinished += onCallApiFinished;
			_isListening = true;
		}
	}

	protected override void OnDestroy()
	{
		// Unsubscribes only if listen actually subscribed.
		if (_isListening && DRWwwManager.Instance != null)
		{
			DRWwwManager.Instance.onCallApiFinished -= onCallApiFinished;
		}
		base.OnDestroy();
	}

	/// <summary>
	/// 商品情報 (SHOP_GETLIST2) と付与 (SHOP_EXECUTE) の応答
	/// </summary>
	private void onCallApiFinished(string apiPath, Dictionary<string, string> apiParam, DRWwwBase.Header header)
	{
		if (apiPath == DRWwwManager.GetAPIPath(DRWwwManager.API.SHOP_GETLIST2))
		{
			if (header._errorCode != DRWwwBase.ERROR_CODE.NO_ERROR)
			{
				return;
			}
			API_shop_getList2.result result = header.getResult<API_shop_getList2.result>();
			if (result == null || result.shopItem == null)
			{
				return;
			}
			foreach (API_shop_getList2.shopItemInfo info in result.shopItem)
			{
				// Only cash items with a store product code are kept. A repeated code overwrites
				// the earlier entry.
				if (info.SHOP_DIV_CODE == SHOP_DIV_CODE_CASH && !string.IsNullOrEmpty(info.PLATFORM_ITEM_CODE))
				{
					_shopItemDic[info.PLATFORM_ITEM_CODE] = info;
				}
			}
			if (_isRetryIncrement)
			{
				_isRetryIncrement = false;
				retryIncrement();
			}
		}
		else if (apiPath == DRWwwManager.GetAPIPath(DRWwwManager.API.SHOP_EXECUTE))
		{
			// Responses are ignored unless a grant is pending and the shop_item_id matches the
			// pending item.
			if (!_isIncrementing || apiParam == null || !apiParam.ContainsKey("shop_item_id") || apiParam["shop_item_id"] != _incrementShopItem.SHOP_ITEM_CODE.ToString())
			{
				return;
			}
			// Cleared before the error check, so a failed grant releases the lock while its row
			// stays at status 0.
			_isIncrementing = false;
			if (header._errorCode != DRWwwBase.ERROR_CODE.NO_ERROR)
			{
				// 付与されていないので、次にまた依頼する
				return;
			}
			API_shop_execute.result result = header.getResult<API_shop_execute.result>();
			// When this returns true, the payment stays unfinished and no result page is shown.
			if (UIPageShop_CheckData.ShopExecute(result))
			{
				return;
			}
			finishIncrementItem(_incrementPaymentId, result.resultCode);

			// 購入結果の表示と、ショップの所持数の更新
			UIPageGemShop.ScreenMoveParam moveParam = new UIPageGemShop.ScreenMoveParam();
			moveParam.shopItemInfo = _incrementShopItem;
			moveParam.executeResult = result;
			SAStackManager.set<UIPageGemShop.ScreenMoveParam>(moveParam);
			// The result data is stacked here, and Update shows the result page once the dialog is
			// back on top.
			SAStackManager.set("API_SHOP_EXECUTE_RESULT", true);
			_isShowResult = true;
		}
	}

	/// <summary>
	/// 付与の通信ダイアログがいちばん上に戻ったら (完了・エラーのダイアログが閉じたら) 閉じて、付与できていれば結果を表示する
	/// </summary>
	private void Update()
	{
		// Waits until the grant response has been handled.
		if (_connectDialogManager == null || _isIncrementing)
		{
			return;
		}
		// Acts only when the page manager is idle and the connect dialog is the front page, that
		// is, after any dialog opened over it has closed.
		if (!_connectDialogManager.IsStateIdle || !(_connectDialogManager.FrontPage is UIPageShop_APIConnectDialog))
		{
			return;
		}
		if (_isShowResult)
		{
			// With a successful grant, the dialog is replaced by the result page; otherwise it is
			// simply closed.
			_connectDialogManager.SwapPage("RES_ID_UIPageGemShopResult", string.Empty);
		}
		else
		{
			_connectDialogManager.BackPage();
		}
		// Cleared so the dialog is closed only once.
		_connectDialogManager = null;
		_isShowResult = false;
	}

	/// <summary>
	/// 今の画面のページ管理
	/// </summary>
	private SAUIContentManager currentManager()
	{
		// Returns null when there is no current screen, which makes purchase errors skip their
		// dialog and grants wait.
		if (SAUISystemManager.Instance == null || SAUISystemManager.Instance.CurrentScreen == null)
		{
			return null;
		}
		return SAUISystemManager.Instance.CurrentScreen.OwnerScreenManager;
	}
}
