// Stands in for NGUI's Localization: the known languages are the columns of the Localization text resource
// (a CSV whose first line is "KEY,language,language..."), the chosen one is kept in PlayerPrefs.
using UnityEngine;

public static class Localization
{
	const string PREFS_KEY = "Language";
	static string[] mLanguages;
	static bool mLoaded;

	/// <summary>Localization.csv の言語 (無ければ null)</summary>
	public static string[] knownLanguages
	{
		get
		{
			if (!mLoaded)
			{
				mLoaded = true;
				var asset = Resources.Load<TextAsset>("Localization");
				var header = asset == null ? "" : asset.text.Split('\n')[0].Trim();
				var columns = header.Split(',');
				if (columns.Length > 1)
				{
					mLanguages = new string[columns.Length - 1];
					for (int i = 1; i < columns.Length; i++) mLanguages[i - 1] = columns[i].Trim().Trim('"');
				}
			}
			return mLanguages;
		}
	}

	public static string language
	{
		get
		{
			var languages = knownLanguages;
			return PlayerPrefs.GetString(PREFS_KEY, languages != null ? languages[0] : "");
		}
		set { PlayerPrefs.SetString(PREFS_KEY, value ?? ""); }
	}
}
