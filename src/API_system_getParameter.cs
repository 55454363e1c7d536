/// <summary>
///  システムパラメーター
/// </summary>
public class API_system_getParameter : ApiParserBase
{

	/// <summary>
	/// Holds two nested objects, neither initialized, so each stays null until assigned.
	/// </summary>
	public class result
	{
		public equipSysInfo equipSysInfo;
		public charaSysInfo charaSysInfo;
	}


	/// <summary>
	/// Equipment and character settings share the same three-field shape but are distinct types.
	/// </summary>
	public class equipSysInfo
	{
		public int maxExtendEquipCount;
		public int onceExtendEquipCount;
		public int requireExtendEquipGemCount;
	}


	public class charaSysInfo
	{
		public int maxExtendCharaCount;
		public int onceExtendCharaCount;
		public int requireExtendCharaGemCount;
	}
}
