/*
 * Holds per-environment API, database and resource base URLs in one settings asset loaded from
 * Resources. Each getter returns the table entry for the selected environment.
 */
using UnityEngine;

namespace WeldaNex
{
	/// <summary>
	/// 接続先などの設定 (Resources の SAGameSettings)。環境ごとにURLを持つ
	/// </summary>
	public class SAGameSettings : ScriptableObject
	{
		private static SAGameSettings _instance;

		public ENVIRONMENT_KIND environment;
		public SAEnvironmentTextTable apiBaseURL = new SAEnvironmentTextTable();
		public SAEnvironmentTextTable dbURL = new SAEnvironmentTextTable();
		public SAEnvironmentTextTable resourceURL = new SAEnvironmentTextTable();
		public SACommonAPITextTable apiList = new SACommonAPITextTable();
		public float wwwTimeOutLimit = 20f;

		public static SAGameSettings Instance
		{
			get
			{
				// If no asset named SAGameSettings is found, the field stays null, so every access
				// retries the load and returns null.
				if (_instance == null)
				{
					_instance = Resources.Load<SAGameSettings>("SAGameSettings");
				}
				return _instance;
			}
		}

		public string GetCurrentApiBaseURL()
		{
			return apiBaseURL[environment];
		}

		public string GetCurrentDBURL()
		{
			return dbURL[environment];
		}

		public string GetCurrentResourceURL()
		{
			return resourceURL[environment];
		}
	}
}
