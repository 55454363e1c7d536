/*
 * Runs SELECTs on one table and turns each returned row into a TInfo. A subclass supplies the
 * database kind, the table, the column list and the key column. Every read goes through parse,
 * which joins the columns into SQL and passes each row dictionary to TInfo.Convert. Each concrete
 * parser is a lazily created singleton, one per closed generic type.
 */
using System.Collections.Generic;

namespace WeldaNex
{
	/// <summary>
	/// テーブルを読んで TInfo に変換するパーサの基底
	/// </summary>
	public abstract class SADataParserBase<TParser, TInfo>
		where TParser : SADataParserBase<TParser, TInfo>, new()
		where TInfo : SAParsedInfoBase, new()
	{
		private static TParser _instance;

		public static TParser Instance
		{
			get
			{
				// Created on first access with the parameterless constructor that the TParser
				// constraint requires.
				if (_instance == null)
				{
					_instance = new TParser();
				}
				return _instance;
			}
		}

		/// <summary>DBファイル種別</summary>
		public abstract SADataManager.DB_KIND DBFileKind { get; }

		/// <summary>対象テーブル名</summary>
		public abstract string TableName { get; }

		/// <summary>カラムリスト</summary>
		public abstract string[] Columns { get; }

		/// <summary>PKカラム名</summary>
		public abstract string PKColumn { get; }

		/// <summary>キーカラム名</summary>
		public abstract string KeyColumn { get; }

		public List<TInfo> ParseList()
		{
			return parse(string.Empty, null);
		}

		public TInfo ParseFirst()
		{
			List<TInfo> list = parse(" LIMIT 1", null);
			return list.Count > 0 ? list[0] : null;
		}

		public TInfo ParseByKey(string key)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters["KEY"] = key;
			// For the resource ID parser, key "abc" gives SELECT ID,RESOURCE_ID,BUNDLE_NAME,DISUSE
			// FROM RESOURCE_ID WHERE RESOURCE_ID = @KEY LIMIT 1, with KEY bound to "abc"; no
			// matching row gives null.
			List<TInfo> list = parse(" WHERE " + KeyColumn + " = @KEY LIMIT 1", parameters);
			return list.Count > 0 ? list[0] : null;
		}

		public void UpdateRow(string key, Dictionary<string, string> values)
		{
			SADataManager.execUpdateSQL(DBFileKind, TableName, values, KeyColumn, key);
		}

		private List<TInfo> parse(string condition, Dictionary<string, string> parameters)
		{
			List<TInfo> list = new List<TInfo>();
			string sql = "SELECT " + string.Join(",", Columns) + " FROM " + TableName + condition;
			foreach (Dictionary<string, string> row in SADataManager.execSelectSQL(DBFileKind, sql, parameters).Values)
			{
				TInfo info = new TInfo();
				info.Convert(row);
				list.Add(info);
			}
			return list;
		}
	}
}
