/*
 * Keeps a list of character thumbnails drawn from one of three kinds of source list, re-sorts it
 * by a chosen key, and lays it out again under a grid in the new order. One of the SetListItem
 * overloads must run first, because it fills the list and stores the manager, scroll view and grid
 * that ListSort and SortChangeClicked rely on. SortChangeClicked opens the sort dialog with
 * SelectCallback as its handler, and that handler forwards the chosen key to ListSort. After each
 * sort with a known key, ListSort reparents the items, repositions the grid, may reset the scroll
 * view and then runs any callbacks registered through addCallback.
 */
using UnityEngine;
using System.Collections.Generic;

using WeldaNex;

public class UIObjCommon_SortMenu : SACustomBehaviour
{
    [SerializeField]
    UILabel _labelText;
    [SerializeField]
    UILabel _numLabelText;

    /// <summary>
    /// The list that ListSort sorts in place. The first SetListItem overload stores the caller's
    /// list reference itself, so sorting also reorders that caller's list. The other two overloads
    /// build a fresh list.
    /// </summary>
    List<UIObj_CharacterThumbnail> _characterListItem = new List<UIObj_CharacterThumbnail>();

    SAUIContentManager _manager;
    UIGrid _gridRoot;
    UIScrollView _scrollRoot;
    /// <summary>
    /// Display toggle for the thumbnails. It starts false, so the first DisplayChangeClicked passes
    /// true to every item.
    /// </summary>
    bool _nowDraw;
    /// <summary>
    /// Chooses what ListSort reparents under the grid. When true it moves each thumbnail's
    /// grandparent phantom entry; when false it moves the thumbnail itself. Only the phantom
    /// overload sets it true.
    /// </summary>
    bool _phantomFlag;
    bool _libraryFlag = false;
    /// <summary>
    /// The last key passed to ListSort. It is recorded even when the key has no matching case and
    /// nothing gets sorted.
    /// </summary>
    UIPageCommon_SortMenuDialog.SORT_DIV_LIST _nowSortDiv = UIPageCommon_SortMenuDialog.SORT_DIV_LIST.RARE_DESC;

    [SerializeField]
    UIButton _btExpansion;

    /// <summary>
    /// Multicast delegate built up by addCallback and invoked at the end of each ListSort that
    /// completes.
    /// </summary>
    System.Action sortFinishCallback = null;

    /// <summary>
    /// Overload for lists that already hold thumbnails. The count label is only rewritten when
    /// ownedNum is 0 or more; with 12 items and ownedNum 50 it reads "12/50", and with the default
    /// -1 it keeps its previous text.
    /// </summary>
    public void SetListItem(SAUIContentManager manager, List<UIObj_CharacterThumbnail> listItem, UIScrollView scrollRoot, UIGrid gridRoot, int ownedNum = -1)
    {
        _phantomFlag = false;

        _manager = manager;
        _characterListItem = listItem;

        _scrollRoot = scrollRoot;
        _gridRoot = gridRoot;
        // Each overload sets this mode before any ListSort call uses the grid's Reposition.
        _gridRoot.sorting = UIGrid.Sorting.Custom;

        if (ownedNum >= 0)
        {
            _numLabelText.text = listItem.Count.ToString() + "/" + ownedNum.ToString();
        }
    }

    /// <summary>
    /// Overload for phantom entries. Each entry needs a child named "thumbRoot" that in turn holds
    /// a child named "UIObj_CharacterThumbnail(Clone)" carrying the thumbnail component. ListSort
    /// later climbs two parents from that thumbnail to get back to the entry.
    /// </summary>
    public void SetListItem(SAUIContentManager manager, List<UIObj_PhantomListItem> listItem, UIScrollView scrollRoot, UIGrid gridRoot, int ownedNum = -1,bool isExpansionActive = false)
    {
        // Builds a new list, so sorting never reorders the caller's phantom list.
        _characterListItem = new List<UIObj_CharacterThumbnail>();
        _phantomFlag = true;
        foreach(UIObj_PhantomListItem item in listItem )
        {
            // Transform.FindChild returns null when no child has that name, so an entry without
            // this exact child structure fails here.
            GameObject thumbRoot = item.transform.FindChild("thumbRoot").gameObject;
            GameObject ctObj = thumbRoot.transform.FindChild("UIObj_CharacterThumbnail(Clone)").gameObject;
            UIObj_CharacterThumbnail ctItem = ctObj.GetComponent<UIObj_CharacterThumbnail>();
            _characterListItem.Add(ctItem);
        }


        _manager = manager;

        _scrollRoot = scrollRoot;
        _gridRoot = gridRoot;
        _gridRoot.sorting = UIGrid.Sorting.Custom;

        // Unlike the first overload, this one always writes the count. With 8 entries and ownedNum
        // -1 the label reads "8"; with ownedNum 20 it reads "8/20".
        _numLabelText.text = listItem.Count.ToString();
        if (ownedNum >= 0)
        {
            _numLabelText.text += "/" + ownedNum.ToString();
        }
        // The expansion button is optional. When it is shown, the count label shifts 12 units
        // left; when it is hidden, the label returns to its local origin.
        if(_btExpansion!=null)
        {
            _btExpansion.gameObject.SetActive(isExpansionActive);
            _numLabelText.transform.localPosition = isExpansionActive == true ? new Vector3(-12, 0, 0) : Vector3.zero;
        }
    }

    /// <summary>
    /// Overload for plain GameObjects. The thumbnail component must sit on each object itself,
    /// because GetComponent does not search its children.
    /// </summary>
    public void SetListItem(SAUIContentManager manager, List<GameObject> listItem, UIScrollView scrollRoot, UIGrid gridRoot, int ownedNum = -1)
    {
        _phantomFlag = false;
        _characterListItem = new List<UIObj_CharacterThumbnail>();
        foreach (GameObject item in listItem)
        {
            UIObj_CharacterThumbnail ctItem = item.GetComponent<UIObj_CharacterThumbnail>();
            _characterListItem.Add(ctItem);
        }


        _manager = manager;

        _scrollRoot = scrollRoot;
        _gridRoot = gridRoot;
        _gridRoot.sorting = UIGrid.Sorting.Custom;

        _numLabelText.text = listItem.Count.ToString();
        if (ownedNum >= 0)
        {
            _numLabelText.text += "/" + ownedNum.ToString();
        }
    }

    /// <summary>
    /// Chooses which mode string SortChangeClicked passes when it opens the dialog.
    /// </summary>
    public void SetLibraryFlag(bool flag)
    {
        _libraryFlag = flag;
    }

    /// <summary>
    /// Passes SelectCallback to the dialog so the dialog's choice comes back into ListSort. The
    /// only difference between the two branches is the string argument.
    /// </summary>
    public void SortChangeClicked()
    {
        if (_libraryFlag)
        {
            UIPageCommon_SortMenuDialog.OpenDialog(_manager, SelectCallback, "Library");
        }
        else
        {
            UIPageCommon_SortMenuDialog.OpenDialog(_manager, SelectCallback, string.Empty);
        }
    }

    /// <summary>
    /// Flips the stored state and pushes it to every item in the current list. Items added by a
    /// later SetListItem call only receive the state on the next click.
    /// </summary>
    public void DisplayChangeClicked()
    {
        _nowDraw = !_nowDraw;
        foreach (UIObj_CharacterThumbnail item in _characterListItem)
        {
            item.DrawStatus(_nowDraw);
        }
    }

    /// <summary>
    /// Each call adds another handler, and the handlers run in the order they were added. Nothing
    /// here removes a handler, so registering the same one twice makes it run twice per sort.
    /// </summary>
    public void addCallback(System.Action callback)
    {
        if (sortFinishCallback == null)
        {
            sortFinishCallback = callback;
        }
        else
        {
            sortFinishCallback += callback;
        }
    }

    /// <summary>
    /// Discards the list that ListSort returns; only its side effects on the grid and the label
    /// matter here.
    /// </summary>
    public void SelectCallback(UIPageCommon_SortMenuDialog.SORT_DIV_LIST key)
    {
        ListSort(key);
    }

    /// <summary>
    /// Each case sorts by one primary key and then breaks ties by RARE_RANK, then ITEM_CODE, then
    /// CHARA_ID, all in the same direction as the primary key. The two exceptions are the date
    /// cases and ELEMENT_ASC. A comparer returns the difference of the two values, and only the
    /// sign of that result matters.
    /// </summary>
    public List<UIObj_CharacterThumbnail> ListSort(UIPageCommon_SortMenuDialog.SORT_DIV_LIST key = UIPageCommon_SortMenuDialog.SORT_DIV_LIST.RARE_DESC)
    {
        // Stored before the switch, so GetNowSortDiv reports even a key that falls to the default
        // case.
        _nowSortDiv = key;
        switch (key)
        {
            //レアリティ：昇順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.RARE_ASC:
                // Ascending order: a negative difference puts item1 first. When two items are
                // equal on every compared field, List.Sort does not guarantee which of them comes
                // first.
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    if (item1.RARE_RANK != item2.RARE_RANK)
                        return item1.RARE_RANK - item2.RARE_RANK;
                    if (item1.ITEM_CODE != item2.ITEM_CODE)
                        return item1.ITEM_CODE - item2.ITEM_CODE;
                    return item1.CHARA_ID - item2.CHARA_ID;
                }
                );
                break;

            //レアリティ：降順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.RARE_DESC:
                // Descending order negates each difference. For example, with RARE_RANK 5 against
                // 3 the result is -(5-3) = -2, so the rank-5 item comes first.
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    if (item1.RARE_RANK != item2.RARE_RANK)
                        return -1 * (item1.RARE_RANK - item2.RARE_RANK);
                    if (item1.ITEM_CODE != item2.ITEM_CODE)
                        return -1 * (item1.ITEM_CODE - item2.ITEM_CODE);
                    return -1 * (item1.CHARA_ID - item2.CHARA_ID);
                }
                );
                break;

            //レベル：昇順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.LEVEL_ASC:
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    if (item1.LEVEL != item2.LEVEL)
                        return item1.LEVEL - item2.LEVEL;
                    if (item1.RARE_RANK != item2.RARE_RANK)
                        return item1.RARE_RANK - item2.RARE_RANK;
                    if (item1.ITEM_CODE != item2.ITEM_CODE)
                        return item1.ITEM_CODE - item2.ITEM_CODE;
                    return item1.CHARA_ID - item2.CHARA_ID;
                }
                );
                break;

            //レベル：降順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.LEVEL_DESC:
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    if (item1.LEVEL != item2.LEVEL)
                        return -1 * (item1.LEVEL - item2.LEVEL);
                    if (item1.RARE_RANK != item2.RARE_RANK)
                        return -1 * (item1.RARE_RANK - item2.RARE_RANK);
                    if (item1.ITEM_CODE != item2.ITEM_CODE)
                        return -1 * (item1.ITEM_CODE - item2.ITEM_CODE);
                    return -1 * (item1.CHARA_ID - item2.CHARA_ID);
                }
                );
                break;

            //体力：昇順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.HP_ASC:
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    if (item1.HP != item2.HP)
                        return item1.HP - item2.HP;
                    if (item1.RARE_RANK != item2.RARE_RANK)
                        return item1.RARE_RANK - item2.RARE_RANK;
                    if (item1.ITEM_CODE != item2.ITEM_CODE)
                        return item1.ITEM_CODE - item2.ITEM_CODE;
                    return item1.CHARA_ID - item2.CHARA_ID;
                }
                );
                break;

            //体力：降順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.HP_DESC:
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    if (item1.HP != item2.HP)
                        return -1 * (item1.HP - item2.HP);
                    if (item1.RARE_RANK != item2.RARE_RANK)
                        return -1 * (item1.RARE_RANK - item2.RARE_RANK);
                    if (item1.ITEM_CODE != item2.ITEM_CODE)
                        return -1 * (item1.ITEM_CODE - item2.ITEM_CODE);
                    return -1 * (item1.CHARA_ID - item2.CHARA_ID);
                }
                );
                break;

            //攻撃：昇順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.ATK_ASC:
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    if (item1.ATK != item2.ATK)
                        return item1.ATK - item2.ATK;
                    if (item1.RARE_RANK != item2.RARE_RANK)
                        return item1.RARE_RANK - item2.RARE_RANK;
                    if (item1.ITEM_CODE != item2.ITEM_CODE)
                        return item1.ITEM_CODE - item2.ITEM_CODE;
                    return item1.CHARA_ID - item2.CHARA_ID;
                }
                );
                break;

            //攻撃：降順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.ATK_DESC:
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    if (item1.ATK != item2.ATK)
                        return -1 * (item1.ATK - item2.ATK);
                    if (item1.RARE_RANK != item2.RARE_RANK)
                        return -1 * (item1.RARE_RANK - item2.RARE_RANK);
                    if (item1.ITEM_CODE != item2.ITEM_CODE)
                        return -1 * (item1.ITEM_CODE - item2.ITEM_CODE);
                    return -1 * (item1.CHARA_ID - item2.CHARA_ID);
                }
                );
                break;

            //速度：昇順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.SPD_ASC:
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    if (item1.SPD != item2.SPD)
                        return item1.SPD - item2.SPD;
                    if (item1.RARE_RANK != item2.RARE_RANK)
                        return item1.RARE_RANK - item2.RARE_RANK;
                    if (item1.ITEM_CODE != item2.ITEM_CODE)
                        return item1.ITEM_CODE - item2.ITEM_CODE;
                    return item1.CHARA_ID - item2.CHARA_ID;
                }
                );
                break;

            //速度：降順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.SPD_DESC:
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    if (item1.SPD != item2.SPD)
                        return -1 * (item1.SPD - item2.SPD);
                    if (item1.RARE_RANK != item2.RARE_RANK)
                        return -1 * (item1.RARE_RANK - item2.RARE_RANK);
                    if (item1.ITEM_CODE != item2.ITEM_CODE)
                        return -1 * (item1.ITEM_CODE - item2.ITEM_CODE);
                    return -1 * (item1.CHARA_ID - item2.CHARA_ID);
                }
                );
                break;

            //初期ランク：昇順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.RANK_ASC:
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    if (item1.RANK != item2.RANK)
                        return item1.RANK - item2.RANK;
                    if (item1.RARE_RANK != item2.RARE_RANK)
                        return item1.RARE_RANK - item2.RARE_RANK;
                    if (item1.ITEM_CODE != item2.ITEM_CODE)
                        return item1.ITEM_CODE - item2.ITEM_CODE;
                    return item1.CHARA_ID - item2.CHARA_ID;
                }
                );
                break;

            //初期ランク：降順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.RANK_DESC:
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    if (item1.RANK != item2.RANK)
                        return -1 * (item1.RANK - item2.RANK);
                    if (item1.RARE_RANK != item2.RARE_RANK)
                        return -1 * (item1.RARE_RANK - item2.RARE_RANK);
                    if (item1.ITEM_CODE != item2.ITEM_CODE)
                        return -1 * (item1.ITEM_CODE - item2.ITEM_CODE);
                    return -1 * (item1.CHARA_ID - item2.CHARA_ID);
                }
                );
                break;

            //入手日：昇順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.GET_DATE_ASC:
                // Both date cases order by CHARA_ID alone and use no tie-breakers.
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    return item1.CHARA_ID - item2.CHARA_ID;
                }
                );
                break;

            //入手日：降順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.GET_DATE_DESC:
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    return -1 * (item1.CHARA_ID - item2.CHARA_ID);
                }
                );
                break;
             
               //名前：昇順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.CHARA_ASC:
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    if (item1.ID != item2.ID)
                        return item1.ID - item2.ID;
                    if (item1.RARE_RANK != item2.RARE_RANK)
                        return item1.RARE_RANK - item2.RARE_RANK;
                    if (item1.ITEM_CODE != item2.ITEM_CODE)
                        return item1.ITEM_CODE - item2.ITEM_CODE;
                    return item1.CHARA_ID - item2.CHARA_ID;
                }
                );
                break;

            //名前：降順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.CHARA_DESC:
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    if (item1.ID != item2.ID)
                        return -1 * (item1.ID - item2.ID);
                    if (item1.RARE_RANK != item2.RARE_RANK)
                        return -1 * (item1.RARE_RANK - item2.RARE_RANK);
                    if (item1.ITEM_CODE != item2.ITEM_CODE)
                        return -1 * (item1.ITEM_CODE - item2.ITEM_CODE);
                    return -1 * (item1.CHARA_ID - item2.CHARA_ID);
                }
                );
                break;

            //属性：昇順
            case UIPageCommon_SortMenuDialog.SORT_DIV_LIST.ELEMENT_ASC:
                // The attribute is sorted ascending, but its tie-breakers are negated. Two items
                // with the same ATTRIBUTE_CODE and RARE_RANK 5 and 3 therefore put the rank-5 item
                // first, unlike the other ascending cases.
                _characterListItem.Sort(delegate (UIObj_CharacterThumbnail item1, UIObj_CharacterThumbnail item2)
                {
                    if (item1.ATTRIBUTE_CODE != item2.ATTRIBUTE_CODE)
                        return item1.ATTRIBUTE_CODE - item2.ATTRIBUTE_CODE;
                    if (item1.RARE_RANK != item2.RARE_RANK)
                        return -1 * (item1.RARE_RANK - item2.RARE_RANK);
                    if (item1.ITEM_CODE != item2.ITEM_CODE)
                        return -1 * (item1.ITEM_CODE - item2.ITEM_CODE);
                    return -1 * (item1.CHARA_ID - item2.CHARA_ID);
                }
                );
                break;

            // An unknown key only logs and returns here. The label, the grid order, the scroll
            // position and the callbacks are all left untouched.
            default:
                AppDebug.LogError("ソートが存在しません :" + key);
                return _characterListItem;
        }

        // Looks up the label text for the key in the dialog's static buttonTextList.
        _labelText.text = UIPageCommon_SortMenuDialog.buttonTextList[key];

        if (_phantomFlag)
        {
            foreach (UIObj_CharacterThumbnail item in _characterListItem)
            {
                // Reverses the lookup in the phantom overload: the thumbnail's parent is
                // thumbRoot, and thumbRoot's parent is the entry.
                GameObject obj = item.transform.parent.gameObject;
                GameObject phantom = obj.transform.parent.gameObject;
                UIObj_PhantomListItem ctObj = phantom.GetComponent<UIObj_PhantomListItem>();
                ctObj.gameObject.SetActive(true);
                // Detaching before reattaching matters because Unity appends a transform as the
                // last child when its parent changes. Setting the same parent again would not move
                // it. Walking the sorted list this way leaves the grid's children in sorted order.
                ctObj.gameObject.transform.parent = null;
                ctObj.gameObject.transform.parent = _gridRoot.transform;
            }
        }
        else
        {
            foreach (UIObj_CharacterThumbnail item in _characterListItem)
            {
                // Activates every item, so any that were hidden before the sort become visible
                // again.
                item.gameObject.SetActive(true);
                item.gameObject.transform.parent = null;
                item.gameObject.transform.parent = _gridRoot.transform;
            }
        }
        // Lays out the grid only after every child has been moved into order.
        _gridRoot.Reposition();

        // Scroll y Modify
        float height = _gridRoot.cellHeight * (_characterListItem.Count / _gridRoot.maxPerLine);
        float viewY = _scrollRoot.GetComponent<UIPanel>().GetViewSize().y;
        // Resets the scroll view only when the computed content height is larger than the panel's
        // visible height.
        if (viewY < height)
        {
            _scrollRoot.ResetPosition();
        }

        // Callbacks run after the layout, so they see the grid in its final order.
        if(sortFinishCallback != null)
        {
            sortFinishCallback();
        }

        // Returns the same list instance the class keeps, not a copy.
        return _characterListItem;
    }

    /// <summary>
    /// Overwrites the count label directly with "num1/num2", for example 3 and 10 give "3/10".
    /// </summary>
    public void SetNumLabelText(int num1, int num2)
    {
		_numLabelText.text = num1.ToString () + "/" + num2.ToString ();
    }

    /// <summary>
    /// Returns the key from the most recent ListSort call, or RARE_DESC if ListSort has not been
    /// called yet.
    /// </summary>
    public UIPageCommon_SortMenuDialog.SORT_DIV_LIST GetNowSortDiv()
    {
        return _nowSortDiv;
    }
}
