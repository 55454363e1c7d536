/*
 * Builds the reward list panel. It sorts the result's reward tiers by BORDER_POINT, highest first,
 * and spawns one reward cell per tier. It then marks the first tier the player reaches by both
 * rank and points. The sort reorders the result's own list in place.
 */
using UnityEngine;
using WeldaNex;


public class UIObjRanking_Reward : AppCustomBehaviour
{
    // UIスクロールビュー
    [SerializeField]
    private UIScrollView _scrollRoot_RewardInfo;
    [SerializeField]
    private UITable _gridRoot_RewardInfo;


    [SerializeField]
    private UIObjRanking_RewardInfo_Cell _prefReward_Cell;

    private API_ranking_getRankingInfo.result _rankingInfoResult;

    /// <summary>表示データセット</summary>
    public void setData(API_ranking_getRankingInfo.result rankingInfoResult)
    {
        _rankingInfoResult = rankingInfoResult;

        // 報酬受け取りボーダー順位取得
        var boaderRank = _rankingInfoResult.REWARD_GET_BORDER_RANK;

        // 並び順を降順リストにする
        var rewardlist = _rankingInfoResult.rewardList;
        // The negated difference gives descending order, so border points 500, 100, 300 become
        // 500, 300, 100.
        rewardlist.Sort((a, b) => { return -(a.BORDER_POINT - b.BORDER_POINT); });

        bool isYouRank = false;
        foreach (var info in rewardlist)
        {
            UIObjRanking_RewardInfo_Cell cell =
                SACustomBehaviour.CreateWork(
                    _prefReward_Cell.gameObject,
                    _gridRoot_RewardInfo.transform).GetComponent<UIObjRanking_RewardInfo_Cell>();

            // Each cell gets the border rank so it can decide whether to show its rank condition.
            cell.SetData(info, boaderRank);



            AppDebug.Log("info.LOWER_RANK = " + info.LOWER_RANK + " / " + _rankingInfoResult.RANK);
            AppDebug.Log("info.UPPER_RANK = " + info.UPPER_RANK + " / " + _rankingInfoResult.RANK);
            AppDebug.Log("info.BORDER_POINT = " + info.BORDER_POINT + " / " + _rankingInfoResult.GET_POINT);


            

            // Once a qualifying tier is found the flag stays true, so later cells are never passed
            // to setYourRank and only the first match in descending-point order is marked.
            if (!isYouRank)
            {
                // 最下位順位がなし(0) もしくはランキング(rank)が最下順位より小さいか?
                var isRankIn = (info.LOWER_RANK == 0 || _rankingInfoResult.RANK <= info.LOWER_RANK);
                // ランキングの獲得ポイント(GET_POINT)がボーダーポイント(BORDER_POINT)以上か?
                var isPointIn = _rankingInfoResult.GET_POINT >= info.BORDER_POINT;

                var isYourRank = isRankIn && isPointIn;

                // 自分の現在の順位に対する報酬情報の場合
                cell.setYourRank(isYourRank);

                // 自分の情報を表示したかフラグ設定
                isYouRank = isYourRank;
            }
        }

        // Layout and scroll reset come after all cells are created.
        _gridRoot_RewardInfo.Reposition();
        _scrollRoot_RewardInfo.ResetPosition();
    }
}
