/*
 * Binds the RESOURCE_ID table in the MAIN_RESOURCE_ID database to SAParsedInfo_ResourceID.
 * ParseByKey matches on the RESOURCE_ID column, not on the ID primary key.
 */
namespace WeldaNex
{
	/// <summary>
	/// リソースIDとそのバンドル
	/// </summary>
	public sealed class SADataParser_ResourceID : SADataParserBase<SADataParser_ResourceID, SAParsedInfo_ResourceID>
	{
		public override SADataManager.DB_KIND DBFileKind { get { return SADataManager.DB_KIND.MAIN_RESOURCE_ID; } }
		public override string			TableName			{ get { return "RESOURCE_ID";} }
		public override string[]		Columns				{ get { return new string[] { "ID", "RESOURCE_ID", "BUNDLE_NAME", "DISUSE" };} }
		public override string			PKColumn			{ get { return "ID";} }
		public override string			KeyColumn			{ get { return "RESOURCE_ID";} }
	}
}
