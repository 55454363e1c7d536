/*
 * Maps a user table row to fields and back. UpdateDB writes the user ID, password and token to the
 * row whose ID equals _keyValue.
 */
using System.Collections.Generic;

namespace WeldaNex
{
	public sealed class SAParsedInfo_CommonUserInfo : SAParsedInfoBase
	{
		public string _user_id;
		public string _passward;
		public string _token;

		public override void Convert(Dictionary<string, string> dbDic)
		{
			// Both values come from the ID column; if a column is missing from dbDic, the indexer
			// throws KeyNotFoundException.
			_pkValue	= dbDic[SADataParser_CommonUserInfo.Instance.PKColumn];
			_keyValue	= dbDic[SADataParser_CommonUserInfo.Instance.KeyColumn];
			_user_id	= dbDic["USER_ID"];
			_passward	= dbDic["PASSWARD"];
			_token		= dbDic["TOKEN"];
		}

		public override Dictionary<string, string> Revert()
		{
			var dbDic = new Dictionary<string, string>();
			dbDic.Add("USER_ID", _user_id);
			dbDic.Add("PASSWARD", _passward);
			dbDic.Add("TOKEN", _token);
			return dbDic;
		}

		public override void UpdateDB() { SADataParser_CommonUserInfo.Instance.UpdateRow(_keyValue, Revert()); }
	}
}
