/*
 * Forwards parent, start, response and state calls to the Loop_Circle component on the circle
 * object, so callers only deal with this outer object.
 */
using UnityEngine;

public class UIObjCharaFormation_EnhanceAnim_Loop : AppCustomBehaviour
{
	[SerializeField]	private	GameObject		_objCircle;
	
	public void setParent( UIPageCharaEquipment_Select obj )
	{
		_objCircle.GetComponent<UIObjCharaFormation_EnhanceAnim_Loop_Circle>().setParent( obj );
	}
	
	public void startLoop()
	{
		// Activates the outer object here, because the circle's startLoop activates only the
		// circle itself.
		gameObject.SetActive( true );
		_objCircle.GetComponent<UIObjCharaFormation_EnhanceAnim_Loop_Circle>().startLoop();
	}
	
	public void setResponce()
	{
		_objCircle.GetComponent<UIObjCharaFormation_EnhanceAnim_Loop_Circle>().setResponce();
	}
	
	public bool isLoop()
	{
		return _objCircle.GetComponent<UIObjCharaFormation_EnhanceAnim_Loop_Circle>().isLoop();
	}
}
