/*
 * Battle-start movie page that holds its LWF object and closes through the base movie page.
 */
using UnityEngine;

/// <summary>
/// 戦闘開始の演出 (RES_ID_UIPageCommon_BattleStartLwfMovie)
/// </summary>
public class UIPageCommon_BattleStartLwfMovie : UIPageCommon_MGLwfMovie
{
	[SerializeField]
	private LwfObject_BattleStart _lwfObject;
}
