/*
 * A debug pop-up page that lists strings handed over by the opening page and reports back the one
 * the user picks. UIInit clones a template icon under a grid once per string and names each clone
 * after its string, then hides the template. Clicking any button other than the return button
 * stores that button's name as a Result on SAStackManager and then goes back a page.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;


public class UIPageDebug_SelectPopUp : UIPageAppBase
{
    public class Result
    {
        public string SelectedElementName = string.Empty;

        public Result(string name)
        {
            SelectedElementName = name;
        }
    }

    public class Sender : WeldaNex.SAUIContentBase.SenderBase
    {
        public List<string> DataList;
        public Sender(List<string> dic)
        {
            DataList = dic;
        }
    }

    [SerializeField]
    private GameObject _icon;

    [SerializeField]
    private UIGrid _grid;




	// Use this for initialization
	protected override void UIInit ()
    {
        var sendData = GetSenderObject<Sender>();

        foreach( var item in sendData.DataList )
        {
            var workObject = CreateWork(_icon, _grid.transform);
            workObject.GetComponentInChildren<UILabel>().text = item;
            // The clone's name doubles as the returned value, because UIButtonClicked reads
            // btn.name.
            workObject.name = item;
        }
        // The template is hidden only after cloning, so the clones still copy its active state.
        _icon.SetActive(false);
        _grid.repositionNow = true;

        SetInitComplete();
	}
	
    protected override void UIInitEnd()
    {
        base.UIInitEnd();
    }

    // Update is called once per frame
    protected override void UIUpdate ()
    {
        base.UIUpdate();
	}

    protected override void UIButtonClicked (UIButton btn)
    {
        if (btn.name == "bt_Return")
        {
            OwnerScreenManager.BackPage();
            return;
        }

        // The return button leaves before this line, so cancelling stores no Result.
        SAStackManager.set(new Result(btn.name));
        OwnerScreenManager.BackPage();
    }
}
