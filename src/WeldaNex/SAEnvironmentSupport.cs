using UnityEngine;


namespace WeldaNex
{
	#region App Common API KIND

	/// <summary>
	/// アプリ共通APIキー.
	/// __
	/// *.plistに設定.
	/// 各env=<xxx>で定義された値を取る.
	/// </summary>
	public enum COMMON_API_KIND : int
	{
		/// <summary>
		/// 会社独自のサーバAPI
		/// </summary>
		COMPANY_RESTAPI = 0,
		/// <summary>
		/// コンテンツ用API
		/// </summary>
		CONTENT_API		= 1,
		/// <summary>
		/// リソース用APIはRESTでは無く、直接ストレージにアタッチしてダウンロードするので
		/// StorageAPIと対をなす。
		/// </summary>
		RESOURCE_REST_API = 2,
		/// <summary>
		/// リソース用のファイルが格納されている場所
		/// </summary>
		RESOURCE_STORAGE_API = 3,
		/// <summary>
		/// メンテナンス状況などで使う
		/// </summary>
		STATIC_STORAGE_API = 4,
		/// <summary>
		/// 定義分用意することで特殊用途のプロジェクトに対応できる
		/// </summary>
		SUB_API_1 = 5,
		/// <summary>
		/// 定義分用意することで特殊用途のプロジェクトに対応できる
		/// </summary>
		SUB_API_2 = 6,
		/// <summary>
		/// 定義分用意することで特殊用途のプロジェクトに対応できる
		/// </summary>
		SUB_API_3 = 7,
		/// <summary>
		/// 定義分用意することで特殊用途のプロジェクトに対応できる
		/// </summary>
		SUB_API_4 = 8,
		/// <summary>
		/// 定義分用意することで特殊用途のプロジェクトに対応できる
		/// </summary>
		SUB_API_5 = 9,
		/// <summary>
		/// アプリ情報の取得
		/// </summary>
		GET_APP_INFO = 10
	}

	[System.Serializable]
	public class SACommonAPITextTable
	{
		public string[] array = new string[System.Enum.GetValues(typeof(COMMON_API_KIND)).Length];

		public SACommonAPITextTable() {}

		public string this[int i] { get { return array[i]; } set { array[i] = value; } }
		public string this[COMMON_API_KIND e] { get { return array[(int)e]; } set { array[(int)e] = value; } }
	}
	#endregion

	#region KIND ENV
	/// <summary>
	/// 試験運用時のREAUTHを管理するKINDセレクター
	/// </summary>
	public enum ENVIRONMENT_KIND : int
	{
		PROUCTION   = 0,NIL1,NIL2,NIL3,NIL4,NIL5,NIL6,NIL7,NIL8,NIL9,
		QAENV0      = 10,	QAENV1	,QAENV2	,QAENV3	,QAENV4	,QAENV5	,QAENV6	,QAENV7	,QAENV8	,QAENV9,
		MIYA        = 20,
		DEV			= 21,
		SOMEWHERE	= 22
	}

	[System.Serializable]
	public class SAEnvironmentTextTable
	{
		public string[] array = new string[System.Enum.GetValues(typeof(ENVIRONMENT_KIND)).Length];

		public SAEnvironmentTextTable() {}

		public string this[int i] { get { return array[i]; } set { array[i] = value; } }
		public string this[ENVIRONMENT_KIND e] { get { return array[(int)e]; } set { array[(int)e] = value; } }
	}
	#endregion

}
