using System.Text;

/// <summary>
/// ページ共通の入力文字列の処理 (文字数の制限・使えない文字やNGワードの扱い)
/// </summary>
public static class UIPageCommon_Manager
{
	/// <summary>
	/// 文字数を maxLength までにする
	/// </summary>
	public static string CheckSetWord(string word, int maxLength)
	{
		if (word == null)
		{
			return string.Empty;
		}
		return (word.Length > maxLength) ? word.Substring(0, maxLength) : word;
	}

	/// <summary>
	/// 入力の確定: 空・空白のみ・NGワードを含む時は元の文字列 (defaultWord) に戻し、文字数を maxLength までにする
	/// </summary>
	public static string CheckSetWord(string word, string defaultWord, int maxLength)
	{
		if (string.IsNullOrEmpty(word) || word.Trim().Length == 0 || StringManager.Instance.containsNGWord(word))
		{
			return defaultWord;
		}
		return CheckSetWord(word, maxLength);
	}

	/// <summary>
	/// 入力中: 使えない文字 (改行などの制御文字・絵文字) を除き、文字数を maxLength までにする
	/// </summary>
	public static string CheckNGWord(string word, int maxLength)
	{
		if (word == null)
		{
			return string.Empty;
		}
		StringBuilder sb = new StringBuilder(word.Length);
		foreach (char c in word)
		{
			if (char.IsControl(c) || char.IsSurrogate(c))
			{
				continue;
			}
			sb.Append(c);
		}
		return CheckSetWord(sb.ToString(), maxLength);
	}
}
