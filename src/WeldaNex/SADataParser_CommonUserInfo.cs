/*
 * Binds the user table in the USER database to SAParsedInfo_CommonUserInfo. Rows are looked up by
 * ID, which is both the primary key and the lookup key.
 */
namespace WeldaNex
{
	/// <summary>
	/// 端末のユーザー情報 (トークン・ユーザーID・パスワード)
	/// </summary>
	public sealed class SADataParser_CommonUserInfo : SADataParserBase<SADataParser_CommonUserInfo, SAParsedInfo_CommonUserInfo>
	{
		public override SADataManager.DB_KIND DBFileKind { get { return SADataManager.DB_KIND.USER; } }
		public override string			TableName			{ get { return "COMMON_USER_INFO";} }
		public override string[]		Columns				{ get { return new string[] { "ID", "USER_ID", "PASSWARD", "TOKEN" };} }
		public override string			PKColumn			{ get { return "ID";} }
		public override string			KeyColumn			{ get { return "ID";} }
	}
}
