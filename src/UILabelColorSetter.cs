/*
 * Keeps the outline (effect) color of the UILabel on the same GameObject in step with a chosen
 * color-list entry. The color is pushed to the label once in Awake and again each time
 * OutLineColor is set.
 */
using UnityEngine;

/// <summary>
/// ボタンの文字 (UILabel) の縁取り色を、ボタンの色に合わせて設定する
/// </summary>
[RequireComponent(typeof(UILabel))]
public class UILabelColorSetter : MonoBehaviour
{
	[SerializeField]
	private COLOR_CODE_LIST.COLOR _outLineColor = COLOR_CODE_LIST.COLOR.BLUE;

	/// <summary>縁取りの色 (設定するとラベルに反映する)</summary>
	public COLOR_CODE_LIST.COLOR OutLineColor
	{
		get { return _outLineColor; }
		set
		{
			_outLineColor = value;
			// Setting the property re-applies immediately, so a change at runtime shows without
			// waiting for a frame.
			apply();
		}
	}

	void Awake()
	{
		apply();
	}

	private void apply()
	{
		// The label is looked up on every apply rather than cached, so the property setter also
		// works if it runs before Awake.
		UILabel label = GetComponent<UILabel>();
		if (label != null)
		{
			label.effectColor = COLOR_CODE_LIST.GetOutLineColor(_outLineColor);
		}
	}
}
