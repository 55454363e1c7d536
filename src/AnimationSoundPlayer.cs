using UnityEngine;

public class AnimationSoundPlayer : WeldaNex.SACustomBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void playSound (string resId)
	{
		WeldaNex.SAAudioManager.Play (resId, false, 2f);
	}
}
