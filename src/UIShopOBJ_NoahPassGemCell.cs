/*
 * Gem-shop cell for the pass item: SetData stores the cell ID and requests a fixed icon sprite,
 * the load callback makes the icon visible, and GetCellID returns the stored ID.
 */
using UnityEngine;
using WeldaNex;

// ---------------------------------------------
/// <summary>
/// ジェム交換所用 ノア補正券セル
/// </summary>
public class UIShopObj_NoahPassGemCell : SACustomBehaviour
{
    // データが未定のため直に文字埋め込み
    public const string REWARD_ITEM_RES_ID = "RES_ID_I40500001_ICON";

    [SerializeField]
    private UISprite _itemTex;

    private int _cellID;
    public void SetData(int cellID)
    {
        _cellID = cellID;
        SAResourceManager.SetSprite(REWARD_ITEM_RES_ID, SetSpriteCallback, _itemTex, false);
    }

    public void SetSpriteCallback(string resID, object newObj)
    {
        _itemTex.gameObject.SetActive(true);
    }

    public int GetCellID()
    {
        return _cellID;
    }
}
