/*
 * Holds the serializable settings for one tween: ease type, a duration in seconds that defaults to
 * 0.1, and an event raised when the tween ends. The copy constructor shares the same UnityEvent
 * instance rather than duplicating it.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class TweenData
{
	[SerializeField]
	private TweenCalculationFormula.EaseType easeType = TweenCalculationFormula.EaseType.linear;
	public TweenCalculationFormula.EaseType EaseType
	{
		get{ return easeType; }
		set{ easeType = value; }
	}

	[SerializeField]
	private float easeTime = 0.1f;
	public float EaseTime
	{
		get{ return easeTime; }
		set{ easeTime = value; }
	}

	[SerializeField]
	private UnityEvent _onTweenEnd;
	public UnityEvent onTweenEnd
	{
		get { return _onTweenEnd; }
		set { _onTweenEnd = value; }
	}

	public TweenData(){
	}

	public TweenData(TweenData original){
		this.easeType = original.easeType;
		this.easeTime = original.easeTime;
		this._onTweenEnd = original._onTweenEnd;
	}
}
