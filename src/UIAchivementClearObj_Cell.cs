/*
 * Fills one completed-mission row by copying the mission's title and description into its two
 * labels.
 */
using UnityEngine;
using WeldaNex;

public class UIAchivementClearObj_Cell : MonoBehaviour {


	[SerializeField]private UILabel _achieveNameLabel;
	[SerializeField]private UILabel _descripton;


	/// <summary>
	/// 実績情報セット
	/// </summary>
	public void SetAchieveData (SAUIContentManager manager, API_mission_getList.missionInfo info) {

		_achieveNameLabel.text = info.TITLE;
		_descripton.text = info.DESCRIPTION;
	}

}
