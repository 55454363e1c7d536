// Stands in for NGUI's TypewriterEffect: it shows the text of the UILabel beside it a character at a time,
// charsPerSecond over Time.deltaTime; Finish shows it all at once and runs onFinished. Text written to the
// label while typing starts the typing again.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	string mFullText;
	string mShown;			// ラベルに書いた途中のテキスト
	float mCount;
	bool mTyping;

	UILabel label { get { return GetComponent<UILabel>(); } }

	void OnEnable() { ResetToBeginning(); }

	/// <summary>ラベルのテキストを始めから打ち直す</summary>
	public void ResetToBeginning()
	{
		var text = label.text;
		if (!mTyping || text != mShown) mFullText = text;
		mCount = 0f;
		mTyping = true;
		Show(0);
	}

	/// <summary>全部を出して終える</summary>
	public void Finish()
	{
		if (!mTyping) return;
		mTyping = false;
		if (label.text == mShown) label.text = mFullText;
		EventDelegate.Execute(onFinished);
	}

	void Update()
	{
		if (!mTyping) return;
		if (label.text != mShown) { mFullText = label.text; mCount = 0f; }
		mCount += charsPerSecond * Time.deltaTime;
		int n = Mathf.FloorToInt(mCount);
		if (n >= mFullText.Length) Finish();
		else Show(n);
	}

	void Show(int n)
	{
		mShown = mFullText.Substring(0, Mathf.Min(n, mFullText.Length));
		label.text = mShown;
	}
}
