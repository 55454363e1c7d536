/*
 * Boss-battle movie page that holds its LWF object and closes through the base movie page.
 */
using UnityEngine;

/// <summary>
/// ボス戦開始の演出 (RES_ID_UIPageCommon_BossBattleLwfMovie)
/// </summary>
public class UIPageCommon_BossBattleLwfMovie : UIPageCommon_MGLwfMovie
{
	[SerializeField]
	private LwfObject_BossBattle _lwfObject;
}
