using UnityEngine;

/// <summary>
/// ラベルのリンク ([url=...]) が押されたら、その URL をコールバックに渡す
/// </summary>
public class SAUtil_ClickLabelCallback : MonoBehaviour
{
	public delegate void ClickLabelCallback(string url);

	/// <summary>リンクが押された時に呼ぶ</summary>
	public ClickLabelCallback _callback;

	/// <summary>
	/// 押された (NGUI の OnClick)
	/// </summary>
	void OnClick()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null || _callback == null)
		{
			return;
		}
		string url = label.GetUrlAtPosition(UICamera.lastWorldPosition);
		if (!string.IsNullOrEmpty(url))
		{
			_callback(url);
		}
	}
}
