/*
 * Lazy singleton around the Noah library connection. CommitAndConnect logs the account's user ID
 * and calls Noah.Instance.Connect with the app ID and secret constants, unless IsConnecting
 * already reports true.
 */
using UnityEngine;
using NoahUnity;

/// <summary>
/// NOAH(広告サービス)の呼び出し窓口
/// </summary>
public class AppNoahHandler
{
	private const string NOAH_APP_ID = "NOAH_APP_ID_PLACEHOLDER";
	private const string NOAH_SECRET_KEY = "NOAH_SECRET_KEY_PLACEHOLDER";

	private static AppNoahHandler _instance;

	public static AppNoahHandler Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AppNoahHandler();
			}
			return _instance;
		}
	}

	/// <summary>
	/// NOAHに接続する(接続済みなら何もしない)
	/// </summary>
	public void CommitAndConnect()
	{
		if (Noah.Instance.IsConnecting())
		{
			return;
		}
		AppDebug.Log("NOAH接続 : user=" + AccountManager.UserId);
		Noah.Instance.Connect(NOAH_APP_ID, NOAH_SECRET_KEY);
	}
}
