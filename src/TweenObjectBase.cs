/*
 * Drives one object's open or close tween, with subclasses supplying the actual motion. Awake
 * registers the object with the TweenObjectController on the same GameObject. open and close start
 * their tween after a delay, and Update advances a timer in scaled or unscaled time while calling
 * the subclass hook for the current state. When the duration is reached, the object returns to
 * Stay, raises the tween's end event and sets isFinish, which the controller polls.
 */
using UnityEngine;
using WeldaNex;

[RequireComponent( typeof( TweenObjectController ) )]
public abstract class TweenObjectBase : SACustomBehaviour
{
	[SerializeField]
	private bool _isAffectedTimeScale = false;
	public bool isAffectedTimeScale
	{
		set { _isAffectedTimeScale = value; }
	}

	[SerializeField]
	private bool _isCompensationTime = false;
	public bool isCompensationTime
	{
		set { _isCompensationTime = value; }
	}

	[SerializeField]
	private TweenData openData;
	public TweenData OpenData
	{
		set { openData = value; }
	}

	[SerializeField]
	private float openDelay;

	[SerializeField]
	private TweenData closeData;
	public TweenData CloseData
	{
		set { closeData = value; }
	}

	[SerializeField]
	private float closeDelay;

	[HideInInspector]
	public bool isFinish = false;

	protected float timeCount;
	private bool trigger;
	protected TweenData playData;
	private TweenState nowState;
	protected Transform target;

	public void init()
	{
		timeCount = 0;
		trigger = false;
		playInit();
		nowState = TweenState.Stay;
		isFinish = false;
	}

	public void open()
	{
		// Invoke looks the method up by its string name, so renaming openStart or closeStart
		// silently stops the tween. isFinish is cleared right away so the controller does not
		// treat the object as finished during the delay.
		this.Invoke( "openStart", openDelay );
		isFinish = false;
	}

	private void openStart()
	{
		timeCount = 0;
		nowState = TweenState.Open;
		playData = openData;
		trigger = true;
		startEvent();
	}

	public void close()
	{
		this.Invoke( "closeStart", closeDelay );
		isFinish = false;
	}

	private void closeStart()
	{
		timeCount = 0;
		nowState = TweenState.Close;
		playData = closeData;
		trigger = true;
		startEvent();
	}

	protected abstract void startEvent();

	public void Awake()
	{

		this.GetComponent<TweenObjectController>().addTweenObject( this );
		target = GetComponent<Transform>();
		playInit();
	}

	public void Update()
	{
		if( trigger ){
			if( _isAffectedTimeScale ){
				timeCount += Time.deltaTime;
			}else{
				timeCount += Time.unscaledDeltaTime;
			}
			// With compensation on, the final frame is clamped to exactly EaseTime so the hook
			// draws the end pose; otherwise timeCount may overshoot slightly.
			if( timeCount >= playData.EaseTime ){
				
				if( _isCompensationTime ){
					timeCount = playData.EaseTime;
				}
				trigger = false;
			}
			switch( nowState ){
				case TweenState.Open:
					playOpen();
					break;
				case TweenState.Close:
					playClose();
					break;
				case TweenState.Stay:
					playStay();
					break;
			}
			// The play hook has already run once with the final time before the state falls back
			// to Stay.
			if( !trigger ){
				nowState = TweenState.Stay;
				playData.onTweenEnd.Invoke();
				isFinish = true;
			}
		}
	}

	protected abstract void playInit();

	protected abstract void playOpen();

	protected abstract void playClose();

	protected abstract void playStay();
}
