// Stands in for NGUI's UIButton and UIToggle. A click arrives as the OnClick message (UICamera's `click`
// command sends it): an enabled button sets UIButton.current and runs its onClick list; a toggle flips its
// value and runs onChange. The button's normal sprite and default colour go to the widget it carries.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mIsEnabled = true;
	[SerializeField] string mNormalSprite;
	[SerializeField] Color mDefaultColor = Color.white;

	/// <summary>押せるか: コンポーネントが有効で、無効にされておらず、コライダーがあればそれも有効</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled || !mIsEnabled) return false;
			var col = NGUITools.Find<Collider>(gameObject);
			return col == null || col.enabled;
		}
		set
		{
			mIsEnabled = value;
			var col = NGUITools.Find<Collider>(gameObject);
			if (col != null) col.enabled = value;
		}
	}

	/// <summary>通常時のスプライト名 (ボタンのスプライトに出す)</summary>
	public string normalSprite
	{
		get
		{
			if (mNormalSprite != null) return mNormalSprite;
			var sprite = NGUITools.Find<UISprite>(gameObject);
			return sprite != null ? sprite.spriteName : "";
		}
		set
		{
			mNormalSprite = value;
			var sprite = NGUITools.Find<UISprite>(gameObject);
			if (sprite != null) sprite.spriteName = value;
		}
	}

	/// <summary>通常時の色 (ボタンのウィジェットに出す)</summary>
	public Color defaultColor
	{
		get { return mDefaultColor; }
		set
		{
			mDefaultColor = value;
			var widget = NGUITools.Find<UIWidget>(gameObject);
			if (widget != null) widget.color = value;
		}
	}

	void OnClick()
	{
		if (!isEnabled) return;
		var previous = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = previous; }
	}
}

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}
}
