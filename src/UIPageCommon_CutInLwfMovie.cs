/*
 * Cut-in movie page that holds its LWF object and closes through the base movie page.
 */
using UnityEngine;

/// <summary>
/// カットインの演出 (RES_ID_UIPageCommon_CutInLwfMovie)
/// </summary>
public class UIPageCommon_CutInLwfMovie : UIPageCommon_MGLwfMovie
{
	[SerializeField]
	private LwfObject_CutIn _lwfObject;
}
