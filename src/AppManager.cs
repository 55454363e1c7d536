/*
 * Sets up app-wide state and offers two helpers. At startup it sets the asset cache expiry and
 * lets the app keep running in the background. It then waits until the audio manager singleton
 * exists and applies the user's saved BGM and SE volumes. getParsedData turns an API JSON response
 * into a typed result: it binds the "header" node to a Header object, attaches the "result" node
 * to it, and lets the Header produce the result. GetFilePathToResourceID builds uppercase resource
 * ID strings from a table of format pairs, one pair per resource type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class AppManager : MonoBehaviour
{
	IEnumerator Start()
	{
		// Caching.expirationDelay is in seconds, so 60*60*24*150 = 12,960,000 seconds, which is
		// 150 days.
		Caching.expirationDelay = 60 * 60 * 24 * 150;

		Application.runInBackground = true;

		// The coroutine checks once per frame until the instance is non-null, so the volume calls
		// below run only after the audio manager exists.
		while (WeldaNex.SAAudioManager.Instance == null)
		{
			yield return 0;
		}

		WeldaNex.SAAudioManager.SetVolumeAtType(WeldaNex.AUDIO_TYPE.BGM, AccountManager.UserVolumeBGM);
		WeldaNex.SAAudioManager.SetVolumeAtType(WeldaNex.AUDIO_TYPE.SE, AccountManager.UserVolumeSE);
	}

	public static T getParsedData<T>(string jsonApiStringData)
	{
		// The "as" cast gives null when the JSON root is not an object.
		Dictionary<string, object> rootJson = Json.Deserialize(jsonApiStringData) as Dictionary<string, object>;

		// ヘッダ情報
		Dictionary<string, object> headerNode = DRWwwBase.findJsonObject(rootJson, "header") as Dictionary<string, object>;
		DRWwwBase.Header parsedHeader = new DRWwwBase.Header();
		DRWwwBase.bindData(headerNode, parsedHeader, null);

		// 成果情報
		parsedHeader._result = DRWwwBase.findJsonObject(rootJson, "result") as Dictionary<string, object>;

		// 結果は1つしかないはずだが？
		return parsedHeader.getResult<T>();
	}

	private static Dictionary<AppDef.RESOURCE_TYPE, string> _resDummyNameBase = new Dictionary<AppDef.RESOURCE_TYPE, string>();
	/// <summary>
	/// Each entry has two parts. Element 0 is a prefix format that takes the file name, and element
	/// 1 is a suffix that may take subId as a three-digit number.
	/// </summary>
	private static Dictionary<AppDef.RESOURCE_TYPE, string[]> _resNameBase = new Dictionary<AppDef.RESOURCE_TYPE, string[]>{
		//キャラクター　(全身画像, トーク, 目)
		{AppDef.RESOURCE_TYPE.CHR_FULL, 	  new string[]{ "i{0}"      , "_full"}},
		{AppDef.RESOURCE_TYPE.CHR_TALK,		  new string[]{ "i{0}_talk" , "_{0:D3}" }},
		{AppDef.RESOURCE_TYPE.CHR_EYE1,		  new string[]{ "i{0}_talk" , "_{0:D3}_eye1" }},
		{AppDef.RESOURCE_TYPE.CHR_EYE2,		  new string[]{ "i{0}_talk" , "_{0:D3}_eye2" }},
		{AppDef.RESOURCE_TYPE.CHR_EYE3,		  new string[]{ "i{0}_talk" , "_{0:D3}_eye3" }},
		//NPC(キャラクターと同様)
		{AppDef.RESOURCE_TYPE.NPC_TALK,		  new string[]{ "i{0}_talk" , "_{0:D3}" }},
		{AppDef.RESOURCE_TYPE.NPC_EYE1,		  new string[]{ "i{0}_talk" , "_{0:D3}_eye1" }},
		{AppDef.RESOURCE_TYPE.NPC_EYE2,		  new string[]{ "i{0}_talk" , "_{0:D3}_eye2" }},
		{AppDef.RESOURCE_TYPE.NPC_EYE3,		  new string[]{ "i{0}_talk" , "_{0:D3}_eye3" }},
		//ユニット　(全身画像, アイコン画像, UV画像, テクスチャ画像, カットイン画像）
		{AppDef.RESOURCE_TYPE.UNIT_FULL,   	  new string[]{ "{0}"       , "_full"}},
		{AppDef.RESOURCE_TYPE.UNIT_ICON,   	  new string[]{ "{0}"       , "_icon"}},
		{AppDef.RESOURCE_TYPE.UNIT_BTBACK, 	  new string[]{ "{0}"		, "_btback" }},
		{AppDef.RESOURCE_TYPE.UNIT_BTICON,	  new string[]{ "{0}"		, "_bticon" }},
		{AppDef.RESOURCE_TYPE.UNIT_CUTIN,	  new string[]{ "i{0}"		 ,"_cutin" }},
		{AppDef.RESOURCE_TYPE.UNIT_TEX,   	  new string[]{ "{0}"       , "_tex"}},
		{AppDef.RESOURCE_TYPE.UNIT_UV,    	  new string[]{ "{0}"       , "_uv"}},
		//エネミー
		{AppDef.RESOURCE_TYPE.ENEMY_FULL,   	  new string[]{ "en{0}"       , "_full"}},
		{AppDef.RESOURCE_TYPE.ENEMY_ICON,   	  new string[]{ "en{0}"       , "_full"}},
		{AppDef.RESOURCE_TYPE.ENEMY_BTICON, 	  new string[]{ "en{0}"		, "_bticon" }},
		{AppDef.RESOURCE_TYPE.ENEMY_TEX,   	  new string[]{ "en{0}"       , "_tex"}},
		{AppDef.RESOURCE_TYPE.ENEMY_BTSTART, 	  new string[]{ "en{0}"		, "_btstart" }},
		//アイテム
		{AppDef.RESOURCE_TYPE.ITEM_FULL, 	  new string[]{ "i{0}"      , "_full"}},
		{AppDef.RESOURCE_TYPE.ITEM_ICON, 	  new string[]{ "i{0}"      , "_full"}},
		{AppDef.RESOURCE_TYPE.ITEM_EQUIP,	  new string[]{ "i{0}"		, "_full" }},
		//背景
		{AppDef.RESOURCE_TYPE.BG_MYPAGE,	  new string[]{ "bg{0}"		, "_mypage" }},
		{AppDef.RESOURCE_TYPE.BG_TALK,		  new string[]{ "bg{0}"		, "_talk" }},
		{AppDef.RESOURCE_TYPE.BG_BATTLE,	  new string[]{ "bg{0}"		, "_battle" }},
	};

	/// <summary>
	/// 画像ID取得に使うプレハブ名を返す
	/// </summary>
	/// <param name="type">画像種別</param>
	/// <param name="filepath">ファイル名</param>
	/// <param name="subId">表情IDなど</param>
	/// <returns>プレハブ名</returns>
	public static string GetFilePathToResourceID(AppDef.RESOURCE_TYPE type, string filepath, int subId = 0)
	{
		// A type found in the dummy table wins and returns its fixed name without formatting.
		if (_resDummyNameBase.ContainsKey(type))
		{
			return _resDummyNameBase[type];
		}
		else if (_resNameBase.ContainsKey(type))
		{
			// With subId 0 the suffix is added as written, without formatting. For example,
			// UNIT_ICON with "105" gives "105" + "_icon", which becomes "RES_ID_105_ICON".
			if (subId == 0)
			{
				return "RES_ID_" + (string.Format(_resNameBase[type][0], filepath) + _resNameBase[type][1]).ToUpper();
			}
			else
			{
				// For example, CHR_EYE1 with file "7" and subId 2 gives "i7_talk" + "_002_eye1",
				// which becomes "RES_ID_I7_TALK_002_EYE1".
				return "RES_ID_" + (string.Format(_resNameBase[type][0], filepath) + string.Format(_resNameBase[type][1], subId)).ToUpper();
			}
		}
		else
		{
			// A type found in neither table gives an empty string.
			return string.Empty;
		}
	}
}
