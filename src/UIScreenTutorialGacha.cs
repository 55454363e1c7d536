/*
 * Screen whose initialization only marks itself complete.
 */
using UnityEngine;

public class UIScreenTutorialGacha : WeldaNex.SAUIScreenBase
{
	protected override void UIInit ()
	{
        SetInitComplete();
	}
	
}
