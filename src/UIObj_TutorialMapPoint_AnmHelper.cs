/*
 * Entry point for an animation event: finishAnimation runs the EventDelegate assigned in the
 * inspector.
 */
using UnityEngine;

public class UIObj_TutorialMapPoint_AnmHelper : WeldaNex.SACustomBehaviour
{
    [SerializeField]
    EventDelegate _finishAnimation;

    void finishAnimation()
    {
        _finishAnimation.Execute();
	}

}
