/*
 * Looks up display text by key, but GetText returns null for any input.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace WeldaNex
{
	public class SALanguageManager
	{
		public static string GetText(string keyText)
		{
			return null;
		}
	}
}
