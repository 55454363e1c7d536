/*
 * Builds the URLs of web pages opened from the app, together with the user info query string
 * appended to them.
 */
using UnityEngine;

/*
 * アプリから開くWebページのURL一覧
 */
public class URL_LIST
{
	/// <summary>
	/// お問い合わせ
	/// </summary>
	public static string CONTACT_US
	{
		get { return WeldaNex.SACommonAPIManager.APIBaseURL + "web/contact"; }
	}

	/// <summary>
	/// ページに付けるユーザー情報のパラメータ (isFirst: URLの最初のパラメータなら ? で始める)
	/// </summary>
	public static string GetUserInfoParam(bool isFirst)
	{
		// A leading "?" or "&" lets the result go first or after existing parameters; a null user
		// id is sent as an empty value.
		return (isFirst ? "?" : "&")
			+ "user_id=" + WWW.EscapeURL(AccountManager.UserId ?? string.Empty)
			+ "&app_version=" + WWW.EscapeURL(UserInfoManager.Instance.GetApplicationVersion())
			+ "&os_div=2"
			+ "&device=" + UIPageMypage_Top.getDeviceModelName();
	}
}
