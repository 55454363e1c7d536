/*
 * Fills one gacha pickup entry from a lineup item: SetData writes the name, turns on rarity
 * markers, requests the character icon sprite through the resource manager, and blanks all three
 * skill name and text label pairs.
 */
using UnityEngine;


/// <summary>
/// ガチャピックアップ用obj
/// </summary>
public class UIObjGacha_PickUp : WeldaNex.SACustomBehaviour
{
	
	#region UI field

	[UnityEngine.SerializeField]
	private UISprite _charaSprite;
	[UnityEngine.SerializeField]
	private UILabel _skillNameText1;
	[UnityEngine.SerializeField]
	private UILabel _skillText1;
	[UnityEngine.SerializeField]
	private UILabel _skillNameText2;
	[UnityEngine.SerializeField]
	private UILabel _skillText2;
	[UnityEngine.SerializeField]
	private UILabel _skillNameText3;
	[UnityEngine.SerializeField]
	private UILabel _skillText3;
	[UnityEngine.SerializeField]
	private UILabel _nameText;
	[UnityEngine.SerializeField]
    private GameObject[] _rareObj;
	#endregion

	#region publicメソッド
	public void SetData( WeldaNex.SAUIContentManager manager,API_gacha_itemLineup.gachaItem gachaItem ) {
		if( _nameText ) {
			_nameText.text = gachaItem.ITEM_NAME.ToString();
		}
        // Every ten points of RARE_RANK adds one marker on top of one base marker; for example
        // RARE_RANK 25 gives 25/10+1 = 3, turning on _rareObj[0] to [2], so the array needs at
        // least that many entries.
        int rank = (gachaItem.RARE_RANK / 10) +1;
        for (int cnt = 0; cnt < rank; cnt++)
        {
            _rareObj[cnt].SetActive(true);
        }
		if( _charaSprite ) {
			string key = gachaItem.FILE_PATH;
			key = gachaItem.FILE_PATH.ToUpper();

            // The icon resource ID wraps the upper-cased path, so a FILE_PATH of abc becomes
            // RES_ID_ABC_ICON.
            string resID = "RES_ID_" + key + "_ICON";

			WeldaNex.SAResourceManager.SetSprite( resID, ImageCallback, _charaSprite, false );

		}

		// Each pair is cleared only when both of its labels are assigned.
		if( _skillNameText1 && _skillText1 ) {
			_skillNameText1.text = string.Empty;
			_skillText1.text = string.Empty;
		}

		if( _skillNameText2 && _skillText2 ) {
			_skillNameText2.text = string.Empty;
			_skillText2.text = string.Empty;
		}

		if( _skillNameText3 && _skillText3 ) {
			_skillNameText3.text = string.Empty;
			_skillText3.text = string.Empty;
		}
	}

	/// <summary>
	/// キャラアイコン画像設定用コールバック
	/// </summary>
	/// <param name="resID">Res I.</param>
	/// <param name="newObj">New object.</param>
	public void ImageCallback( string resID, object newObj ) {
	}
	#endregion

}
