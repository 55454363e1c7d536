/// <summary>
/// サーバーデータの共通の値
/// </summary>
public static class ServerDataUtilFormula
{
	/// <summary>リーダーキャラのフォルダコード</summary>
	public const string LEADER_CHAR_FOLDER_CODE = "60100001";
	/// <summary>パートナーキャラのフォルダコード</summary>
	public const string PARTNER_CHAR_FOLDER_CODE = "60100002";
}
