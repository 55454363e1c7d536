// Stands in for NGUI's value controls: UIInput (text typed by UICamera's `input` command, then submitted),
// UIPopupList (a list of items, one of them the value) and UISlider (a value from 0 to 1). Each keeps its
// value and runs onChange when it changes (and UIInput onSubmit when submitted), with `current` set.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (mValue == value) return;
			mValue = value;
			Run(onChange);
		}
	}

	/// <summary>入力を確定する</summary>
	internal void Submit() { Run(onSubmit); }

	void Run(List<EventDelegate> list)
	{
		var previous = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = previous; }
	}
}

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			var previous = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = previous; }
		}
	}

	/// <summary>項目を空にする</summary>
	public void Clear() { items.Clear(); }

	/// <summary>値が無ければ最初の項目を選ぶ</summary>
	void Start()
	{
		if (string.IsNullOrEmpty(mSelectedItem) && items.Count > 0) value = items[0];
	}
}

public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			value = Mathf.Clamp01(value);
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}
}
