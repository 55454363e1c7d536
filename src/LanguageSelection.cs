using UnityEngine;

/// <summary>
/// This script allows you to easily create a drop-down list that will show a list of all available languages,
/// as well as switch between them at runtime.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Awake ()
	{
		mList = GetComponent<UIPopupList>();
		Refresh();
	}

	void Start ()
	{
		EventDelegate.Add(mList.onChange, delegate()
		{
			Localization.language = UIPopupList.current.value;
		});
	}

	/// <summary>
	/// Automatically refresh the list of languages.
	/// </summary>

	public void Refresh ()
	{
		if (mList != null && Localization.knownLanguages != null)
		{
			mList.items.Clear();

			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add(Localization.knownLanguages[i]);

			mList.value = Localization.language;
		}
	}
}
