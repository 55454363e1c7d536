/*
 * Shows one mission row with its title, description, reward, progress bar and claim button. It
 * keeps the mission data so the page can read it back through MissionInfo when the row's button is
 * pressed. SetAchieveData derives the progress and picks the button state from CLEAR_FLG.
 */
using UnityEngine;
using WeldaNex;

public class UIAchivementObj_Cell : MonoBehaviour {


	[SerializeField]private UISlider _slider;
	[SerializeField]private UILabel _achieveNameLabel;
	[SerializeField]private UILabel _itemNameLabel;
	[SerializeField]private UILabel _btLabel;
	[SerializeField]private UILabel _percentLabel;
	[SerializeField]private UIButton _getButton;
	[SerializeField]private GameObject _clear;
	[SerializeField]private UILabel _descripton;
	[SerializeField]private UIObj_CharacterThumbnail _characterThumbnail;
	public enum CLEAR_TYPE{
		/// <summary>
		/// 未クリア
		/// </summary>
		NO_CLEAR = 1,
		/// <summary>
		/// クリア
		/// </summary>
		CLEAR = 2,
		/// <summary>
		/// クリア済
		/// </summary>
		COMPLETE = 3
	}
	private API_mission_getList.missionInfo _info;



	public API_mission_getList.missionInfo MissionInfo () {
		return _info;
	}
	void Start () {
		
	}
	
	void Update () {
		
	}

	/// <summary>
	/// 実績情報セット
	/// </summary>
	public void SetAchieveData (API_mission_getList.missionInfo info) {

		_info = info;
		_achieveNameLabel.text = info.TITLE;
		_descripton.text = info.DESCRIPTION;
		_itemNameLabel.text = info.REWARD_ITEM_NAME + " [00FFB5]× " + info.REWARD_ITEM_AMOUNT.ToString() + "[-]";
		// Progress is clear count over total, capped at 1. For 7 of 5 the ratio 1.4 becomes 1.0,
		// and 2 of 3 gives 0.666, shown as 66% because the int cast truncates.
		float clearper = (float)info.USER_CLEAR_COUNT / (float)info.TOTAL_COUNT;
		if (clearper > 1.0f) {
			clearper = 1.0f;
		}
		_slider.value = (float)clearper;
		_percentLabel.text = ((int)(clearper * 100)).ToString () + "％";

		if(_characterThumbnail)
		{
			_characterThumbnail.SetData( info );
		}
		// Only CLEAR enables the claim button. CLEAR_FLG values outside these three cases change
		// neither the button nor the clear mark, leaving them as the prefab set them.
		switch(info.CLEAR_FLG)
		{
		  case (int)CLEAR_TYPE.NO_CLEAR :
				_btLabel.text = "進行中";
				_getButton.isEnabled = false;
			break;
		case (int)CLEAR_TYPE.CLEAR :
				_btLabel.text = "受け取る";
				_getButton.isEnabled = true;
				_clear.SetActive (true);
			break;
		case (int)CLEAR_TYPE.COMPLETE :
				_btLabel.text = "受取済み";
				_getButton.isEnabled = false;
				_clear.SetActive (true);
			break;
		}


	}

}
