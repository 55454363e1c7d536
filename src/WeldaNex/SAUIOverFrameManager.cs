using UnityEngine;

namespace WeldaNex
{
	/// <summary>
	/// ページの枠の上に出すもの (SAUIOverFrameBase) と、その上に開くページを持つページ管理
	/// </summary>
	public class SAUIOverFrameManager : SAUIContentManager
	{
		private Transform _overFrameRoot;

		private void Start()
		{
			SAUIScreenBase screen = GetComponent<SAUIScreenBase>();
			if (screen == null || screen.OverFrameResourceIDs == null)
			{
				return;
			}
			foreach (string resID in screen.OverFrameResourceIDs)
			{
				SAResourceManager.GetObject(resID, typeof(GameObject), (id, result) => {
					GameObject prefab = result as GameObject;
					SAUIContentBase content = prefab == null ? null : CreateWork(prefab, CacheTransform).GetComponent<SAUIContentBase>();
					if (content != null)
					{
						content.SetupContent(this, null);
					}
				});
			}
		}

		/// <summary>
		/// 枠の上にページを開く (今のページの上に積む)
		/// </summary>
		public bool PageOpenOverFrame(string resID)
		{
			if (_overFrameRoot == null)
			{
				_overFrameRoot = new GameObject("OverFrame").transform;
				_overFrameRoot.SetParent(CacheTransform, false);
			}
			return OpenRequest(resID, null, true, _overFrameRoot);
		}
	}
}
