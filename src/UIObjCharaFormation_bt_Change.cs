/*
 * Holds a character summary in a public field on the change button object.
 */
using UnityEngine;
using WeldaNex;

public class UIObjCharaFormation_bt_Change : SACustomBehaviour
{
	public UIObjCommon_DeckInfo.CharaSummary _CharaSummery;
}
