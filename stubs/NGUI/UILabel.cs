// Stands in for NGUI's UILabel: the text, its colours and its overflow. Nothing is drawn; with
// Overflow.ResizeHeight the height follows the text (lines of fontSize, a full-width character as wide as
// fontSize, a half-width one half as wide). A link ([url=...]) is found by its line: the lines of fontSize
// go down from the label's position.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] int mFontSize = 20;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }

	public override int height
	{
		get { return mOverflow == Overflow.ResizeHeight ? TextHeight() : base.height; }
		set { base.height = value; }
	}

	/// <summary>位置 (ワールド座標) の行にあるリンク [url=...] の url (無ければ null)</summary>
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		var lines = mText.Split('\n');
		int line = Mathf.FloorToInt((transform.position.y - worldPos.y) / Mathf.Max(1, mFontSize));
		if (line < 0 || line >= lines.Length) return null;
		var match = Regex.Match(lines[line], @"\[url=([^\]]*)\]");
		return match.Success ? match.Groups[1].Value : null;
	}

	/// <summary>リンク url のある行の中ほどの位置 (ワールド座標、無ければ null)</summary>
	internal Vector3? UrlPosition(string url)
	{
		int line = System.Array.FindIndex(mText.Split('\n'), l => l.Contains("[url=" + url + "]"));
		if (line < 0) return null;
		return transform.position - new Vector3(0f, (line + 0.5f) * Mathf.Max(1, mFontSize), 0f);
	}

	/// <summary>幅 width に折り返した時のテキストの高さ</summary>
	int TextHeight()
	{
		int lines = 0;
		foreach (var line in mText.Split('\n'))
		{
			float w = 0f;
			foreach (var c in line) w += c < 0x100 || (c >= 0xff61 && c <= 0xff9f) ? mFontSize * 0.5f : mFontSize;
			lines += Mathf.Max(1, Mathf.CeilToInt(w / Mathf.Max(1, width)));
		}
		return lines * mFontSize;
	}
}
