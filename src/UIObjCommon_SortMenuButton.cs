/*
 * One entry of the sort menu: stores the sort key, display text and an id for the dialog to read
 * back, and toggles a frame to mark selection.
 */
using WeldaNex;
using UnityEngine;

public class UIObjCommon_SortMenuButton : SACustomBehaviour
{
    [SerializeField]
    UILabel _label;
    [SerializeField]
    GameObject _selectFrame;

    UIPageCommon_SortMenuDialog.SORT_DIV_LIST _key;
    string _text;
	int    _objId;

    public string Text
    {
        get { return _text; }
    }

	public int ObjID
	{
		get { return _objId; }
	}

    public UIPageCommon_SortMenuDialog.SORT_DIV_LIST Key
    {
        get { return _key; }
    }


    /// <summary>
    /// Only setText is shown; the key and id are kept for the getters.
    /// </summary>
    public void SetData(UIPageCommon_SortMenuDialog.SORT_DIV_LIST setKey, string setText, int setId )
    {
        _key = setKey;
        _text = setText;
        _label.text = setText;
        _objId = setId;
    }

    public void Select()
    {
        _selectFrame.SetActive(true);
    }

    public void NotSelect()
    {
        _selectFrame.SetActive(false);
    }
}
