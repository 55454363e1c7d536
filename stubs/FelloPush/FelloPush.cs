// Stand-in for the Fello push-notification plug-in (FelloPush, a component of the boot scene): no push
// server is reached. It prints what it would do and keeps whether notifications are on.
using UnityEngine;

public class FelloPush : MonoBehaviour
{
	bool notificationsEnabled = true;

	public void SetNotificationsEnabled(bool enabled)
	{
		notificationsEnabled = enabled;
		Debug.Log("FelloPush: notifications " + (notificationsEnabled ? "on" : "off"));
	}
}
