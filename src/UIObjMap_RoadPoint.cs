/*
 * Delays a road point's Animator: SetData converts the base to seconds and Update counts it down,
 * enabling the Animator once it drops below zero.
 */
using UnityEngine;
using System;
using WeldaNex;

public class UIObjMap_RoadPoint : SACustomBehaviour
{
    [SerializeField]
    private UISprite _sprPoint;

    private Action _action = null;

    private float _waitTime = -1.0f;

    public void SetData(float waitTimeBase, Action action = null)
    {
        // e.g. base 5 gives 0.5 + 1 = 1.5 s with the sprite hidden; base 0 enables on the first
        // frame, and a negative base never does.
        _waitTime = waitTimeBase * 0.1f;

        _action = action;

        if (_waitTime > 0.0f)
        {
            ++_waitTime;
            _sprPoint.alpha = 0.0f;
        }
    }

    void Update()
    {
        if (_waitTime >= 0.0f)
        {
            _waitTime -= Time.deltaTime;

            if (_waitTime < 0.0f)
            {
                GetComponent<Animator>().enabled = true;
            }
        }
    }

    public void showTarget()
    {
        if (_action != null)
        {
            _action();
        }
    }
}
