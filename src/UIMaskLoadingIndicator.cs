/*
 * Shows or hides the loading indicator object from one static switch. Every instance compares its
 * object with the shared flag each frame, so setting IsLoadIndicatorEnable once affects all of
 * them.
 */
using UnityEngine;

/// <summary>
/// 読み込み中のマスクとインジケータ
/// </summary>
public class UIMaskLoadingIndicator : MonoBehaviour
{
	/// <summary>
	/// Static, so the setting is shared by every instance and outlives any single page.
	/// </summary>
	private static bool _isLoadIndicatorEnable = true;

	[SerializeField] private GameObject _objIndicator;

	/// <summary>
	/// 読み込み中のインジケータを出すか (自前で進捗を出す画面では false にする)
	/// </summary>
	public static bool IsLoadIndicatorEnable
	{
		get { return _isLoadIndicatorEnable; }
		set { _isLoadIndicatorEnable = value; }
	}

	void Update()
	{
		// SetActive is only called when the state differs, so frames with no change do no work.
		if (_objIndicator.activeSelf != _isLoadIndicatorEnable)
		{
			_objIndicator.SetActive(_isLoadIndicatorEnable);
		}
	}
}
