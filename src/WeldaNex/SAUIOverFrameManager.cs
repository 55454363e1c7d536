/*
 * Extends the page manager so that, in Start, it instantiates every over-frame prefab listed by
 * the screen on the same object and registers itself as their owner. IDs that fail to load, or
 * whose prefab lacks a SAUIContentBase, are skipped.
 */
using UnityEngine;

namespace WeldaNex
{
	/// <summary>
	/// ページの枠の上に出すもの (SAUIOverFrameBase) を持つページ管理
	/// </summary>
	public class SAUIOverFrameManager : SAUIContentManager
	{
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
					SAUIContentBase content = prefab == null ? null : CreateContentWork(prefab, CacheTransform).GetComponent<SAUIContentBase>();
					if (content != null)
					{
						content.SetupContent(this, null);
					}
				});
			}
		}
	}
}
