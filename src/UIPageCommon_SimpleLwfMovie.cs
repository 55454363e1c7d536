using UnityEngine;

/// <summary>
/// 名前を指定する汎用の演出 (SAStackManager の lwfName) (RES_ID_UIPageCommon_SimpleLwfMovie)
/// </summary>
public class UIPageCommon_SimpleLwfMovie : UIPageCommon_MGLwfMovie
{
	[SerializeField]
	private LwfObj_SimpleMovie _lwfObject;
}
