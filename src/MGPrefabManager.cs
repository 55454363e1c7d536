/*
 * Caches assets by type and resource ID, loading them through SAResourceManager on a cache miss.
 */
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// バトルで使うプレハブ・画像 (一度取り出したものは持っておく)
/// </summary>
public class MGPrefabManager
{
	/// <summary>
	/// レア6のフィニッシュブローのエフェクト (キャラ番号ごと。後ろに属性が付く)
	/// </summary>
	public static readonly Dictionary<int, string> RARE_RANK_6_FB_EFFECT = new Dictionary<int, string>()
	{
		{ 1, "RES_ID_EF6001_" },
		{ 2, "RES_ID_EF6002_" },
		{ 3, "RES_ID_EF6003_" },
		{ 4, "RES_ID_EF6004_" },
	};

	private Dictionary<string, object> _loaded = new Dictionary<string, object>();

	/// <summary>
	/// リソースIDのアセットを取り出す
	/// </summary>
	public T get<T>(string resID) where T : class
	{
		// The type name is part of the key, so one resource ID requested as two types is cached
		// twice.
		string key = typeof(T).Name + ":" + resID;
		object result;
		// A missing entry, a null entry, or a destroyed Unity object (its bool test is false) is
		// loaded again.
		if (!_loaded.TryGetValue(key, out result) || result == null || (result is UnityEngine.Object && !(UnityEngine.Object)result))
		{
			result = null;
			// result is filled only if the callback runs before GetObject returns. Otherwise null
			// is cached and the next call retries.
			SAResourceManager.GetObject(resID, typeof(T), delegate(string id, object obj) { result = obj; });
			_loaded[key] = result;
		}
		return result as T;
	}
}
