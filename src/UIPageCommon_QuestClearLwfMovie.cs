/*
 * Quest-clear movie page that holds its LWF object and closes through the base movie page.
 */
using UnityEngine;

/// <summary>
/// クエストクリアの演出 (RES_ID_UIPageCommon_QuestClearLwfMovie)
/// </summary>
public class UIPageCommon_QuestClearLwfMovie : UIPageCommon_MGLwfMovie
{
	[SerializeField]
	private LwfObject_QuestClear _lwfObject;
}
