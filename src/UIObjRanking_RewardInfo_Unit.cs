/*
 * Shows one reward item row. The item thumbnail is created once under its root at half scale and
 * then reused. The rarity sprite, item name, and the count joined with the unit name are rewritten
 * on each SetData call.
 */
using UnityEngine;
using WeldaNex;
using DeviceKit.MiniJSONLib;


public class UIObjRanking_RewardInfo_Unit : SACustomBehaviour
{
    //キャラクター表示用
    [SerializeField]
    private GameObject _objThumbRoot;
    [SerializeField]
    private GameObject _prefItemThumb;
    private UIObj_CharacterThumbnail _charaThumbnail;

    // レアリティランク
    [SerializeField]
    private UISprite _sprItemRareRank;

    // アイテム名
    [SerializeField]
    private UILabel _labelItemName;

    // アイテム数
    [SerializeField]
    private UILabel _labelNum;


    private API_ranking_getRankingInfo.itemList _itemList;


    public void SetData(API_ranking_getRankingInfo.itemList itemList)
    {
        _itemList = itemList;

        // サムネイル表示
        if (_charaThumbnail == null)
        {
            _charaThumbnail = SACustomBehaviour.CreateWork(_prefItemThumb, _objThumbRoot.transform).GetComponent<UIObj_CharacterThumbnail>();
            // Scale is set only at creation, and a reused thumbnail keeps it.
            _charaThumbnail.transform.localScale = new Vector2(0.5f, 0.5f);
        }
        // The same thumbnail component that ranking cells use takes the item entry here.
        _charaThumbnail.SetData(itemList);


        // レアランク
        _sprItemRareRank.spriteName = UIObjCommon_SetStatus.SetReraRankSpriteName(_itemList.RARE_RANK, 0);

        // アイテム名
        _labelItemName.text = _itemList.ITEM_NAME;

        // アイテム数
        _labelNum.text = _itemList.COUNT + _itemList.UNIT_NAME;

    }
}
