/*
 * Fills one status row with an icon sprite, a value and an optional bonus. It has two forms: one
 * formats numbers with a unit, and one shows strings that are already formatted.
 */
using UnityEngine;

/// <summary>
/// キャラクターのステータス情報表示
/// </summary>
public class UIObjCommon_StatusInfoCell : AppCustomBehaviour
{
	[SerializeField]
	private UISprite _sprTitle;
	[SerializeField]
	private UILabel _labelValue;
	[SerializeField]
	private UILabel _labelBuff;


	public void SetData( string strTitle, string strUnit, int value, int buff = 0 )
	{
		_sprTitle.spriteName = strTitle;
		_labelValue.text = value.ToString() + strUnit;
		// A zero buff leaves the bonus label empty. Otherwise the unit is repeated after the
		// bonus, so value 12, buff 3 and unit "%" show "12%" and "+3%".
		_labelBuff.text = ( buff == 0 ) ? string.Empty : "+" + buff.ToString() + strUnit;
	}

	public void SetData( string strTitle, string strValue, string strBuff = "" )
	{
		_sprTitle.spriteName = strTitle;
		_labelValue.text = strValue;
		_labelBuff.text = strBuff;
	}
}
