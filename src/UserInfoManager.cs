/*
 * Lazily created singleton that supplies the user id, password, app version, an encrypted id and
 * password pair, and a timestamp for network calls.
 */
using System;

/// <summary>
/// 通信に使うユーザー情報 (ユーザーID・パスワード・アプリのバージョン)
/// </summary>
public class UserInfoManager
{
	/// <summary>アプリのバージョン</summary>
	public const string APPLICATION_VERSION = "1.0.0";

	private static UserInfoManager _instance;

	public static UserInfoManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserInfoManager();
			}
			return _instance;
		}
	}

	public int GetUserId()
	{
		int userId;
		// A missing or non-numeric account user id gives 0.
		return int.TryParse(AccountManager.UserId, out userId) ? userId : 0;
	}

	public string GetPassword()
	{
		return AccountManager.UserPassword ?? string.Empty;
	}

	public string GetApplicationVersion()
	{
		return APPLICATION_VERSION;
	}

	/// <summary>
	/// URLに付けるユーザー情報 (ユーザーIDとパスワードを暗号化したもの)
	/// </summary>
	public string GetEncryptUserInfo()
	{
		// Joins id and password with a colon before encrypting: user 123 with no password gives
		// "123:".
		return DRWwwBase.EncryptText.Encrypt(GetUserId() + ":" + GetPassword());
	}

	/// <summary>
	/// 今の時刻 (MMddHHmmss)
	/// </summary>
	public string GetTime()
	{
		// Ten digits from month to second, with no year.
		return DateTime.Now.ToString("MMddHHmmss");
	}
}
