/*
 * Fixed UI colours: label colours for enabled and disabled buttons, and outline colours per button
 * kind. GetOutLineColor maps a COLOR value to its outline. Unity Color channels run 0–1, so 0.706
 * is about 180 of 255.
 */
using UnityEngine;

/// <summary>
/// UIで使う色の一覧 (ボタンの文字色・縁取り色)
/// </summary>
public static class COLOR_CODE_LIST
{
	/// <summary>
	/// ボタンの色 (縁取りの色の種類)
	/// </summary>
	public enum COLOR
	{
		BLUE,
		PINK,
		ORANGE,
		/// <summary>
		/// Pairs with the selected-tab outline, while ORANGE pairs with the plain tab outline.
		/// </summary>
		ORANGE_NEW_TAB,
	}

	/// <summary>ボタン文字 (押せる時)</summary>
	public static readonly Color LABEL_CENTER_ON = new Color(1f, 1f, 1f, 1f);
	/// <summary>ボタン文字 (押せない時)</summary>
	public static readonly Color LABEL_CENTER_OFF = new Color(0.706f, 0.706f, 0.706f, 1f);

	/// <summary>青ボタンの縁取り (押せる時)</summary>
	public static readonly Color BLUE_BUTTON_LABEL_OUT_LINE_ON = new Color(0.043f, 0.235f, 0.549f, 1f);
	/// <summary>青ボタンの縁取り (押せない時)</summary>
	public static readonly Color BLUE_BUTTON_LABEL_OUT_LINE_OFF = new Color(0.275f, 0.275f, 0.275f, 1f);

	/// <summary>ピンクボタンの縁取り (押せる時)</summary>
	public static readonly Color PINK_BUTTON_LABEL_OUT_LINE_ON = new Color(0.549f, 0.043f, 0.275f, 1f);
	/// <summary>ピンクボタンの縁取り (押せない時)</summary>
	public static readonly Color PINK_BUTTON_LABEL_OUT_LINE_OFF = new Color(0.275f, 0.275f, 0.275f, 1f);

	/// <summary>オレンジボタン (タブ) の縁取り</summary>
	public static readonly Color ORANGE_BUTTON_LABEL_OUT_LINE = new Color(0.549f, 0.235f, 0.043f, 1f);
	/// <summary>選択中のタブの縁取り</summary>
	public static readonly Color ORANGE_NEW_TAB_BUTTON_LABEL_OUT_LINE = new Color(0.706f, 0.314f, 0f, 1f);

	/// <summary>
	/// ボタンの色に合う縁取りの色
	/// </summary>
	public static Color GetOutLineColor(COLOR color)
	{
		// Only enabled outlines are returned; the _OFF colours must be read directly. BLUE, and
		// any value outside the enum, falls to the default, e.g. (COLOR)7 gives the blue outline.
		switch (color)
		{
		case COLOR.PINK:
			return PINK_BUTTON_LABEL_OUT_LINE_ON;
		// Orange has a single outline with no enabled and disabled pair.
		case COLOR.ORANGE:
			return ORANGE_BUTTON_LABEL_OUT_LINE;
		case COLOR.ORANGE_NEW_TAB:
			return ORANGE_NEW_TAB_BUTTON_LABEL_OUT_LINE;
		default:
			return BLUE_BUTTON_LABEL_OUT_LINE_ON;
		}
	}
}
