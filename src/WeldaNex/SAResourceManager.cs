/*
 * Resolves resource IDs to assets and hands them to callbacks. GetObject loads synchronously from
 * Resources using the name in the load info built by makeLoadInfo. The sprite and texture helpers
 * wrap GetObject with callbacks that assign the result to NGUI widgets and then call the caller's
 * callback. SetSprite defers its work by one frame through a coroutine on the scene instance when
 * one exists.
 */
using UnityEngine;
using System;
using System.Collections;

namespace WeldaNex
{
	/// <summary>
	/// リソースIDからアセットを取り出す
	/// </summary>
	public class SAResourceManager : SAManagerBase<SAResourceManager>
	{
		public delegate void getObjectCallback(string resID, object result);

		/// <summary>
		/// リソースIDのアセットを取り出してコールバックに渡す
		/// </summary>
		public static void GetObject(string resID, Type type, getObjectCallback callback)
		{
			// The load info's resource name is the resource ID itself, because the constructor
			// sets it that way.
			UnityEngine.Object result = Resources.Load(makeLoadInfo(resID)._resourceName, type);
			if (result == null)
			{
				WeldaNexDebug.LogError("resource not found : " + resID);
			}
			// The callback runs even when nothing was found, so it must handle a null result.
			if (callback != null)
			{
				callback(resID, result);
			}
		}

		/// <summary>
		/// リソースIDのアセット (プレハブ) を取り出してコールバックに渡す
		/// </summary>
		public static void GetObject(string resID, getObjectCallback callback)
		{
			GetObject(resID, typeof(GameObject), callback);
		}

		/// <summary>
		/// リソースIDのロード情報 (リソースIDテーブルのバンドル名)
		/// </summary>
		public static SAResourceBundleLoadInfo makeLoadInfo(string resID)
		{
			// The resource ID table is queried only after the data manager is initialized;
			// otherwise, or when no row matches, the bundle name is empty.
			SAParsedInfo_ResourceID info = SADataManager.IsInit ? SADataParser_ResourceID.Instance.ParseByKey(resID) : null;
			return new SAResourceBundleLoadInfo(resID, info == null ? string.Empty : info._bundleName);
		}

		public static bool HasResourceID(string resID)
		{
			return SADataParser_ResourceID.Instance.ParseByKey(resID) != null;
		}

		/// <summary>
		/// スプライトのアトラスを読み込んで設定する (アセットバンドルから読むので、コールバックは次のフレーム以降)
		/// </summary>
		public static void SetSprite(string resID, getObjectCallback callback, UISprite sprite, bool updateDimension = true)
		{
			// Without a live instance there is no object to run the coroutine on, so the sprite is
			// set at once.
			if (Instance != null)
			{
				Instance.StartCoroutine(setSpriteNextFrame(resID, callback, sprite, updateDimension));
			}
			else
			{
				setSprite(resID, callback, sprite, updateDimension);
			}
		}

		private static IEnumerator setSpriteNextFrame(string resID, getObjectCallback callback, UISprite sprite, bool updateDimension)
		{
			yield return null;
			setSprite(resID, callback, sprite, updateDimension);
		}

		private static void setSprite(string resID, getObjectCallback callback, UISprite sprite, bool updateDimension)
		{
			GetObject(resID, typeof(GameObject), (id, result) => {	// アトラスはプレハブ (UIAtlas を持つ): コールバックにはそのプレハブを渡す
				if (sprite != null)
				{
					sprite.atlas = result == null ? null : ((GameObject)result).GetComponent<UIAtlas>();
					// The sprite name is the resource ID, so the atlas must contain a sprite with
					// that name.
					sprite.spriteName = id;
					if (updateDimension)
					{
						sprite.MakePixelPerfect();
					}
				}
				if (callback != null)
				{
					callback(id, result);
				}
			});
		}

		public static void SetTexture(string resID, Type type, getObjectCallback callback, UITexture texture)
		{
			GetObject(resID, type, (id, result) => {
				if (texture != null)
				{
					// A result that is not a Texture clears the texture.
					texture.mainTexture = result as Texture;
				}
				if (callback != null)
				{
					callback(id, result);
				}
			});
		}

		/// <summary>
		/// テクスチャを設定する (updateDimension なら大きさをテクスチャに合わせる)
		/// </summary>
		public static void SetTexture(string resID, Type type, getObjectCallback callback, UITexture texture, bool updateDimension)
		{
			SetTexture(resID, type, (id, result) => {
				if (texture != null && updateDimension)
				{
					texture.MakePixelPerfect();
				}
				if (callback != null)
				{
					callback(id, result);
				}
			}, texture);
		}

		/// <summary>
		/// マニフェストを読み直す
		/// </summary>
		public static void UpdateManifestHashName()
		{
			// A stored value "abc" gives manifest_abc.txt; with nothing stored, GetString returns
			// an empty string and the name becomes manifest_.txt. The new name takes effect on the
			// next DownloadManifestFile.
			SAResourceBundleLoadInfo.ManifestName = "manifest_" + PlayerPrefs.GetString(DataBaseVersionUpdater.MANIFEST_VERSION_KEY) + ".txt";
		}

		/// <summary>
		/// バンドルをダウンロードしてキャッシュする
		/// </summary>
		public IEnumerator DownloadBundleFiles(string bundleName)
		{
			yield return StartCoroutine(SAResourceBundleLoadInfo.Download(bundleName));
		}
	}
}
