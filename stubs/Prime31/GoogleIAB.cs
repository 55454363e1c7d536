// Stand-in for Prime31's Google Play billing plug-in (GoogleIAB). No store is reached and nothing is paid:
// a purchase goes through only for a product a test put in paidProducts itself; consuming takes back a
// product bought that way.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	/// <summary>支払い済みとして扱う商品 (テストが自分で入れる。スタンドインは何も入れない)</summary>
	public static readonly HashSet<string> paidProducts = new HashSet<string>();
	static readonly HashSet<string> owned = new HashSet<string>();

	/// <summary>購入 (StoreManager.buy から): 支払われた商品だけ成立して true</summary>
	public static bool purchaseProduct(string sku)
	{
		if (!paidProducts.Contains(sku))
		{
			Debug.Log("GoogleIAB: purchase " + sku + ": not paid");
			return false;
		}
		owned.Add(sku);
		Debug.Log("GoogleIAB: purchase " + sku + ": paid");
		return true;
	}

	/// <summary>購入した商品を消費する (持っていなければ false)</summary>
	public static bool consumeProduct(string sku)
	{
		var consumed = owned.Remove(sku);
		Debug.Log("GoogleIAB: consume " + sku + (consumed ? "" : ": not owned"));
		return consumed;
	}
}
