using UnityEngine;

/// <summary>
/// 敗北の演出 (RES_ID_UIPageCommon_LoseLwfMovie)
/// </summary>
public class UIPageCommon_LoseLwfMovie : UIPageCommon_MGLwfMovie
{
	[SerializeField]
	private LwfObject_Lose _lwfObject;
}
