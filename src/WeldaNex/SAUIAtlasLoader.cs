/*
 * Loads a resource by ID when the component wakes or on demand, then marks it loaded. The base
 * class calls Load from Awake if loadOnAwake is set. The atlas loader passes its ID, its own
 * UISprite and the updateDimension flag to SAResourceManager.SetSprite, and sets isLoaded in the
 * callback, or at once when no ID is set.
 */
using UnityEngine;

namespace WeldaNex
{
	public abstract class SAResourceLoaderBase : SACustomBehaviour
	{
		[Tooltip("TrueでAwake時にLoadを自動的に呼ぶ")]
		[SerializeField] bool loadOnAwake = true;
		
		[DisableAttribute]
		[Tooltip("参照されていたアセットのResID")]
		[SerializeField] public string	_resourceID;
		
		[DisableAttribute]
		[SerializeField] bool isLoaded;
		public bool IsLoaded { get { return isLoaded; } }
		/// <summary>
		/// Only ever sets isLoaded to true, and nothing here resets it.
		/// </summary>
		public void LoadComplete() { isLoaded = true; }

		void Awake()
		{
			if (loadOnAwake)
			{
				Load();
			}
		}

		public abstract void Load();
	}

	/// <summary>
	/// ResIDのUIAtlasをロードして同じオブジェクトのUISpriteに設定するスクリプトです.
	/// </summary>
	public class SAUIAtlasLoader : SAResourceLoaderBase
	{
		[DisableAttribute]
		[Tooltip("TrueならSpriteの大きさをAtlasに合わせる")]
		[SerializeField] public bool updateDimension;

		[ContextMenu("ResIDからロード")]
		public override void Load()
		{
			if( !string.IsNullOrEmpty(_resourceID))
			{
				var sprite = GetComponent<UISprite>();
				SAResourceManager.SetSprite(_resourceID,loadCompleteCallback,sprite, updateDimension);
			}
			else
			{
				LoadComplete();
			}
		}

		/// <summary>
		/// resID and result are ignored, so any completion marks the loader as loaded.
		/// </summary>
		void loadCompleteCallback(string resID, object result)
		{
			LoadComplete();
		}
	}
}
