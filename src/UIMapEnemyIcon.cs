/*
 * Builds an icon resource ID from the given path, asks the resource manager to set it on this
 * object's UISprite, and hides the loading object once the callback runs.
 */
using UnityEngine;

public class UIMapEnemyIcon : MonoBehaviour
{
	[SerializeField]	GameObject _loadingObject;

	public void SetEnemyIcon( string filePath )
	{
		// The ID wraps the path, so a path of "123" requests "RES_ID_EN123_ICON".
		WeldaNex.SAResourceManager.SetSprite( "RES_ID_EN" + filePath + "_ICON", setImageCallback, GetComponent<UISprite>(), false );
	}
	void setImageCallback( string resID, object newObj )
	{
		_loadingObject.SetActive( false );
	}
}
