
/// <summary>
/// クエストの区分の定義
/// </summary>
public static class SQuestManager
{
	/// <summary>
	/// エリアの種類 (getMapInfo の AREA_TYPE)
	/// </summary>
	public static class MapAreaType
	{
		public const int Normal = 0;
		public const int RareRaid = 1;
		public const int Crystal = 2;
	}

	/// <summary>
	/// 参加ユーザーの種別 (USER_TYPE 1：一般、2：ゲスト、3：救援)
	/// </summary>
	public static class MapFriendType
	{
		public const int Friend = 1;
		public const int RentalGuest = 2;
		public const int Helper = 3;
	}
}
