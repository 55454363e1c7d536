/*
 * Keeps the bundle-version manifest and the running bundle downloads in static dictionaries.
 * DownloadManifestFile fills the manifest from the resource URL. Download looks up a bundle's
 * version there and fetches the bundle through the cache, and StaticGetProgress reads that
 * download's progress while it runs. PargeForceAll empties both dictionaries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WeldaNex
{
	/// <summary>
	/// アセットバンドルのロード情報とマニフェスト (バンドル名ごとのバージョン)
	/// </summary>
	public class SAResourceBundleLoadInfo
	{
		public static string ManifestName = "manifest.txt";

		private static Dictionary<string, int> _manifest = new Dictionary<string, int>();
		private static Dictionary<string, WWW> _loading = new Dictionary<string, WWW>();

		public string _resourceID;
		public string _resourceName;
		public string _bundleName;

		public SAResourceBundleLoadInfo(string resID, string bundleName)
		{
			_resourceID = resID;
			_resourceName = resID;
			_bundleName = bundleName;
		}

		/// <summary>
		/// 読み込んだバンドルとマニフェストを捨てる
		/// </summary>
		public static void PargeForceAll()
		{
			_manifest.Clear();
			_loading.Clear();
		}

		/// <summary>
		/// マニフェストをダウンロードする (1行に「バンドル名 バージョン」)
		/// </summary>
		public static IEnumerator DownloadManifestFile()
		{
			string url = SAGameSettings.Instance.GetCurrentResourceURL() + "/" + ManifestName;
			using (WWW www = SAWWWManager.Download(url))
			{
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					WeldaNexDebug.LogError("manifest download error : " + url + " " + www.error);
					yield break;
				}
				foreach (string line in www.text.Split('\n'))
				{
					// Trim also strips a trailing \r, so "ui_common 12\r" yields
					// _manifest["ui_common"] = 12. Lines with extra spaces or a non-integer
					// version are skipped, and a later duplicate overwrites an earlier one.
					string[] item = line.Trim().Split(' ');
					int version;
					if (item.Length == 2 && int.TryParse(item[1], out version))
					{
						_manifest[item[0]] = version;
					}
				}
			}
		}

		/// <summary>
		/// バンドルのダウンロードの進み具合
		/// </summary>
		public static float StaticGetProgress(string bundleName)
		{
			WWW www;
			return _loading.TryGetValue(bundleName, out www) ? www.progress : 0f;
		}

		public static IEnumerator Download(string bundleName)
		{
			int version;
			// A bundle absent from the manifest is requested with version 0.
			_manifest.TryGetValue(bundleName, out version);
			string url = SAGameSettings.Instance.GetCurrentResourceURL() + "/" + bundleName + ".unity3d";
			using (WWW www = SAWWWManager.LoadCacheOrDownload(url, version))
			{
				_loading[bundleName] = www;
				yield return www;
				// The entry is removed once the download is done, so progress reports 0 again
				// afterwards, not 1.
				_loading.Remove(bundleName);
				if (!string.IsNullOrEmpty(www.error))
				{
					WeldaNexDebug.LogError("bundle download error : " + url + " " + www.error);
				}
			}
		}
	}
}
