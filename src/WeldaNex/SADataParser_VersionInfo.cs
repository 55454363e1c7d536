/*
 * Describes the BUNDLE_VERSION table in the MAIN_RESOURCE_ID database, whose rows are looked up by
 * bundle name.
 */
namespace WeldaNex
{
	/// <summary>
	/// アセットバンドルのバージョン
	/// </summary>
	public sealed class SADataParser_VersionInfo : SADataParserBase<SADataParser_VersionInfo, SAParsedInfo_VersionInfo>
	{
		/// <summary>
		/// Columns returns this one shared array, where the other parsers build a new array on each
		/// get.
		/// </summary>
		public static readonly string[] ColumnStrings = { "ID", "BUNDLE_NAME", "SUBFOLDER", "VERSION", "DISUSE" };

		public override SADataManager.DB_KIND DBFileKind { get { return SADataManager.DB_KIND.MAIN_RESOURCE_ID; } }
		public override string			TableName			{ get { return "BUNDLE_VERSION";} }
		public override string[]		Columns				{ get { return ColumnStrings;} }
		public override string			PKColumn			{ get { return "ID";} }
		public override string			KeyColumn			{ get { return "BUNDLE_NAME";} }
	}
}
