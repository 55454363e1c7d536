/*
 * Static helpers: Rijndael encryption with a 256-bit key and a 256-bit block, returned as Base64;
 * a flat conversion of a JSON object to strings; and a depth-first search of a transform's
 * descendants by name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace WeldaNex
{
	/// <summary>
	/// 共通処理: RJ256 (Rijndael 256bit ブロック) の暗号化、JSON、子オブジェクトの検索
	/// </summary>
	public static class SAUtility
	{
		private static string sKy = "REPLACE_WITH_32_BYTE_RJ256_KEY__";
		private static string sIV = "REPLACE_WITH_32_BYTE_RJ256_IV___";

		private static RijndaelManaged createRJ256()
		{
			RijndaelManaged r = new RijndaelManaged();
			r.Padding = PaddingMode.Zeros;
			r.Mode = CipherMode.CBC;
			r.KeySize = 256;
			r.BlockSize = 256;
			// Key and IV are the UTF-8 bytes of the two strings, so each must encode to 32 bytes
			// to match the 256-bit sizes.
			r.Key = Encoding.UTF8.GetBytes(sKy);
			r.IV = Encoding.UTF8.GetBytes(sIV);
			return r;
		}

		public static string EncryptRJ256(string plainText)
		{
			using (RijndaelManaged r = createRJ256())
			using (ICryptoTransform encryptor = r.CreateEncryptor())
			{
				byte[] plain = Encoding.UTF8.GetBytes(plainText);
				// Zero padding fills out the last 32-byte block, so a 40-byte input becomes 64
				// bytes and an 88-character Base64 string.
				return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
			}
		}

		public static string DecryptRJ256(string encryptedText)
		{
			using (RijndaelManaged r = createRJ256())
			using (ICryptoTransform decryptor = r.CreateDecryptor())
			{
				byte[] encrypted = Convert.FromBase64String(encryptedText);
				// Strips the zero padding, which also removes any NUL characters at the end of the
				// original text.
				return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length)).TrimEnd('\0');
			}
		}

		/// <summary>
		/// JSON のオブジェクトを 名前 → 文字列 にする
		/// </summary>
		public static Dictionary<string, string> ParseJSONtoDictionary(string json)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			Dictionary<string, object> data = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
			if (data != null)
			{
				foreach (KeyValuePair<string, object> item in data)
				{
					// Numbers, booleans and nested values become their ToString text; input that
					// is not a JSON object yields an empty dictionary.
					result[item.Key] = item.Value == null ? null : item.Value.ToString();
				}
			}
			return result;
		}

		/// <summary>
		/// 子孫から名前で探す
		/// </summary>
		public static GameObject findChildObjectRelative(Transform root, string name)
		{
			foreach (Transform child in root)
			{
				// Each child is checked before its own subtree, so a match deep under an earlier
				// child wins over a direct match on a later child; the root itself is never
				// compared.
				if (child.name == name)
				{
					return child.gameObject;
				}
				GameObject found = findChildObjectRelative(child, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
