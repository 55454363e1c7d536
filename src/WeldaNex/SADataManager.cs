/*
 * Opens and queries the app's SQLite databases. OpenDB closes any open connections, then opens the
 * downloaded file named by the stored version and registers it under the main resource id, master
 * and resbuild kinds. It also opens the user file and runs the bundled schema text on it. The exec
 * methods look up a connection by kind and build SQL from table and column names with values bound
 * as @ parameters. Select returns an empty result when the kind has no connection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace WeldaNex
{
	/// <summary>
	/// SQLite のデータベース。リソースID・マスタはダウンロードしたファイル、ユーザーは端末のファイル
	/// </summary>
	public static class SADataManager
	{
		public enum DB_KIND
		{
			MAIN_RESOURCE_ID,
			MASTER,
			RESBUILD_RESOURCE_ID,
			USER,
		}

		private const string USER_SCHEMA_RESOURCE = "UserDataBase";

		private static Dictionary<DB_KIND, SqliteConnection> _connections = new Dictionary<DB_KIND, SqliteConnection>();

		public static bool IsInit { get; private set; }

		/// <summary>
		/// The PlayerPrefs key, e.g. "SA_DB_VERSION_MASTER".
		/// </summary>
		public static string GetDBVersionPrefasKey(DB_KIND kind)
		{
			return "SA_DB_VERSION_" + kind;
		}

		public static void SetDBVersionString(DB_KIND kind, string version)
		{
			PlayerPrefs.SetString(GetDBVersionPrefasKey(kind), version);
			PlayerPrefs.Save();
		}

		public static string GetDBFilePath(DB_KIND kind)
		{
			// The directory is created on every call so the returned path can be opened right
			// away.
			Directory.CreateDirectory(Application.persistentDataPath);
			return Path.Combine(Application.persistentDataPath, kind.ToString().ToLower() + ".db");
		}

		/// <summary>
		/// データベースを開く (リソースID・マスタは保存されたバージョンのファイル)
		/// </summary>
		public static IEnumerator OpenDB(bool isForce)
		{
			CloseDB();
			string version = PlayerPrefs.GetString(GetDBVersionPrefasKey(DB_KIND.MAIN_RESOURCE_ID));
			// The downloaded file is the kind's path with the version appended, e.g.
			// "main_resource_id.db_" followed by the version.
			string mainPath = GetDBFilePath(DB_KIND.MAIN_RESOURCE_ID) + "_" + version;
			// Without a stored version or file, only the user database is registered, and queries
			// on the other kinds find no connection.
			if (!string.IsNullOrEmpty(version) && File.Exists(mainPath))
			{
				SqliteConnection main = open(mainPath);
				_connections[DB_KIND.MAIN_RESOURCE_ID] = main;
				// All three kinds share one connection, which CloseDB closes once through
				// Distinct.
				_connections[DB_KIND.MASTER] = main;
				_connections[DB_KIND.RESBUILD_RESOURCE_ID] = main;
			}
			SqliteConnection user = open(GetDBFilePath(DB_KIND.USER));
			TextAsset schema = Resources.Load<TextAsset>(USER_SCHEMA_RESOURCE);
			// The schema text is run on every open, so it must work against a user database that
			// already exists.
			using (SqliteCommand command = new SqliteCommand(schema.text, user))
			{
				command.ExecuteNonQuery();
			}
			_connections[DB_KIND.USER] = user;
			IsInit = true;
			yield return 0;
		}

		private static SqliteConnection open(string path)
		{
			SqliteConnection connection = new SqliteConnection("Data Source=" + path);
			connection.Open();
			return connection;
		}

		public static void CloseDB()
		{
			// Distinct stops the shared connection from being closed several times.
			foreach (SqliteConnection connection in _connections.Values.Distinct())
			{
				connection.Close();
			}
			_connections.Clear();
			IsInit = false;
		}

		/// <summary>
		/// SELECT の結果 (行番号 → カラム名 → 値)。データベースかテーブルが無ければ空
		/// </summary>
		public static Dictionary<int, Dictionary<string, string>> execSelectSQL(DB_KIND kind, string sql, Dictionary<string, string> parameters = null)
		{
			Dictionary<int, Dictionary<string, string>> rows = new Dictionary<int, Dictionary<string, string>>();
			SqliteConnection connection;
			if (!_connections.TryGetValue(kind, out connection))
			{
				return rows;
			}
			try
			{
				using (SqliteCommand command = createCommand(connection, sql, parameters))
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						Dictionary<string, string> row = new Dictionary<string, string>();
						for (int i = 0; i < reader.FieldCount; i++)
						{
							// NULL becomes an empty string, and values are converted with the
							// invariant culture so numbers look the same on every device.
							row[reader.GetName(i)] = reader.IsDBNull(i) ? string.Empty : System.Convert.ToString(reader.GetValue(i), System.Globalization.CultureInfo.InvariantCulture);
						}
						// Row keys run from 0 in read order.
						rows[rows.Count] = row;
					}
				}
			}
			catch (SqliteException e)
			{
				// After a SQLite error the rows read so far are still returned.
				WeldaNexDebug.LogError("select error : " + sql + " " + e.Message);
			}
			return rows;
		}

		public static void execInsertSQL(string table, Dictionary<string, string> fields, bool isReplace, DB_KIND kind)
		{
			string sql = (isReplace ? "INSERT OR REPLACE INTO " : "INSERT INTO ") + table
				+ " (" + string.Join(",", fields.Keys.ToArray()) + ") VALUES (" + string.Join(",", fields.Keys.Select(k => "@" + k).ToArray()) + ")";
			execNonQuery(kind, sql, fields);
		}

		public static void execUpdateSQL(DB_KIND kind, string table, Dictionary<string, string> fields, string keyColumn, string keyValue)
		{
			// The copy keeps the caller's dictionary free of the added key parameter.
			Dictionary<string, string> parameters = new Dictionary<string, string>(fields);
			parameters["KEY_VALUE__"] = keyValue;
			// Fields {A} on key column ID give "UPDATE t SET A=@A WHERE ID=@KEY_VALUE__".
			string sql = "UPDATE " + table + " SET " + string.Join(",", fields.Keys.Select(k => k + "=@" + k).ToArray()) + " WHERE " + keyColumn + "=@KEY_VALUE__";
			execNonQuery(kind, sql, parameters);
		}

		public static void execDeleteSQL(DB_KIND kind, string table)
		{
			// Every row of the table is deleted, with no WHERE clause.
			execNonQuery(kind, "DELETE FROM " + table, null);
		}

		private static void execNonQuery(DB_KIND kind, string sql, Dictionary<string, string> parameters)
		{
			SqliteConnection connection;
			if (!_connections.TryGetValue(kind, out connection))
			{
				// A missing connection is only logged; unlike select, SQLite errors from
				// ExecuteNonQuery are not caught here.
				WeldaNexDebug.LogError("database not open : " + kind);
				return;
			}
			using (SqliteCommand command = createCommand(connection, sql, parameters))
			{
				command.ExecuteNonQuery();
			}
		}

		private static SqliteCommand createCommand(SqliteConnection connection, string sql, Dictionary<string, string> parameters)
		{
			SqliteCommand command = new SqliteCommand(sql, connection);
			if (parameters != null)
			{
				foreach (KeyValuePair<string, string> item in parameters)
				{
					// Each key is bound with an "@" prefix, matching the placeholders the exec
					// methods build.
					command.Parameters.AddWithValue("@" + item.Key, item.Value);
				}
			}
			return command;
		}
	}
}
