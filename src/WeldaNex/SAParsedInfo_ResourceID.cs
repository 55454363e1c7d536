/*
 * Maps a resource ID row to fields and back. UpdateDB writes the resource ID, bundle name and
 * disuse flag to the row whose RESOURCE_ID equals _keyValue.
 */
using System.Collections.Generic;

namespace WeldaNex
{
	public sealed class SAParsedInfo_ResourceID : SAParsedInfoBase
	{
		public string _resourceId;
		public string _bundleName;
		public bool _disuse;

		public override void Convert(Dictionary<string, string> dbDic)
		{
			_pkValue	= dbDic[SADataParser_ResourceID.Instance.PKColumn];
			_keyValue	= dbDic[SADataParser_ResourceID.Instance.KeyColumn];
			_resourceId	= dbDic["RESOURCE_ID"];
			_bundleName	= dbDic["BUNDLE_NAME"];
			// Only the exact string "1" counts as disused; Revert writes the flag back as "1" or
			// "0".
			_disuse		= (dbDic["DISUSE"] == "1");
		}

		public override Dictionary<string, string> Revert()
		{
			var dbDic = new Dictionary<string, string>();
			dbDic.Add("RESOURCE_ID", _resourceId);
			dbDic.Add("BUNDLE_NAME", _bundleName);
			dbDic.Add("DISUSE", (_disuse ? 1 : 0).ToString());
			return dbDic;
		}

		public override void UpdateDB() { SADataParser_ResourceID.Instance.UpdateRow(_keyValue, Revert()); }
	}
}
