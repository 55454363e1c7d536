/*
 * Checks text against a fixed word list through a lazily created single instance. Both the input
 * and each listed word are normalized, then matched as substrings.
 */
using System.Text;

/// <summary>
/// 文字列のチェック (NGワード)
/// </summary>
public class StringManager
{
	// 使用できない言葉 (比較は正規化した文字列で行う)
	private static readonly string[] NG_WORD_LIST = {
		"死ね",
		"しね",
		"殺す",
		"ころす",
		"バカ",
		"ばか",
		"アホ",
		"あほ",
		"fuck",
		"shit",
		"運営",
		"公式",
	};

	private static StringManager _instance;

	public static StringManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new StringManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// NGワードを含むか
	/// </summary>
	public bool containsNGWord(string text)
	{
		// Null or empty text never matches.
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		string normalized = normalize(text);
		foreach (string ngWord in NG_WORD_LIST)
		{
			// Substring matching also flags longer words that contain a listed word.
			if (normalized.Contains(normalize(ngWord)))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 比較用に揃える (全角英数記号を半角に、英字を小文字に、空白を除く)
	/// </summary>
	private static string normalize(string text)
	{
		StringBuilder sb = new StringBuilder(text.Length);
		foreach (char c in text)
		{
			char ch = c;
			// Full-width U+FF01 to U+FF5E map onto ASCII 0x21 to 0x7E. For example, full-width A
			// (U+FF21) minus 0xFEE0 gives 0x41 'A', which then becomes 'a'.
			if (ch >= '\uFF01' && ch <= '\uFF5E')
			{
				ch = (char)(ch - 0xFEE0);
			}
			// Removes all whitespace, including the full-width space, so spaced-out words still
			// match.
			if (char.IsWhiteSpace(ch))
			{
				continue;
			}
			// Kana are not converted, so hiragana and katakana spellings are listed separately.
			sb.Append(char.ToLowerInvariant(ch));
		}
		return sb.ToString();
	}
}
