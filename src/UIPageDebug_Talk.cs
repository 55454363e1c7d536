/*
 * A debug page for starting a conversation from a chosen talk resource. The text of the scene
 * object lblFileName serves as the resource ID. btStart puts that text on SAStackManager under
 * UIPageCommon_Talk::talkJsonResID and opens the common talk page, while bt_Test01 uses a fixed
 * test ID instead.
 */
using UnityEngine;
using WeldaNex;

public class UIPageDebug_Talk : UIPageAppBase {

	private enum STATE{
		IDLE,
		WAIT_FOR_SELECT_LIST
	};
	private STATE curState;
	
    [SerializeField]
    private UILabel _labelFileNameList;

	// Use this for initialization
    protected override void UIInit ()
    {
        SetInitComplete();
	}
	
	void OnClickFileList(string name) {
		GameObject lbl = GameObject.Find ("lblFileName");
		lbl.GetComponent<UILabel> ().text = name;
	}
	
	protected override bool UITouchEnableTriggerd() {
		base.UITouchEnableTriggerd();

		// Coming back from a selection list in this state, the picked string is taken off
		// SAStackManager and shown as the file name. The state then returns to IDLE so this runs
		// only once.
		if (curState == STATE.WAIT_FOR_SELECT_LIST) {
			string sel = SAStackManager.get<string>();
			
			GameObject lbl = GameObject.Find ("lblFileName");
			lbl.GetComponent<UILabel> ().text = sel;
			
			curState = STATE.IDLE;
		}
		return true;
	}


	protected override void UIButtonClicked (UIButton btn)
	{
		switch (btn.name) {
		case "bt_Back":
			OwnerScreenManager.BackPage();
			break;

		case "btStart":
		{
			GameObject lbl = GameObject.Find("lblFileName");
			// Whatever the label currently shows is used unchanged as the resource ID.
			string fileName = lbl.GetComponent<UILabel>().text;
			
			SAStackManager.set("UIPageCommon_Talk::talkJsonResID", fileName );
			OwnerScreenManager.PageOpen("RES_ID_UIPageCommon_Talk", true);
			break;
		}
		
		case "bt_Test01":
		{
			SAStackManager.set("UIPageCommon_Talk::talkJsonResID", "talk_test001_json");
			OwnerScreenManager.PageOpen("RES_ID_UIPageCommon_Talk", true);
			break;
		}

		// Does nothing on this page.
		case "bt_Return":
			break;
		}
	}
}
