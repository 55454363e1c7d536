/*
 * Grows the attached label's width from 0 toward stertEnd over playTime seconds, one step per
 * frame. Play resets the timer and starts the coroutine.
 */
using UnityEngine;
using System.Collections;

public class UIObjCommon_StringEffect : MonoBehaviour {
	public float stertNum ;
	public float stertEnd = 80f;
	public float playTime = 1;
	private float _nawTime = 1f;
	private UILabel _label;
	// Use this for initialization
	void Start () {
		_label = this.gameObject.GetComponent<UILabel>();
	}

	public void ReSetEffect()
	{
		_nawTime = playTime;
	}

	public void Play()
	{
		_nawTime = playTime;
		StartCoroutine(PlayEffect());
	}

	public void RePlay()
	{
	}

	IEnumerator PlayEffect()
	{
		float time = 0;
		while(time  < (_nawTime))
		{
			int width = 0;
			_nawTime -= Time.deltaTime;
			// The fraction of playTime that has elapsed scales stertEnd. With playTime 1 and
			// stertEnd 80, half a second gives width 40.
			width = (int)(stertEnd * ((playTime - _nawTime) / playTime));
			_label.width = width;
			yield return 0;
		}
	}
}
