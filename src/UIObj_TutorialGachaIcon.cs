/*
 * Shows one gacha result icon. It requests the unit icon sprite asynchronously, and IsInit turns
 * true in the load callback, which the result page polls. The rarity star sprite suffix comes from
 * the rank divided by 10.
 */
using UnityEngine;
using WeldaNex;

public class UIObj_TutorialGachaIcon : SACustomBehaviour
{
    [SerializeField]
    private UISprite _rareStarImage;
    [SerializeField]
    private UISprite _mainIcnoImage;
    [SerializeField]
    private UIPlayTween pTw;

    public bool IsInit { get; set; }
    public void SetUp(string filePath , int rareRank)
    {
        string unitFilePath = AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_ICON, filePath, 0);
        SAResourceManager.SetSprite(unitFilePath,
                                         LoadEndWait,
                                         _mainIcnoImage);
        IsInit = false;
        // For example, a rank of 30 gives suffix 3.
        _rareStarImage.spriteName = "Common_UI_ico_rare_01_0" + (int)Mathf.Ceil(rareRank / 10);
    }
    private void LoadEndWait(string resID, System.Object obj)
    {
        IsInit = true;
    }
    public void SetShow()
    {
        pTw.Play(true);
    }
}
