/*
 * Base for one converted database row. Convert fills fields from a column-name dictionary, and
 * Revert builds such a dictionary back. getStringArray returns Revert's values in that
 * dictionary's enumeration order.
 */
using System.Collections.Generic;

namespace WeldaNex
{
	/// <summary>
	/// データベースの1行を変換したもの
	/// </summary>
	public abstract class SAParsedInfoBase
	{
		public string _pkValue;
		public string _keyValue;

		/// <summary>カラム名 → 値 から各メンバ変数に入れる</summary>
		public abstract void Convert(Dictionary<string, string> dbDic);

		/// <summary>メンバ変数からカラム名 → 値 に戻す</summary>
		public abstract Dictionary<string, string> Revert();

		public abstract void UpdateDB();

		public virtual string[] getStringArray()
		{
			return new List<string>(Revert().Values).ToArray();
		}
	}
}
