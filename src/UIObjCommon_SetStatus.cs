/*
 * Static helpers that map game codes to sprite names.
 */
using WeldaNex;
using UnityEngine;

public class UIObjCommon_SetStatus : SACustomBehaviour {

	public static string SetAttribute( int attributeCode ) {
		// Unlisted codes return an empty string.
		switch (attributeCode) {
		case 1: //火
			return "Common_UI_ico_attribute_01";
		case 8: //水
			return "Common_UI_ico_attribute_04";
		case 4: //風
			return "Common_UI_ico_attribute_02";
		case 2: //土
			return "Common_UI_ico_attribute_03";
		}
		return string.Empty;
	}

	public static string SetReraRankSpriteName(int rareRank,int num = 0)
	{
		// num comes in zero-based; e.g. rareRank 30 and num 0 give "Common_UI_ico_rare_01_03",
		// since 30/10 is 3.
		num++;
		if(rareRank <= 60)
		{
			return string.Format("Common_UI_ico_rare_0{0}_0{1}",num.ToString(),(rareRank/10).ToString());
		}
		else
		{
			return "Common_UI_ico_rare_01_01";
		}

	}
}
