/*
 * Describes the TALK_CHARA_INFO_MASTER table in the master database for the shared parser base:
 * its column list, its primary key column and its lookup key column. Rows are read into
 * ParsedInfo_TalkCharaInfoData objects.
 */
using WeldaNex;

public sealed class DataParser_TalkCharaInfoData : SADataParserBase<DataParser_TalkCharaInfoData, ParsedInfo_TalkCharaInfoData>
{
	#region PUBLIC ACCESSORS & MUTATORS
	public override SADataManager.DB_KIND DBFileKind { get { return SADataManager.DB_KIND.MASTER; } }
	public override string TableName { get { return "TALK_CHARA_INFO_MASTER"; } }

	public override string[] Columns
	{
		get
		{
			return new string[] { "ID",
				"ITEM_CODE",
				"NAME",
				"CHARA_CENTER_OFFSET_X",
				"EMOTION_IMAGE_TOP",
				"EMOTION_IMAGE_LEFT",
				"DEL_FLAG" };
		}
	}

	public override string PKColumn { get { return "ID"; } }
	/// <summary>
	/// ParsedInfo_TalkCharaInfoData stores this column's text as _keyValue, and UpdateDB passes it
	/// to UpdateRow to choose the row to overwrite.
	/// </summary>
	public override string KeyColumn { get { return "ITEM_CODE"; } }
	#endregion	// PUBLIC ACCESSORS & MUTATORS
}
