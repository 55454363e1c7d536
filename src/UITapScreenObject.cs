/*
 * Shows OnPressObject while this object is pressed and hides it on release, when one is assigned.
 */
using UnityEngine;

public class UITapScreenObject : MonoBehaviour {

	// タッチしてる間表示するオブジェクト
	[SerializeField] GameObject OnPressObject;

	void OnPress( bool isDown ){
		if( OnPressObject ){
			OnPressObject.SetActive(isDown);
		}
	}

}
