/*
 * Builds API URLs from the current base URL in SAGameSettings and reads the stored token, user ID
 * and password from the first common user info record. GetAppInformation is a coroutine that posts
 * to the app-info endpoint through SAWWWManager, which adds those credentials to the form. It
 * waits for the response, parses it into SAApiAppInfo on success, and reports the result with an
 * error flag to the callback.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using WeldaNex;


namespace WeldaNex
{
public class SACommonAPIManager : SAManagerBase<SACommonAPIManager>
{
	/// <summary>
    /// APIのベースURL
	/// </summary>
    public static string APIBaseURL
    {
        // Read again on every access, so a change to the current API setting takes effect on the
        // next URL built.
        get { return SAGameSettings.Instance.GetCurrentApiBaseURL(); }
    }



	/// <summary>
    /// UrlのManagement側のpathからpostApiを作成する
	/// </summary>
	/// <returns>作成したApiURL</returns>
	/// <param name="apiPath">Management側のpathから</param>
    public static string CreateApiUrl(string apiPath)
	{
        // Plain string concatenation, so the base URL and apiPath together must supply exactly one
        // slash between them.
        return APIBaseURL + apiPath;
	}
	
	
	public static void CheckRegenerateToken( Dictionary<string,string> parsedJSON)
	{
	}
	

	public static void UpdateRequestToken(string newToken)
	{
	}


    /// <summary>
    /// RequestトークをSQLiteから取得する
    /// </summary>
	public static string GetRequestToken()
	{
        // Each of these getters parses the first user info record again and reads one field from
        // it.
        return SADataParser_CommonUserInfo.Instance.ParseFirst()._token;
	}

	/// <summary>
	/// ユーザーIDを返す
	/// </summary>
	public static string GetUserID()
	{
        return SADataParser_CommonUserInfo.Instance.ParseFirst()._user_id;
	}

    /// <summary>
    /// パスワードを返す
    /// </summary>
	public static string GetPassword()
	{
        return SADataParser_CommonUserInfo.Instance.ParseFirst()._passward;
	}

	/// <summary>
	/// ユニークIDを返す
	/// </summary>
	public static string GetUUID()
	{
		// Comes from Unity's device identifier, not from the stored user record.
		return SystemInfo.deviceUniqueIdentifier;
	}




	/// <summary>
	/// アプリ情報を取得する
	/// </summary>
	/// <returns>アプリ情報取得のenumerator.</returns>
	/// <param name="callback">callback(アプリ情報,エラーが発生したか)</param>
	public static IEnumerator GetAppInformation( System.Action<SAApiAppInfo,bool> callback )
	{
        var url = CreateApiUrl(SAGameSettings.Instance.apiList[COMMON_API_KIND.GET_APP_INFO]);

        bool isErr = false;
        var www = SAWWWManager.PostForm(url);

		yield return www;
		
		SAApiAppInfo ans = null;
		// Success needs both no error and a non-empty body, so an empty body without an error
		// still counts as a failure.
		if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text)) 
		{
			CheckRegenerateToken (SAUtility.ParseJSONtoDictionary(www.text));
			ans = new SAApiAppInfo(www.text);
		}
		else
		{
            WeldaNexDebug.LogError("get AppInformation error : " + url);
			isErr = true;
		}

		// On failure the callback receives null and true; on success it receives the parsed info
		// and false.
		if (callback != null) 
		{
			callback(ans, isErr);
		}
	}
}
}
