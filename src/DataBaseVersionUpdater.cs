/*
 * Keeps the local database and the asset bundle manifest in line with the server. On Start it
 * downloads version info and picks the entry whose app version matches the running app. A manifest
 * version that differs from the one in PlayerPrefs is saved and the manifest is downloaded again.
 * A differing DB version makes it download the DB file to a versioned path. Either way the DB is
 * reopened. Callers poll isComplete, isUpdated, isError and ErrorMessage, and every failure path
 * goes through SetErrorResult.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;
using WeldaNex;
using LitJson;

public class DataBaseVersionUpdater : MonoBehaviour
{
	public const string MANIFEST_VERSION_KEY = "PLAYER_PREFS_BUNDLEMANIFEST_KEY";
    public const string NOAH_PASS_KEY = "PLAYER_PREFS_IS_NOAH_PASS";
	string serverDBVersion = string.Empty;
	/// <summary>
	/// Holds the PlayerPrefs key for the stored DB version. Start fills it before any request is
	/// made.
	/// </summary>
	string VERSSION_INFO_KEY = string.Empty;
	string _errorMessage = string.Empty;
	bool _isManifestUpdateComplete = false;
	bool _isDBUpdateComplete = false;
	bool _isUpdated = false;
	bool _isError = false;
	public bool isComplete
	{
		get
		{
			// Both the manifest step and the DB step must finish. After an error neither flag is
			// set, so callers must also check isError.
			return _isManifestUpdateComplete && _isDBUpdateComplete;
		}
	}
	public bool isUpdated
	{
		get
		{
			return _isUpdated;
		}
	}
	public bool isError
	{
		get
		{
			return _isError;
		}
	}
	public string ErrorMessage
	{
		get
		{
			return _errorMessage;
		}
	}

	private static string DB_FILE_URL_BASE
	{
		get
		{
			return SAGameSettings.Instance.GetCurrentDBURL();
		}
	}

	public void Start()
	{
		VERSSION_INFO_KEY = SADataManager.GetDBVersionPrefasKey(SADataManager.DB_KIND.MAIN_RESOURCE_ID);
		startVersionCheck();
	}
	private void startVersionCheck()
	{
		StartCoroutine (coWWWAccess (DB_FILE_URL_BASE + "/db_version_info", acVersionCheck));
	}
	public class ParsedVersionJson
	{
		public VersionInfo[] versionInfos;
		/// <summary>
		/// Reads a positional array: index 0 is the app version, 1 the DB version, 2 the manifest
		/// version, and an optional 3.
		/// </summary>
		public class VersionInfo
		{
			const int APP_VERSION = 0;
			const int DB_VERSION = 1;
			const int MANIFEST_VERSION = 2;
            const int NOAH_PASS = 3;
			public string[] versionData;
			public string AppVersion
			{ 
				get{ return versionData[0]; }
			}
			public string DBVersion
			{ 
				get{ return versionData[1]; }
			}
			public string ManifestVersion
			{ 
				get{ return versionData[2]; }
			}
            //NOAH通信を行うかどうかを決定する
			public string IsNoahEnable
			{ 
                get
                {
                    // An entry with only three elements yields an empty string instead of failing
                    // on the index.
                    if (versionData.Length <= NOAH_PASS)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return versionData[NOAH_PASS];
                    }
                     
                }
			}

		}

		//アプリのバージョンに対するDBのバージョン取得
		public string getVersionInfo()
		{
			string applicationVersion = UserInfoManager.Instance.GetApplicationVersion();
			// The first entry whose app version matches wins. If none matches, the result is an
			// empty string.
			foreach(var data in versionInfos)
			{
				if(data.AppVersion == applicationVersion)
				{
					return data.DBVersion;
				}
			}
			return string.Empty;
		}


		public string getManifestInfo()
		{
			string applicationVersion = UserInfoManager.Instance.GetApplicationVersion();
			foreach(var data in versionInfos)
			{
				if(data.AppVersion == applicationVersion)
				{
					return data.ManifestVersion;
				}
			}
			return string.Empty;

		}

        //NOAH通信を行うかどうかを決定する
		public string getIsNoahEnable()
		{
			string applicationVersion = UserInfoManager.Instance.GetApplicationVersion();
			foreach(var data in versionInfos)
			{
				if(data.AppVersion == applicationVersion)
				{
					return data.IsNoahEnable;
				}
			}
			return string.Empty;
		}
	}


	private void acVersionCheck(WWW www)
	{
		try
		{
			AppDebug.Log ("www text:" + www.text);
			// JsonMapper expects a "versionInfos" array of objects, each holding a "versionData"
			// string array.
			ParsedVersionJson parsedJson = JsonMapper.ToObject<ParsedVersionJson>(www.text);
			// データベースバージョン確認用のPlayerPrefsKeyを取得
			string terminalDBVersion = PlayerPrefs.GetString(VERSSION_INFO_KEY);

			serverDBVersion = parsedJson.getVersionInfo();
			
			AppDebug.Log ("appVersion:" + UserInfoManager.Instance.GetApplicationVersion() +  " terminalDBVersion:" + terminalDBVersion + " serverDBVersion:" + serverDBVersion);

			// AssetBundleのリソースバージョン確認用Manifestのバージョンを取得
			string manifest = PlayerPrefs.GetString(MANIFEST_VERSION_KEY);
			string serverManifest = parsedJson.getManifestInfo();
			string noahPass = parsedJson.getIsNoahEnable();
			
			AppDebug.Log ("appVersion:" + UserInfoManager.Instance.GetApplicationVersion() +  " manifestLocal:" + manifest + " manifestServer:" + serverManifest);
			
			// Manifestがサーバーと異なっていればAssetBundleのリソースがアップデートされているので更新フラグを立てる
			if (manifest != serverManifest)
			{
				// Manifestバージョンのストアなどサーバーから帰ってきた値で内部を書き換える
				PlayerPrefs.SetString(MANIFEST_VERSION_KEY, serverManifest);

				// The NOAH_PASS_KEY value is saved only when the manifest version has changed.
				PlayerPrefs.SetString(NOAH_PASS_KEY, noahPass);
				
				PlayerPrefs.Save();
				
				_isUpdated = true;
				
				//Manifestを開きなおしてリソース最新状態に起動時チェック
				StartCoroutine(reOpenManifest());
			}
			else
			{
				// An unchanged manifest needs no download, so that half of isComplete is set at
				// once.
				_isManifestUpdateComplete = true;
			}
			
			// 本バージョンで使用しているデータベースバージョンと端末に保存されてあるデータベースバージョンが異なっていたら新しいの持ってくる
			if (terminalDBVersion != serverDBVersion)
			{
				//アップデート情報が無かったということなので以前のDBをつかおう
				if(string.IsNullOrEmpty( serverDBVersion ))
				{
					// The server lists no DB for this app version. The code stores the empty
					// version and reopens the existing DB file. If the stored version is also
					// empty, the two are equal and the plain reopen below runs instead.
					SADataManager.CloseDB();
					SADataManager.SetDBVersionString(SADataManager.DB_KIND.MAIN_RESOURCE_ID, serverDBVersion);
					_isUpdated = true;
					StartCoroutine(reOpenDB());
				}
				else
				{
					startVersionUpdate();
				}
			}
			else
			{
				AppDebug.Log("latest version: not update");
				StartCoroutine(reOpenDB());
			}
		}
		catch(Exception e)
		{
			// Any exception, including a parse failure or a null parse result, lands here and
			// leaves both completion flags false.
			SetErrorResult("設定ファイルの更新に\n失敗しました\n\n通信状況をご確認ください");
			WeldaNexDebug.LogError ("バージョンチェックエラー exception error:" + e.ToString());
		}
	}

	private void startVersionUpdate()
	{
		StartCoroutine (coWWWAccess (DB_FILE_URL_BASE + "/" + serverDBVersion, acVersionUpdate));
	}

	private void acVersionUpdate(WWW www)
	{
		try
		{
			// The file is saved as the base DB path plus "_" plus the server version, so each
			// version gets its own file.
			string dbSavePath = SADataManager.GetDBFilePath(SADataManager.DB_KIND.MAIN_RESOURCE_ID) + "_" + serverDBVersion;
			
			
			using(FileStream stream = new FileStream(dbSavePath, FileMode.Create, FileAccess.Write))
			{
				stream.Write(www.bytes, 0, www.bytes.Length);
			}
			FileInfo info = new FileInfo(dbSavePath);
			// A zero-byte file counts as a failure. The method returns before the version is
			// recorded, so the stored version stays the same.
			if(info.Length == 0)
			{
				SetErrorResult("設定ファイルの保存に\n失敗しました\n\n通信状況及び\nストレージの空き容量を\nご確認ください");
				WeldaNexDebug.LogError("DBファイルサイズが0Byte:FileInfoによる容量取得エラー");
				
				return;
			}
			
			
			AppDebug.Log ("db over write:" + dbSavePath);
			
			// 更新したデータベースのバージョンをローカルに保存する
			SADataManager.CloseDB ();
			// The new version is stored only after the file write succeeded.
			SADataManager.SetDBVersionString(SADataManager.DB_KIND.MAIN_RESOURCE_ID, serverDBVersion);
			
			_isUpdated = true;
			
			StartCoroutine(reOpenDB());
			
		}
		catch(IOException ex)
		{
			SetErrorResult("設定ファイルの保存に\n失敗しました\n\n不要なファイルを消して\nもう一度お試しください");
			WeldaNexDebug.LogError("DB書き込み容量がない exception error:" + ex.ToString());
		}
		catch(Exception e)
		{
			SetErrorResult("設定ファイルの更新に\n失敗しました\n\n通信状況をご確認ください");
			WeldaNexDebug.LogError ("DB取得エラー exception error:" + e.ToString());
		}
		
	}

	IEnumerator reOpenDB()
	{
		AppDebug.Log("reopen db file...");
		// The DB step counts as complete only after the OpenDB coroutine has finished.
		yield return StartCoroutine(SADataManager.OpenDB(false));
		_isDBUpdateComplete = true;
		AppDebug.Log("reopen db file complete");
	}

	IEnumerator reOpenManifest()
	{
		AppDebug.Log("reopen manifest file...");

		// Loaded bundles are purged and unused assets freed before the manifest hash changes and
		// the manifest is downloaded again.
		SAResourceBundleLoadInfo.PargeForceAll();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		SAResourceManager.UpdateManifestHashName();
		// マニフェストファイルの最新化
		yield return StartCoroutine(SAResourceBundleLoadInfo.DownloadManifestFile());
		AppDebug.Log("reopen manifest file complete");
		_isManifestUpdateComplete = true;
	}

	/// <summary>
	/// Downloads a URL and calls successAction only on a download with no error. The stall timer
	/// restarts whenever progress changes, and 3 seconds without change end the wait. For example,
	/// progress stuck at 0.4 across frames adding up to more than 3.0 s stops the loop. A stall or
	/// a WWW error sets the error result, and no second request is made.
	/// </summary>
	IEnumerator coWWWAccess(string url, Action<WWW> successAction)
	{
		AppDebug.Log ("open url:" + url);
		using(WWW www = new WWW(url))
		{
			float old = -1.0f;
			float progressTime = 0.0f; 
			bool isRetry = false;
			
			while( !www.isDone )
			{
				if(old != www.progress)
				{
					progressTime = 0.0f;
					old = www.progress;
				}
				else
				{
					progressTime += Time.deltaTime;
					
					if(progressTime > 3.0f)
					{
						//3秒以上応答が返ってこなかったのでリトライ
						isRetry = true;
						break;
					}
				}
				yield return 0;
			}
			if(!isRetry)
			{
				if( string.IsNullOrEmpty(www.error))
				{
					successAction(www);
				}
				else
				{
					isRetry = true;
				}
				
			}
			www.Dispose();
			
			if( isRetry )
			{
				SetErrorResult("設定ファイルのダウンロードに\n失敗しました\n\n通信状況をご確認ください");
			}
			
		}
	}
	
	void SetErrorResult(string message)
	{
		// The flag is set before the message. ErrorMessage keeps only the most recent failure's
		// text.
		_isError = true;
		_errorMessage = message;
	}
}
