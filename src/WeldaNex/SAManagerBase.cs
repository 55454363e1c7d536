/*
 * Gives each manager component type a static Instance. It points at the most recently awakened
 * object of that type and is cleared only when that same object is destroyed.
 */
using UnityEngine;

namespace WeldaNex
{
	/// <summary>
	/// マネージャの基底: シーンに1つだけ置くコンポーネント
	/// </summary>
	public abstract class SAManagerBase<T> : MonoBehaviour where T : SAManagerBase<T>
	{
		private static T _instance;

		public static T Instance
		{
			get { return _instance; }
		}

		protected virtual void Awake()
		{
			_instance = (T)this;
		}

		protected virtual void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}
	}
}
