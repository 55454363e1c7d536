/*
 * Binds a toggle to the stored all-notifications preference. Start copies the saved value into the
 * toggle, then one frame later registers setAllNotificationSetting as its change handler. That
 * handler writes the new value back, saves PlayerPrefs, switches device push through a FelloPush
 * found in the scene and calls appointomentNotification on LocalPush. Each frame, the toggle group
 * is hidden and a busy label shown while LocalPush reports isBusy.
 */
using WeldaNex;
using UnityEngine;

public class UIObjOption_PushSettings : MonoBehaviour
{
	public UILabel			iOS_CautionText;
	public GameObject		toggleParent;
	public UILabel			busyText;
	public UIToggle			allNotificationsSettingToggle;

	private UIWidget		widget;
	private FelloPush		pushObject;

	// =========================================================================
	// Properties
	// =========================================================================
	private	FelloPush PushObject
	{
		get
		{
			// The FelloPush is looked up on first use and cached; while none is found, each access
			// searches the scene again.
			if( pushObject==null )
			{ pushObject=FindObjectOfType<FelloPush>(); }
			return pushObject;
		}
	}
	
	// =========================================================================
	// Function
	// =========================================================================
	public void Start()
	{
		allNotificationsSettingToggle.value=AccountManager.isPlayAllNotification;
		StartCoroutine( coWaitAddEventDelegate() );
	}
	
	private System.Collections.IEnumerator coWaitAddEventDelegate()
	{
		// The handler is added one frame after Start assigns the saved value, so that assignment
		// happens before the handler is registered.
		yield return null;
		allNotificationsSettingToggle.onChange.Add( new EventDelegate(this,"setAllNotificationSetting") );
	}
	
	public void setAllNotificationSetting()
	{
		AccountManager.isPlayAllNotification=allNotificationsSettingToggle.value;
		PlayerPrefs.Save();

		// 端末プッシュ通知ON/OFF
		PushObject.SetNotificationsEnabled(AccountManager.isPlayAllNotification);
		SAManagerBase<LocalPush>.Instance.appointomentNotification();
	}
	
	public void Update()
	{
		// Exactly one of the toggle group and the busy label is active at a time.
		toggleParent   .SetActive( !SAManagerBase<LocalPush>.Instance.isBusy );
		busyText	   .gameObject.SetActive(  SAManagerBase<LocalPush>.Instance.isBusy );
	}
}
