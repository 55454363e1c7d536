/*
 * A MonoBehaviour base that counts pending resource loads, keeps loaded results by resource id,
 * and creates instances from prefabs. SACB_GetObjectRequest increments the pending count before
 * asking SAResourceManager, and SACB_PrefabLoadCallback stores the result and decrements it.
 * Callers poll SACB_IsPrefabLoadEnd and then fetch results with SACB_GetLoadedPrefab. OnDestroy
 * forwards to the overridable OnDestroySafety.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace WeldaNex
{
	/// <summary>
	/// リソースのロード待ちとワークオブジェクト生成を持つ MonoBehaviour
	/// </summary>
	public class SACustomBehaviour : MonoBehaviour
	{
		private Transform _cacheTransform;
		private Dictionary<string, object> _loadedPrefabs = new Dictionary<string, object>();
		/// <summary>
		/// Pending load count: raised per request and lowered per callback.
		/// </summary>
		private int _loadingCount;

		public Transform CacheTransform
		{
			get
			{
				if (_cacheTransform == null)
				{
					_cacheTransform = transform;
				}
				return _cacheTransform;
			}
		}

		/// <summary>リソースのロードを依頼する (SACB_IsPrefabLoadEnd で完了待ち)</summary>
		public void SACB_GetObjectRequest(string resID, Type type)
		{
			// The argument is evaluated first, so the count is raised before the load starts, even
			// if the callback comes back at once.
			SAResourceManager.GetObject(SACB_SetPrefabLoadName(resID), type, SACB_PrefabLoadCallback);
		}

		/// <summary>ロード待ちに登録して resID を返す</summary>
		public string SACB_SetPrefabLoadName(string resID)
		{
			_loadingCount++;
			return resID;
		}

		public void SACB_PrefabLoadCallback(string resID, object result)
		{
			// A repeated load of the same id overwrites the stored result.
			_loadedPrefabs[resID] = result;
			_loadingCount--;
		}

		/// <summary>破棄時に呼ばれる (派生で上書きする)</summary>
		protected virtual void OnDestroySafety()
		{
		}

		private void OnDestroy()
		{
			OnDestroySafety();
		}

		public bool SACB_IsPrefabLoadEnd()
		{
			// Uses <= so that more callbacks than requests still counts as finished.
			return _loadingCount <= 0;
		}

		public bool SACB_IsPrefabLoaded_ByName(string resID)
		{
			return _loadedPrefabs.ContainsKey(resID) && _loadedPrefabs[resID] != null;
		}

		public T SACB_GetLoadedPrefab<T>(string resID) where T : class
		{
			object result;
			if (!_loadedPrefabs.TryGetValue(resID, out result))
			{
				WeldaNexDebug.LogError("not loaded : " + resID);
				return null;
			}
			// A result of another type gives null through the as cast, without an error log.
			return result as T;
		}

		public object SACB_GetLoadedPrefab(string resID)
		{
			return SACB_GetLoadedPrefab<object>(resID);
		}

		public GameObject SACB_CreateWork(GameObject prefab, Transform parent, Vector3 localPosition)
		{
			return CreateWork(prefab, parent, localPosition);
		}

		/// <summary>プレハブから parent の子を作る</summary>
		public static GameObject CreateWork(GameObject prefab, Transform parent)
		{
			// The new instance keeps the prefab's own local position under the new parent.
			return CreateWork(prefab, parent, prefab.transform.localPosition);
		}

		public static GameObject CreateWork(GameObject prefab, Transform parent, Vector3 localPosition)
		{
			GameObject work = CreateWork<GameObject>(prefab, parent);
			work.transform.localPosition = localPosition;
			return work;
		}

		public static T CreateWork<T>(T prefab, Transform parent) where T : UnityEngine.Object
		{
			return (T)UnityEngine.Object.Instantiate(prefab, parent);
		}

		/// <summary>画面・ページを作る (名前はプレハブの名前のまま)</summary>
		internal static GameObject CreateContentWork(GameObject prefab, Transform parent)
		{
			GameObject work = CreateWork(prefab, parent);
			// Resetting the name removes the "(Clone)" suffix Unity adds, so the object carries
			// the prefab's name.
			work.name = prefab.name;
			return work;
		}
	}
}
