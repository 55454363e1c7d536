/*
 * Page indicator cell that shows its highlight sprite only while active.
 */
using UnityEngine;

public class UIObjCommon_PagerCell : AppCustomBehaviour
{
	[SerializeField]
	private UISprite _sprOn;

	public void setState(bool isActive)
	{
		_sprOn.gameObject.SetActive(isActive);
	}
}
