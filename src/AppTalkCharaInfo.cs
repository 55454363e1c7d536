/*
 * Turns a JSON array of talk-character records into objects keyed by item code. GetParsedDic
 * deserializes the text with MiniJSON, fills one instance per array element through Parse, and
 * returns an empty dictionary when the top level is not a list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// モンスターのトークで使用するキャラクターのデータを保持するクラス
/// </summary>
public class AppTalkCharaInfo
{
    public int _id;
    public int _item_code;
    public string _name;
    public int _chara_center_offset_x;
    public int _emotion_image_top;
    public int _emotion_image_left;
    public int _del_flag;

    public void Parse(System.Collections.IDictionary dic)
    {
        // MiniJSON yields whole numbers as Int64, so each numeric value is unboxed to long before
        // narrowing to int; a missing key or a non-integer value throws.
        _id = (int)(System.Int64)dic["ID"];
        _item_code = (int)(System.Int64)dic["ITEM_CODE"];
        _name = (string)(dic["NAME"]);
        _chara_center_offset_x = (int)(System.Int64)dic["CHARA_CENTER_OFFSET_X"];
        _emotion_image_top = (int)(System.Int64)dic["EMOTION_IMAGE_TOP"];
        _emotion_image_left = (int)(System.Int64)dic["EMOTION_IMAGE_LEFT"];
    }

    /// <summary>
    /// jsonで渡された文字列をパースして辞書にした値を返す
    /// </summary>
    /// <param name="jsondata"></param>
    /// <returns>アイテムコードをキーにしたAppTalkCharaInfoの辞書</returns>
    public static Dictionary<string, AppTalkCharaInfo> GetParsedDic(string jsondata)
    {
        var talkCharaDic = new Dictionary<string, AppTalkCharaInfo>();
        var json_info_list = Json.Deserialize(jsondata) as List<object>;

        if (json_info_list == null)
        {
            AppDebug.LogError("トークスクリプトのjsonが不正です");
            return talkCharaDic;
        }

        foreach (var info in json_info_list)
        {
            var talkChara = new AppTalkCharaInfo();
            talkChara.Parse((System.Collections.IDictionary)info);
            // Add throws on a duplicate key, so two records with the same ITEM_CODE abort the
            // whole parse; keys are the code as decimal text, so 1001 becomes "1001".
            talkCharaDic.Add(talkChara._item_code.ToString(), talkChara);
        }
        return talkCharaDic;
    }
}
