/*
 * Holds one TALK_CHARA_INFO_MASTER row as typed fields. Convert parses a dictionary of column
 * names to text into these fields, and Revert builds that dictionary back from them. UpdateDB
 * writes the rebuilt row through the parser singleton, keyed by the ITEM_CODE text saved in
 * Convert, so Convert must run before UpdateDB.
 */
using System;
using System.Collections.Generic;

using WeldaNex;

public sealed class ParsedInfo_TalkCharaInfoData : SAParsedInfoBase
{
	#region MEMBER VARIABLE
	public int _id;
	public int _item_code;
	public string _name;
	public int _chara_center_offset_x;
	public int _emotion_image_top;
	public int _emotion_image_left;
	public int _del_flag;
	#endregion	// MEMBER VARIABLE

	#region ABSTRACT METHOD
	public override void Convert(Dictionary<string, string> dbDic)
	{
		// A missing column makes the indexer throw KeyNotFoundException, and a non-numeric value
		// makes int.Parse throw FormatException. Either exception leaves the fields assigned
		// before it already set.
		_pkValue = dbDic[DataParser_TalkCharaInfoData.Instance.PKColumn];
		_keyValue = dbDic[DataParser_TalkCharaInfoData.Instance.KeyColumn];
		
		_id = int.Parse(dbDic["ID"]);
		_item_code = int.Parse(dbDic["ITEM_CODE"]);
		_name = dbDic["NAME"];
		_chara_center_offset_x = int.Parse(dbDic["CHARA_CENTER_OFFSET_X"]);
		_emotion_image_top = int.Parse(dbDic["EMOTION_IMAGE_TOP"]);
		_emotion_image_left = int.Parse(dbDic["EMOTION_IMAGE_LEFT"]);
		_del_flag = int.Parse(dbDic["DEL_FLAG"]);
	}

	public override Dictionary<string, string> Revert()
	{
		// The keys match the parser's Columns list, so Convert can read the result back. Add
		// throws on a duplicate key, so each column appears exactly once.
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		dic.Add("ID", _id.ToString());
		dic.Add("ITEM_CODE", _item_code.ToString());
		dic.Add("NAME", _name);
		dic.Add("CHARA_CENTER_OFFSET_X", _chara_center_offset_x.ToString());
		dic.Add("EMOTION_IMAGE_TOP", _emotion_image_top.ToString());
		dic.Add("EMOTION_IMAGE_LEFT", _emotion_image_left.ToString());
		dic.Add("DEL_FLAG", _del_flag.ToString());
		
		return dic;
	}

	public override void UpdateDB()
	{
		// _keyValue keeps the text read in Convert, so changing _item_code afterwards does not
		// change which row is addressed.
		DataParser_TalkCharaInfoData.Instance.UpdateRow(_keyValue, Revert());
	}
	#endregion	// ABSTRACT METHOD
}
