/*
 * Holds a public reference to the parent summary-cell icons component on the leader button.
 */
using UnityEngine;
using WeldaNex;

public class UIObjCharaFormation_bt_Leader : SACustomBehaviour
{
	public UIObjCharaFormation_CharaSummaryCell_Icons	_parent;
}
