/*
 * Tracks the looping enhance animation: switchLoop, called from the animation, marks the loop as
 * reached and asks the parent page to play the result only if setResponce was called before it.
 */
using UnityEngine;

public class UIObjCharaFormation_EnhanceAnim_Loop_Circle : AppCustomBehaviour
{
	private	UIPageCharaEquipment_Select		_objParent;
	private			bool				_isLoop;
	private			bool				_isResponce;
	
	public void setParent( UIPageCharaEquipment_Select obj )
	{
		_objParent = obj;
	}
	
	public void startLoop()
	{
		// Resets both flags so that a response from an earlier run cannot trigger playResult.
		_isLoop = false;
		_isResponce = false;
		gameObject.SetActive( true );
	}

	public void setResponce()
	{
		_isResponce = true;
	}

	// アニメーションから呼ばれる
	public void switchLoop()
	{
		_isLoop = true;
		if ( _isResponce )
		{
			_objParent.playResult();
		}
	}
	
	public bool isLoop()
	{
		return _isLoop;
	}
}
