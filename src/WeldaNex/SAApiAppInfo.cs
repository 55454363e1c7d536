/*
 * Parses the app info API's JSON into a string dictionary as soon as it is constructed.
 */
using System.Collections.Generic;

namespace WeldaNex
{
	/// <summary>
	/// アプリ情報APIの結果
	/// </summary>
	public class SAApiAppInfo
	{
		public Dictionary<string, string> Values;

		public SAApiAppInfo(string json)
		{
			Values = SAUtility.ParseJSONtoDictionary(json);
		}
	}
}
