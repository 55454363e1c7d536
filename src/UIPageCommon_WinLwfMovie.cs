using UnityEngine;

/// <summary>
/// ウェーブ勝利の演出 (RES_ID_UIPageCommon_WinLwfMovie)
/// </summary>
public class UIPageCommon_WinLwfMovie : UIPageCommon_MGLwfMovie
{
	[SerializeField]
	private LwfObject_Win _lwfObject;
}
