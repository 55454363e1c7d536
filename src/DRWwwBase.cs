/*
 * Sends POST requests to a server API as Unity coroutines, waits up to a time limit, parses the
 * JSON reply into a Header and maps its "result" object onto typed objects by reflection. callApi2
 * builds the URL with encrypted user info in the query and a form carrying credentials and an API
 * token. That token is static, so all instances share it, and it is replaced whenever a reply
 * header carries a new one. Replies of one API are cached in a static dictionary keyed by the
 * request parameters; any error, or any call outside a fixed list of APIs, clears the whole cache.
 * A nested class encrypts and decrypts strings with Rijndael using a fixed key and IV.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System;
using System.Security.Cryptography;
using System.IO;

public class DRWwwBase : MonoBehaviour {
	/// <summary>
	/// Seconds callApi2 waits for a reply before it reports TIMEOUT_ERROR.
	/// </summary>
	private const float timeoutSec = 20f;

	protected string _baseURL    = "http://example.com/foobar.php/";
	protected string _baseURL_LP = "http://example.com/foobar.php/";
	private int totalRecvBytes = 0;

	private UserInfoManager userInfoMng = new UserInfoManager();

	/// <summary>
	/// Static, so all instances share the entries; keys are built by _setCache and values are
	/// finished WWW objects, not parsed data.
	/// </summary>
	private static Dictionary<string, object> cachedResult = new Dictionary<string, object>();
	/// <summary>
	/// Sent as the "token" form field on every request and replaced by any non-empty newToken in a
	/// parsed reply header.
	/// </summary>
	private static string apiToken = string.Empty;

	/// <summary>
	/// The only API whose replies are stored and reused.
	/// </summary>
	private string cacheTargetApi = "appli/item/getList.json";
	/// <summary>
	/// APIs whose successful calls leave the cache intact; after a call to any other path the whole
	/// cache is dropped, because the server data may have changed.
	/// </summary>
	private string[] cacheClearWhiteListApi = {
		"appli/user/GetUserInfo.json",
		"appli/maingame/getMapInfo.json",
		"appli/gacha/getList.json",
		"appli/gacha/itemLineup.json",
		"appli/shop/getList.json",
		"appli/present/getList.json",
		"appli/library/getList.json",
		"appli/info/getInfo.json",
		"appli/formation/getList.json",
		"appli/guild/detail.json",
		"appli/guild/search.json",
		"appli/mission/getList.json",
		"appli/evolution/getArousalInfo.json",
		"appli/item/getList.json",
		"appli/bbs/getMessage.json",
		"appli/bbs/getGuildMessage.json",
	};

	private SAUtil_Counter _counter = new SAUtil_Counter();

	public class Header {
		public int hasSystemError;
		public int hasError;
		public string errorTitle;
		public string errorMessage;
		public string errorDetailUrl;
		public int authFlg;
		public string token;
		public int regenerateTokenFlg;
		public string newToken;
		public string time;
		public string latestVersion;
		public string minimumVersion;
		public string requestUrl;
		public string isMaintenance;

		/// <summary>
		/// Result of the response checks; its default value 0 is NO_ERROR, so a header that passes
		/// every check keeps it.
		/// </summary>
		public ERROR_CODE _errorCode;
		/// <summary>
		/// Filled only when every check passed, from the reply's top-level "result" object.
		/// </summary>
		public Dictionary<string, object> _result;

	public Header() {

	}

	/// <summary>
	/// Creates T with its parameterless constructor and binds matching public fields; with no
	/// result it returns default(T), which is null for reference types.
	/// </summary>
	public T getResult<T>() {
		if(_result == null) return default(T);

		T temp = System.Activator.CreateInstance<T>();
		bindData(_result, temp);
		return temp;
	}
}

	public event OnCallApiFinishedEventHandler onCallApiFinished;
	/// <summary>
	/// Raised after the callback on every call, including timeouts and cache hits.
	/// </summary>
	public delegate void OnCallApiFinishedEventHandler(string apiPath, Dictionary<string, string> apiParam, Header response);

	public delegate void WWWCallback(Header header);

	public enum ERROR_CODE {
		NO_ERROR = 0,
		AUTH_ERROR,
		VERSION_ERROR,
		MAINTENANCE_ERROR,
		HASH_ERROR,
		MESSAGE_ERROR,
		API_ERROR,
		WWW_ERROR,
		TEXT_EMPTY_ERROR,
		JSON_FORMAT_ERROR,
		HEADER_FORMAT_ERROR,
		TIMEOUT_ERROR,
	};
	protected enum HTTP_STATUS {
		HTTP_OK       = 200,
		HTTP_AUTH_ERR = 401,
		HTTP_ERR      = 404,
		HTTP_INTERNAL_ERR = 500,
	};

	/// <summary>
	/// Example: with no switchURL, apiPath "appli/item/getList.json" gives _baseURL +
	/// "appli/item/getList.json?id=" + the URL-escaped encrypted user info.
	/// </summary>
	protected string createWwwUrl(string apiPath, string switchURL = null) {
		string baseURL = _baseURL;
		if (switchURL != null) {
			baseURL = switchURL;
		}
		return baseURL + apiPath + "?id=" + WWW.EscapeURL(userInfoMng.GetEncryptUserInfo());
	}

	/// <summary>
	/// Caller fields are added first, then uid, pass, the shared token and the app version, so
	/// every request carries credentials.
	/// </summary>
	protected WWWForm createWwwForm(Dictionary<string, string> postData = null)
	{
		WWWForm form = new WWWForm();
		if (postData != null){
			foreach (KeyValuePair<string, string> entry in postData){
				form.AddField(entry.Key, entry.Value);
			}
		}
		form.AddField("uid", userInfoMng.GetUserId().ToString());
		form.AddField("pass", userInfoMng.GetPassword());
		form.AddField("token", apiToken);
		form.AddField("version", userInfoMng.GetApplicationVersion());
		return form;
	}
	
	private void _setCache(Dictionary<string, string> cacheKeyInfo, object cacheValue)
	{
		string cacheKey = string.Empty;
		if (cacheKeyInfo != null)
		foreach (string cacheType in cacheKeyInfo.Keys){
			cacheKey += "@" + cacheType + ":" + cacheKeyInfo[cacheType];
		}
		cachedResult[cacheKey] = cacheValue;
	}
	
	/// <summary>
	/// Builds the key exactly as _setCache does, so a lookup only hits when the same parameters are
	/// enumerated in the same order.
	/// </summary>
	private bool _getCache(Dictionary<string, string> cacheKeyInfo, out object cacheValue)
	{
		string cacheKey = string.Empty;
		if (cacheKeyInfo != null)
		foreach (string cacheType in cacheKeyInfo.Keys){
			cacheKey += "@" + cacheType + ":" + cacheKeyInfo[cacheType];
		}
		if(!cachedResult.ContainsKey(cacheKey)) {
			cacheValue = null;
			return false;
		}
		cacheValue = cachedResult[cacheKey];
		return true;
	}

	/// <summary>
	/// Removes every entry, whichever API triggered it.
	/// </summary>
	private void _clearCache(string reasonMsg = "")
	{
		cachedResult.Clear();
	}

	private bool _isWhiteListApi(string apiPath)
	{
		foreach (string whiteListApi in cacheClearWhiteListApi) {
			if (apiPath == whiteListApi) {
				return true;
			}
		}
		return false;
	}

/// <summary>
/// Must run through StartCoroutine, since it starts the timeout coroutine on this MonoBehaviour and
/// waits for it.
/// </summary>
protected IEnumerator callApi2(string apiPath, WWWCallback callback, Dictionary<string, string> apiParam = null, string swicthURL = null)
{
	string url = createWwwUrl(apiPath, swicthURL);

	WWW www = null;
	// On a cache hit the stored WWW is reused and no request is sent.
	if (apiPath == cacheTargetApi) {
		object cachedValue = null;
		if (_getCache(apiParam, out cachedValue)) {
			www = (WWW)cachedValue;
		}
	}

	bool isGetResponseFromServer = false;
	if (www == null){
		WWWForm form = createWwwForm(apiParam);
		www = new WWW(url, form);
		isGetResponseFromServer = true;
		// The timeout only stops the waiting; the request is not aborted, and isDone stays false
		// below.
		yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, timeoutSec));
	}

	Header head;
	// A timed-out call gets a header with only TIMEOUT_ERROR set, and neither the token nor the
	// cache is touched.
	if (www.isDone == false)
	{
		head = new Header();
		head._errorCode = ERROR_CODE.TIMEOUT_ERROR;
	}else{
		setWWWResultSub(www, out head);
		// The header is bound before the error checks, so a token can be rotated even by a reply
		// that is then flagged as an error.
		if (head.newToken != null && head.newToken != string.Empty) {
			apiToken = head.newToken;
		}
		// Only a fresh, successful reply is stored. A cache hit falls through to the else branch,
		// but because its code is NO_ERROR and the path is on the white list, nothing is cleared.
		if (apiPath == cacheTargetApi && isGetResponseFromServer && head._errorCode == ERROR_CODE.NO_ERROR) {
			_setCache(apiParam, www);
		}else{
			if (head._errorCode != ERROR_CODE.NO_ERROR) {
				_clearCache("応答エラーの為");
			}
			if (!_isWhiteListApi(apiPath)) {
				_clearCache("サーバデータ書換の可能性有り:" + apiPath);
			}
		}
	}

	if(callback != null) {
		callback(head);
	}

	if (onCallApiFinished != null) {
		onCallApiFinished(apiPath, apiParam, head);
	}
	yield return 0;
}

	/// <summary>
	/// Checks run in a fixed order: transport error, empty body, body not a JSON object, missing
	/// header, then the header flags. The first failing check sets the code and returns.
	/// Maintenance and system errors also copy the header's title, message and URL into
	/// SystemErrorManager and load the "systemError" scene.
	/// </summary>
	private void setWWWResultSub(WWW www, out Header header){
		header = new Header();
		if(string.IsNullOrEmpty(www.error) == false) { ///< エラーがある時点で死亡
			header._errorCode = ERROR_CODE.WWW_ERROR;
			return;
		}
		if(string.IsNullOrEmpty(www.text)) { ///< json解析前に確認
			header._errorCode = ERROR_CODE.TEXT_EMPTY_ERROR;
			return;
		}

		Dictionary<string, object> data = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
		if (data == null){
			AppDebug.LogWarning("<WWW RESULT ERROR>\n"+ www.text);
			header._errorCode = ERROR_CODE.JSON_FORMAT_ERROR;
			return;
		}
		Dictionary<string, object> headerData = findJsonObject(data, "header") as Dictionary<string, object>;
		if(headerData == null) {
			AppDebug.LogWarning("<WWW RESULT ERROR>\n"+ www.text);
			header._errorCode = ERROR_CODE.HEADER_FORMAT_ERROR;
			return;
		}

		bindData(headerData, header);
		if (header.hasError == 1){
			header._errorCode = ERROR_CODE.MESSAGE_ERROR;
			AppDebug.LogWarning("<WWW RESULT ERROR>\n"+ www.text);
			return ;
		} else if (header.isMaintenance == "1") {
			header._errorCode = ERROR_CODE.MAINTENANCE_ERROR;
			AppDebug.LogWarning("<WWW RESULT ERROR>メンテ中\n");
			SystemErrorManager.Title = header.errorTitle;
			SystemErrorManager.Message = header.errorMessage;
			SystemErrorManager.Url = header.errorDetailUrl;
			Application.LoadLevel("systemError");
			return ;
		} else if (header.hasSystemError == 1) {
			header._errorCode = ERROR_CODE.MESSAGE_ERROR;
			AppDebug.LogWarning("<WWW RESULT ERROR>システムエラー\n");
			SystemErrorManager.Title = header.errorTitle;
			SystemErrorManager.Message = header.errorMessage;
			SystemErrorManager.Url = header.errorDetailUrl;
			Application.LoadLevel("systemError");
			return ;
		}else if (header.authFlg == 0){
			header._errorCode = ERROR_CODE.MESSAGE_ERROR;
			AppDebug.LogWarning("<WWW RESULT ERROR>\n"+ www.text);
			return ;
		}
		if (header._errorCode == ERROR_CODE.NO_ERROR) {
			header._result = findJsonObject(data, "result") as Dictionary<string, object>;
		}
	}

	/// <summary>
	/// ネストしているJSONデータを指定プロパティから探し出す
	/// 
	/// <example> 
	/// <br>findJsonObject(jsonData, "header/authFlg")
	/// <br>{
	/// <br>　"header" {
	/// <br>　　"authFlg" : 1
	/// <br>　}
	/// <br>}
	/// </example>
	/// </summary>
	public static object findJsonObject(Dictionary<string, object> jsonData, string searchKey) {
		// Example: "header/authFlg" splits into ["header", "authFlg"]; a key with no '/' gives a
		// one-element list.
		List<string> keyList = new List<string>(searchKey.Split('/'));
		object resultData = findJsonObjects_Sub(jsonData, keyList);
		return resultData;
	}

	/// 再帰的な探索
	private static object findJsonObjects_Sub(Dictionary<string, object> jsonData, List<string> 	keyList) {

		string searchKey = keyList[0];
		
		if(jsonData == null) return null;
		
		// Key matching is exact and case-sensitive. If an intermediate value is not an object, the
		// cast gives null and the recursive call returns null.
		foreach(string key in jsonData.Keys) {
			if(searchKey.Equals(key) == false) continue;
			
			if(keyList.Count == 1) {
				return jsonData[key];
			}

			Dictionary<string, object> next = jsonData[key] as Dictionary<string, object>;
			// 要素がなくなるまで繰り返し再帰する
			List<string> nextKeyList = keyList.GetRange(1, keyList.Count - 1);
			return findJsonObjects_Sub(next, nextKeyList);
		}
		
		return null;
	}

	/// <summary>
	/// UUIDを文字列で返す。
	/// </summary>
	private string getUUID() {
		return SystemInfo.deviceUniqueIdentifier;
	}

	/// <summary>
	/// wwwタイムアウト待ちcorutine
	/// </summary>
	private IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout = timeoutSec) {
	    // Time.time is scaled game time, so the limit stretches with Time.timeScale, and at
	    // timeScale 0 it does not advance.
	    float requestTime = Time.time;
	    while (www.isDone == false) {
	        if (Time.time - requestTime >= timeout) {
				break;
			}
	        yield return null;
	    }
	    // Waits one more frame after the loop ends, whether it ended by completion or by timeout.
	    yield return null;
	}

	private bool isValidResponse(WWW www, out object responseObj) {
		responseObj = null;
		// ネットワークエラー
		if(string.IsNullOrEmpty(www.error) == false) return false;
		// ロード失敗
		if(string.IsNullOrEmpty(www.text)) return false;

		Dictionary<string, object> data = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
		// mini jsonによるパース失敗
		if(data == null) return false;

		// The cast needs a string; a numeric authFlg gives null, so the reply is treated as
		// invalid.
		string authFlg = findJsonObject(data, "header/authFlg") as string;

		// 認証失敗
		if(authFlg == null) return false;
		if(authFlg.Equals("1") == false) return false;

		responseObj = findJsonObject(data, "result");

		return true;
	}

	/// <summary>
	/// 基本的なデータバインド
	/// <para>JSONからパースしたDictionaryクラスを受け、動的に型変換を行いそれぞれ代入する。</para>
	/// <para>対応型はint, string, double, bool, session=Dictionary&lt;string, object> ,session list=List&lt;Dictionary&lt;string, object>>, 対応サブクラス</para>
	/// <para>jsonのデータは大文字始まりだがC#のクラスの変数名は小文字で記載しているので参考までに。</para>
	/// </summary>
	/// <param name="srcDataDic">JSONからパースしたDictionaryクラス</param>
	/// <param name="data">バインド先のフィールドを持つクラス</param>
	/// <param name="mapper">jsonデータのキー名と、マッピング先フィールド名の変換Mapper Dic[jsonのキー名]=マッピング先フィールド名</param>
	public static void bindData(Dictionary<string, object> srcDataDic, object data, Dictionary<string, string> mapper = null)
	{
		// Each JSON key, renamed through mapper if listed, is matched to a public field by exact
		// name; keys without a field and null values are skipped. The same mapper is passed down
		// to nested objects and list items. A failed conversion is logged and only that field is
		// left unset.
		Type objectType = data.GetType();
		if(srcDataDic == null) {
			AppDebug.LogError("bindData(): バインド元のデータが未指定です destClass=" +data.GetType().FullName);
		}
		foreach(string keyStr in srcDataDic.Keys)
		{
			string fieldName = keyStr;
			if (mapper != null && mapper.ContainsKey(keyStr)) {
				fieldName = mapper[keyStr];
			}
			FieldInfo field = objectType.GetField(fieldName);
			if(field == null) {
				continue;
			}
		if(srcDataDic[keyStr] == null) {
			continue;
		}
		try {
			// Convert.ToInt32 rounds a JSON double to the nearest even integer, e.g. 2.5 becomes
			// 2; an out-of-range number throws OverflowException, which the general catch logs.
			if(field.FieldType == typeof(int)) {
				field.SetValue(data, System.Convert.ToInt32(srcDataDic[keyStr]));
			} else if(field.FieldType == typeof(string))
			{
				field.SetValue(data, srcDataDic[keyStr].ToString());
			} else if(field.FieldType == typeof(double))
			{
				field.SetValue(data, System.Convert.ToDouble(srcDataDic[keyStr]));
			} else if(field.FieldType == typeof(bool))
			{
				// A JSON number converts as nonzero = true; the string "1" throws FormatException
				// and the field is left unchanged.
				field.SetValue(data, System.Convert.ToBoolean(srcDataDic[keyStr]));
			} else {
				// 通常、対応型ではサブクラスのはずなので、フィールド型に沿ったデフォルトインスタンスを生成し、再帰代入
				object fieldValue =  System.Activator.CreateInstance(field.FieldType);
				// List fields are recognised by the prefix of their full type name; any other type
				// is treated as a nested JSON object.
				if(fieldValue.GetType().FullName.StartsWith("System.Collections.Generic.List")){
					// 特殊ハンドリング：リストの場合は１件目で、リスト型のクラスを作って格納
					_bindArray((List<object>)srcDataDic[keyStr], fieldValue, mapper);
				}else{
					// 再帰代入
					bindData((Dictionary<string, object>)srcDataDic[keyStr], fieldValue, mapper);
				}
				// セット
				field.SetValue(data, fieldValue);
			}
		} catch(FormatException e) {
			AppDebug.LogWarning("jsonデータのマッピング先の型が不正です  data=[" + data + "], セット内容=[" + srcDataDic[keyStr] + "], msg=" + e.Message);
		} catch(Exception e) {
			AppDebug.LogError("エラー発生  data=[" + data + "], key=["+keyStr+"], セット内容=[" + srcDataDic[keyStr] + "], msg=" + e.Message);
		}
		}
	}

	/// <summary>
	/// 配列用 バインド処理
	/// </summary>
	/// <param name="srcDataList">JSONからパースしたListクラス</param>
	/// <param name="data">リストクラス</param>
	/// <param name="mapper">jsonデータのキー名と、マッピング先フィールド名の変換Mapper Dic[jsonのキー名]=マッピング先フィールド名</param>
	static void _bindArray(List<object> srcDataList, object data, Dictionary<string, string> mapper)
	{
		// リストクラスにあるはずのGeneric型オブジェクトクラスを取ってくる
		Type dataType = data.GetType();
		// The field type is expected to be a List with one type argument, and each JSON element
		// must be an object.
		Type itemClazz = dataType.GetGenericArguments()[0];
		// jsonからパースしたListの要素分ループ
		foreach(var item in srcDataList) {
			//Listの要素クラス生成
			object srcItem = System.Activator.CreateInstance(itemClazz);
			// 再帰バインド
			bindData((Dictionary<string, object>)item, srcItem, mapper);
			// Listに追加  data.Add(srcItem);
			dataType.InvokeMember("Add", BindingFlags.InvokeMethod, null, data, new object[]{ srcItem });
		}
	}

	/// <summary>
	/// Uses Rijndael in CBC mode with a 256-bit key and a 256-bit block, so the other end must use
	/// the same block size, key and IV. Each string must encode to 32 UTF-8 bytes.
	/// </summary>
	public class EncryptText
	{
		private static string sKy = "REPLACE_WITH_32_BYTE_AES_KEY____";
		private static string sIV = "REPLACE_WITH_32_BYTE_AES_IV_____";

		/// AES 256 encryption(暗号化)
		public static string Encrypt(string plainText)
		{
			RijndaelManaged r = new RijndaelManaged();
			// Zero padding fills the last block with zero bytes, e.g. the 5-byte "hello" becomes
			// 32 bytes, or 44 Base64 characters. Decrypt strips trailing NULs, so any plaintext
			// that ends in '\0' loses those characters.
			r.Padding = PaddingMode.Zeros;
			r.Mode = CipherMode.CBC;
			r.KeySize = 256;
			r.BlockSize = 256;
			
			byte[] encrypted, toEncryptArray;
			byte[] key = Encoding.UTF8.GetBytes(sKy);
			byte[] IV = Encoding.UTF8.GetBytes(sIV);
			
			ICryptoTransform encryptor = r.CreateEncryptor(key, IV);
			
			MemoryStream msEncrypt = new MemoryStream();
			CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
			
			toEncryptArray = Encoding.UTF8.GetBytes(plainText);
			csEncrypt.Write(toEncryptArray, 0, toEncryptArray.Length);
			csEncrypt.FlushFinalBlock();
			
			encrypted = msEncrypt.ToArray();
			return Convert.ToBase64String(encrypted);
		}


		/// AES 256 decryption(複号化)
		public static string Decrypt(string encyptedText)
		{
			RijndaelManaged r = new RijndaelManaged();
			r.Padding = PaddingMode.Zeros;
			r.Mode = CipherMode.CBC;
			r.KeySize = 256;
			r.BlockSize = 256;
			
			byte[] key = Encoding.UTF8.GetBytes(sKy);
			byte[] IV = Encoding.UTF8.GetBytes(sIV);
			
			ICryptoTransform decryptor = r.CreateDecryptor(key, IV);
			byte[] encryptedArray = Convert.FromBase64String(encyptedText);
			// Plaintext is never longer than the ciphertext, so this buffer is large enough; the
			// loop repeats because Read may return fewer bytes than requested.
			byte[] plainBytes = new byte[encryptedArray.Length];
			
			MemoryStream msDecrypt = new MemoryStream(encryptedArray);
			CryptoStream csEncrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
			
			int total = 0;
			int n;
			while (total < plainBytes.Length && (n = csEncrypt.Read(plainBytes, total, plainBytes.Length - total)) > 0) {
				total += n;
			}
			
			return Encoding.UTF8.GetString(plainBytes, 0, total).TrimEnd('\0');
		}
	}
}
