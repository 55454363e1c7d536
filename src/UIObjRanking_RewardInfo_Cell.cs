/*
 * Renders one reward tier: an optional rank-range prefix, the required points, and one item unit
 * per reward item under a grid. It then sizes the background frame to fit the item rows. SetData
 * builds everything, and setYourRank toggles the player's marker independently.
 */
using UnityEngine;
using WeldaNex;
using DeviceKit.MiniJSONLib;
using System.Collections.Generic;


public class UIObjRanking_RewardInfo_Cell : AppCustomBehaviour
{
	[SerializeField] 	private UILabel				_labelRank;
	[SerializeField] 	private UILabel				_labelSoulPt;
	
	// アイテムリスト
	[SerializeField] 	private UIGrid				_gridItemListRoot;
	private List<UIObjRanking_RewardInfo_Unit> _itemListUnits;
	
	// 自分周辺の報酬を示す
	[SerializeField]
	private GameObject _objYourRank;
	
	//背景枠
	[SerializeField]
	private UISprite _sprBgFrame;
	
	
	[SerializeField]
	private UIObjRanking_RewardInfo_Unit _prefRewardInfoUnit;
	
	private API_ranking_getRankingInfo.rewardList _rewardList;
	/// <summary>
	/// Stays -1 until SetData stores the border rank.
	/// </summary>
	private int _boaderRank = -1;
	
	/// <summary>データセット</summary>
	public void SetData(API_ranking_getRankingInfo.rewardList rewardList, int boaderRank)
	{
		_rewardList = rewardList;
		_boaderRank = boaderRank;
		DisplayPage();
	}
	
	/// <summary>表示</summary>
	private void DisplayPage()
	{
		//ランキング
		var isRankingRewardCell = (_rewardList.UPPER_RANK <= _boaderRank);
		// A tier is treated as rank-based when UPPER_RANK <= border rank, and only then does it
		// get the range text plus a joining suffix. With a border of 100, a tier with UPPER_RANK
		// 101 shows points only.
		_labelRank.text = (isRankingRewardCell ? (getStrRankInfo(_rewardList.LOWER_RANK, _rewardList.UPPER_RANK) + "かつ ") : string.Empty);

		
		//クリアポイント
		_labelSoulPt.text = getStrSoulPointInfo(_rewardList.BORDER_POINT);
		
		//アイテムリスト
		_itemListUnits = new List<UIObjRanking_RewardInfo_Unit>();
		// Each DisplayPage run creates a fresh units list and new unit objects for every item.
		for ( int i = 0; i < _rewardList.itemList.Count; i++)
		{
			UIObjRanking_RewardInfo_Unit unit = 
				SACustomBehaviour.CreateWork(_prefRewardInfoUnit.gameObject, 
				                             _gridItemListRoot.transform).GetComponent<UIObjRanking_RewardInfo_Unit>();
			
			unit.SetData(_rewardList.itemList[i]);
			_itemListUnits.Add(unit);
		}
		
		// After layout, the frame height is 68 plus one cellHeight per grid row. For example, 5
		// items with maxPerLine 4 and cellHeight 100 give 68 + 2 * 100 = 268.
		_gridItemListRoot.Reposition();
		
		//背景セットアップ
		_sprBgFrame.height = (int)(68 + Mathf.CeilToInt((float)_rewardList.itemList.Count / _gridItemListRoot.maxPerLine) * _gridItemListRoot.cellHeight);
	}
	
	
	
	/// <summary>ランキング情報の文字列を返す</summary>
	/// <returns>string</returns>
	/// <param name="lower">Lower.</param>
	/// <param name="upper">Upper.</param>
	private string getStrRankInfo(int lower, int upper)
	{
		// Equal bounds give a single rank. Otherwise the text runs from upper to lower, so upper
		// 11 and lower 50 give "11 ～ 50位".
		return lower == upper ? lower.ToString() + "位" : upper.ToString() + " ～ " + lower.ToString() + "位";
	}
	
	/// <summary>魂の欠片情報の文字列を返す</summary>
	/// <returns>The string soul point info.</returns>
	/// <param name="point">Point.</param>
	private string getStrSoulPointInfo(int point)
	{
		return point.ToString();
	}
	
	// 自分周辺の報酬を示す
	public void setYourRank(bool isActive)
	{
		// Shows or hides the marker for the tier matching the player.
		_objYourRank.SetActive(isActive);
	}
}
