/*
 * Fills one row of a ranking list from a single ranking entry. SetData stores the entry and
 * redraws at once. Ranks 1 to 3 get their own sprite with an empty rank label; any other rank gets
 * a shared sprite plus the number followed by "位". The character thumbnail is created under its
 * root on the first draw and reused after that, so calling SetData again on the same cell does not
 * stack thumbnails. setYourRank toggles the own-rank marker independently of the data.
 */
using UnityEngine;
using WeldaNex;
using DeviceKit.MiniJSONLib;
using System.Collections.Generic;


public class UIObjRanking_RankerInfo_Cell : AppCustomBehaviour
{
    // ランキング画像
    public Dictionary<string, string> DIC_RANKING_IMG = new Dictionary<string, string>
    {
        { "1", "RankingScreen_UI_ico_ranking_01" },
        { "2", "RankingScreen_UI_ico_ranking_02" },
        { "3", "RankingScreen_UI_ico_ranking_03" },
    };

    // ラベル
    [SerializeField]
    private UILabel _labelName;
    [SerializeField]
    private UILabel _labelLv;
    [SerializeField]
    private UILabel _labelSoulPt;

    // ランキング画像
    [SerializeField]
    private UISprite _sprRankImg;

    // ランキング文字
    [SerializeField]
    private UILabel _labelRank;

    // 自分の周辺ランクを示す
    [SerializeField]
    private GameObject _objYourRank;

    // キャラクターサムネイル
    [SerializeField]
    private GameObject _objCharaThumbRoot;
    [SerializeField]
    private UIObj_CharacterThumbnail _prefCharaThumbnail;
    /// <summary>
    /// Null until the first DisplayPage creates it from the prefab.
    /// </summary>
    private UIObj_CharacterThumbnail _charaThumbnail;

    /// <summary>
    /// Entry from the last SetData, which DisplayPage reads, so it must be set before drawing.
    /// </summary>
    private API_ranking_getRankingInfo.rankingInfo _rankingInfo;


    public void SetData(API_ranking_getRankingInfo.rankingInfo rankingInfo)
    {
        AppDebug.Log("SetData()");
        _rankingInfo = rankingInfo;
        DisplayPage();
        AppDebug.Log("SetData()_");
    }

    private void DisplayPage()
    {
        // ランキング設定(1位~3位のみ画像を設定)
        if (DIC_RANKING_IMG.ContainsKey(_rankingInfo.RANK.ToString()))
        {
            _sprRankImg.spriteName = DIC_RANKING_IMG[_rankingInfo.RANK.ToString()];
            // Cleared so a number left from an earlier non-top rank does not remain.
            _labelRank.text = string.Empty;
        }
        else
        {
            _sprRankImg.spriteName = "RankingScreen_UI_ico_ranking_04";
            // For example, RANK 12 shows "12位" over the shared sprite.
            _labelRank.text = _rankingInfo.RANK.ToString() + "位";
        }

        // キャラクターサムネイル
        if (_charaThumbnail == null)
        {
            _charaThumbnail = SACustomBehaviour.CreateWork(_prefCharaThumbnail.gameObject, _objCharaThumbRoot.transform).GetComponent<UIObj_CharacterThumbnail>();
        }
        _charaThumbnail.SetData(_rankingInfo);


        // ユーザー名
        _labelName.text = _rankingInfo.USER_NAME;

        // LV
        _labelLv.text = _rankingInfo.USER_LEVEL.ToString();

        // 魂
        _labelSoulPt.text = _rankingInfo.GET_POINT.ToString();
    }


    //自分の周辺ランクを示す
    public void setYourRank(bool isActive)
    {
        _objYourRank.SetActive(isActive);
    }
}
