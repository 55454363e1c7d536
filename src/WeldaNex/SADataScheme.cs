/*
 * Maps BUNDLE_VERSION table rows to and from typed bundle version records. The parser names the
 * table, its ID primary key and BUNDLE_NAME key, and reuses SADataParser_VersionInfo's column
 * list. Convert reads a row dictionary into fields. Revert and getStringArray write the fields
 * back as strings, and UpdateDB passes the reverted row, keyed by _keyValue, to UpdateRow.
 */
using System;
using System.Collections.Generic;

namespace WeldaNex
{
	public sealed class SADataParser_BuilderVersionID : SADataParserBase<SADataParser_BuilderVersionID,SAParsedInfo_VersionInfo>
	{
		public override SADataManager.DB_KIND DBFileKind { get { return SADataManager.DB_KIND.RESBUILD_RESOURCE_ID; } }
		public override string			TableName			{ get { return "BUNDLE_VERSION";} }
		public override string[]		Columns				{ get { return SADataParser_VersionInfo.ColumnStrings;} }
		public override string			PKColumn			{ get { return "ID";} }
		public override string			KeyColumn			{ get { return "BUNDLE_NAME";} }
	}

	public sealed class SAParsedInfo_VersionInfo : SAParsedInfoBase
	{
		public string _bundleName;
		public string _subFolder;
		public int    _version;
		public bool  _disuse;

		public override void Convert(Dictionary<string,string> dbDic)
		{
			_pkValue	= dbDic[SADataParser_VersionInfo.Instance.PKColumn];
			_keyValue	= dbDic[SADataParser_VersionInfo.Instance.KeyColumn];
			_bundleName = dbDic["BUNDLE_NAME"];
			_subFolder	= dbDic["SUBFOLDER"];
			// Throws if VERSION is missing or is not an integer.
			_version	= int.Parse(dbDic["VERSION"]);
			// Only the exact string "1" means disused, so "0", "true" or an empty value all give
			// false.
			_disuse		= (dbDic["DISUSE"] == "1");
		}

		public override Dictionary<string, string> Revert()
		{
			var dbDic = new Dictionary<string,string>();
			// Holds only the four data columns and not ID; for example, version 3 and disused give
			// VERSION "3" and DISUSE "1".
			dbDic.Add("BUNDLE_NAME",_bundleName);
			dbDic.Add("SUBFOLDER",_subFolder);
			dbDic.Add("VERSION",_version.ToString());
			dbDic.Add("DISUSE",(_disuse ? 1 : 0).ToString());
			return dbDic;
		}

		public override void UpdateDB() { SADataParser_VersionInfo.Instance.UpdateRow(_keyValue, Revert()); }

		public override string[] getStringArray()
		{
			var array = new string[]
			{
				_bundleName,
				_subFolder,
				_version.ToString(),
				(_disuse ? 1 : 0).ToString()
			};
			return array;
		}
	}
}
