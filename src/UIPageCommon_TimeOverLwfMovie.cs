/*
 * Time-over effect page that adds only a serialized LwfObject_TimeOver reference to its movie
 * base.
 */
using UnityEngine;

/// <summary>
/// 時間切れの演出 (RES_ID_UIPageCommon_TimeOverLwfMovie)
/// </summary>
public class UIPageCommon_TimeOverLwfMovie : UIPageCommon_MGLwfMovie
{
	[SerializeField]
	private LwfObject_TimeOver _lwfObject;
}
