/*
 * Soul-burst start movie page that holds its LWF object and closes through the base movie page.
 */
using UnityEngine;

/// <summary>
/// ソウルバースト発動の演出 (RES_ID_UIPAGECOMMON_SOULBURST_START_MOVIE)
/// </summary>
public class UIPageCommon_SoulBurst_Start_Movie : UIPageCommon_MGLwfMovie
{
	[SerializeField]
	private LwfObject_SoulBurst_Start _lwfObject;
}
