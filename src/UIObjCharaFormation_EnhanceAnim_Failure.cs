/*
 * Passes the failure animation's events on to the owning equipment-select page; setParent must be
 * called before either event fires.
 */
using UnityEngine;

public class UIObjCharaFormation_EnhanceAnim_Failure : AppCustomBehaviour
{
	private	UIPageCharaEquipment_Select		_objParent;
	
	// アニメーションで呼ばれるメソッド
	public void showResult()
	{
		_objParent.showResult();
	}
	
	// アニメーションで呼ばれるメソッド
	public void finish()
	{
		_objParent.finishResult();
	}
	
	public void setParent( UIPageCharaEquipment_Select obj )
	{
		_objParent = obj;
	}
}
