/*
 * Screen whose initialization only marks itself complete.
 */
using UnityEngine;

public class UIScreenTutorialMap : WeldaNex.SAUIScreenBase {

	protected override void UIInit ()
	{
        SetInitComplete();
	}
}
