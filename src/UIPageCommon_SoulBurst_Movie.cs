/*
 * Soul-burst movie page that holds its LWF object and closes through the base movie page.
 */
using UnityEngine;

/// <summary>
/// ソウルバーストの演出 (RES_ID_UIPAGECOMMON_SOULBURST_MOVIE)
/// </summary>
public class UIPageCommon_SoulBurst_Movie : UIPageCommon_MGLwfMovie
{
	[SerializeField]
	private LwfObject_SoulBurst _lwfObject;
}
