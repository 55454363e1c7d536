/*
 * Keeps a group of tween objects in step through one state value. Setting PlayState makes the next
 * Update pass the new state to every registered tween as init, open or close. Once all tweens
 * report finished, the controller returns itself to Stay.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;
using System;

public class TweenObjectController : SACustomBehaviour
{
    [SerializeField]
    private TweenState playState;
    public TweenState currentState = TweenState.None;
    public TweenState PlayState
    {
        get { return playState; }
        set
        {
            if ( playState != value ) {
                playState = value;
            }
        }
    }

    private Action<TweenState> stateChangeEvent;

    public void addStateChangeEvent(Action<TweenState> stateChangeEvent)
    {
        this.stateChangeEvent += stateChangeEvent;
    }

    private bool _isInit;
    public bool IsInit { get { return _isInit; } }

    [HideInInspector]
    public List<TweenObjectBase> tweenObjects = new List<TweenObjectBase>();

    public void addTweenObject(TweenObjectBase tweenObject)
    {
        tweenObjects.Add( tweenObject );
    }

    //ゲーム開始時の初期化処理
    public void Start()
    {
        // Plain assignment replaces any handlers added through addStateChangeEvent before Start
        // ran.
        stateChangeEvent = stateValue =>
        {
            switch( stateValue ) {
                case TweenState.Init:
                    foreach(var tweenObject in tweenObjects ){
                        tweenObject.init();
                    }
                    break;
                case TweenState.Open:
                    foreach(var tweenObject in tweenObjects ){
                        tweenObject.open();
                    }
                    break;
                case TweenState.Close:
                    foreach(var tweenObject in tweenObjects ){
                        tweenObject.close();
                    }
                    break;
                default:
                    break;
            }
        };
        // Because the starting state is copied here, the state set in the inspector is not
        // dispatched on the first Update.
        currentState = playState;
        _isInit = true;
    }

    //フレーム毎の処理
    public void Update()
    {
        if (playState != currentState) {
            stateChangeEvent( playState );
            currentState = playState;
        }

        // An empty tween list counts as finished, so with no tweens any state other than Stay
        // flips back to Stay on the same frame. The Stay dispatch does nothing in the built-in
        // handler.
        if (PlayState != TweenState.Stay && isAllTweenFinish()) {
            PlayState = TweenState.Stay;
            currentState = playState;
            stateChangeEvent(playState);
        }
    }

    private bool isAllTweenFinish()
    {
        foreach (var tweenObject in tweenObjects) {
            if (!tweenObject.isFinish) {
                return false;
            }
        }
        return true;
    }
}
