/*
 * Writes sale figures into three labels: a plain total and two "count/max" pairs, such as 3 and 10
 * giving "3/10".
 */
using UnityEngine;
using WeldaNex;

public class UISaleObj_LabelList : SACustomBehaviour
{
	[SerializeField] private UILabel _tatalPriceNum;
	[SerializeField] private UILabel _selectCountNum;
	[SerializeField] private UILabel _ownedNum;

	public void SetTatalPriceNum(int num)
	{
		_tatalPriceNum.text = string.Empty + num;
	}

	public void SetSelectCountNum(int num, int maxNum)
	{
		_selectCountNum.text = num + "/" + maxNum;
	}

	public void SetOwnedNum(int num, int maxNum)
	{
		_ownedNum.text = num + "/" + maxNum;
	}
}
