/*
 * Fills the leaderboard panel from a ranking-info result. The player's name, level, rank and
 * points go into two label tables. Then one ranker cell is spawned under a grid for each entry in
 * the result's ranking list, and the player's own row is highlighted.
 */
using UnityEngine;
using WeldaNex;


public class UIObjRanking_LeaderBoard : AppCustomBehaviour
{
    // ラベル
    [SerializeField]
    private UILabel _labelPlayerName;
    [SerializeField]
    private UILabel _labelPlayerLv;
    [SerializeField]
    private UILabel _labelSoulPoint;
    [SerializeField]
    private UILabel _labelPt;
    [SerializeField]
    private UILabel _labelRanking;
    [SerializeField]
    private UILabel _labelRankUnit;

    [SerializeField]
    private UITable _tableInfo1;

    [SerializeField]
    private UITable _tableInfo2;

    // スクロールレイアウトビューのルートオブジェ
    [SerializeField]
    private UIScrollView _scrollRoot_RankerInfo;
    [SerializeField]
    private UIGrid _gridRoot_RankerInfo;


    [SerializeField]
    private UIObjRanking_RankerInfo_Cell _prefRankerInfo_Cell;

    private API_ranking_getRankingInfo.result _rankingInfoResult;

    /// <summary>表示データセット</summary>
    public void setData(API_ranking_getRankingInfo.result rankingInfoResult)
    {
        _rankingInfoResult = rankingInfoResult;

        // プレイヤー名
        _labelPlayerName.text = AccountManager.UserName;
        _labelPlayerLv.text = _rankingInfoResult.MY_LEVEL.ToString();

        _tableInfo1.Reposition();

        // ランキング対象外ユーザーの場合
        if (_rankingInfoResult.RANK < 0)
        {
            // A negative RANK hides the whole rank and points table. Zero and positive ranks show
            // it.
            _tableInfo2.gameObject.SetActive(false);
        }
        // ランキング対象ユーザーの場合
        else
        {
            _tableInfo2.gameObject.SetActive(true);

            // 自ユーザーのランキングが0より大きい場合
            var hasRank = _rankingInfoResult.RANK > 0;

            // ランキングの順位と、獲得したポイントの表示可不可を判定する
            // ランキングが0より大きい かつ ユーザーランキング(_rankingInfoResult.RANK) <= 報酬ランキング閾値(_rankingInfoResult.REWARD_GET_BORDER_RANK)
            var canDisplay = _rankingInfoResult.RANK > 0 && _rankingInfoResult.RANK <= _rankingInfoResult.REWARD_GET_BORDER_RANK;
            // The number is shown only when 0 < RANK <= REWARD_GET_BORDER_RANK. With a border of
            // 100, RANK 42 shows "42", while RANK 150 or RANK 0 shows the out-of-range label, and
            // the rank unit is hidden in those cases.
            _labelRanking.text = hasRank ? (canDisplay ? _rankingInfoResult.RANK.ToString() : "圏外") : "圏外";
            _labelRankUnit.gameObject.SetActive(canDisplay);

            // Points and their unit appear only for RANK > 0, so RANK 0 leaves the points label
            // empty even though the table is visible.
            _labelSoulPoint.text = hasRank ? _rankingInfoResult.GET_POINT.ToString() : string.Empty;
            _labelPt.gameObject.SetActive(hasRank);
        }

        // Lays the table out again after its texts and row visibility have changed.
        _tableInfo2.Reposition();

        // ランキングリスト
        var rankingInfoList = _rankingInfoResult.rankingInfo;

        // 自分のユーザーID
        int userId = UserInfoManager.Instance.GetUserId();

        foreach (var rankingInfo in rankingInfoList)
        {
            UIObjRanking_RankerInfo_Cell cell = 
                SACustomBehaviour.CreateWork(
                    _prefRankerInfo_Cell.gameObject,
                    _gridRoot_RankerInfo.transform).GetComponent<UIObjRanking_RankerInfo_Cell>();

            // The cell name is RANK padded to three digits plus the user name, so rank 7 gives
            // "007" followed by the name. Names therefore sort in rank order for ranks below 1000.
            cell.name = string.Empty + rankingInfo.RANK.ToString("D3") + rankingInfo.USER_NAME;
            cell.SetData(rankingInfo);

            // Only the row whose USER_ID equals the logged-in user's ID is marked as the player's
            // own.
            cell.setYourRank(rankingInfo.USER_ID == userId);
        }

        // Layout and scroll reset run after every cell exists, so the view starts from its reset
        // position over the full list.
        _gridRoot_RankerInfo.Reposition();
        _scrollRoot_RankerInfo.ResetPosition();
    }
}
