/*
 * Tracks a one-based current page and a total, and mirrors them onto a page label and arrow
 * buttons. Every setter and move calls _RedrawPager, which enables the left arrows only past page
 * 1 and the right arrows only before the last page. The jump-to-end arrows are optional and are
 * skipped when not assigned.
 */
using UnityEngine;
using WeldaNex;

public class UIObjCommon_PageFrame : SACustomBehaviour
{
    [SerializeField]
    UIButton _btArrowLeft;
    [SerializeField]
    UIButton _btArrowAllLeft;
    [SerializeField]
    UIButton _btArrowRight;
    [SerializeField]
    UIButton _btArrowAllRight;
    [SerializeField]
    UILabel _label;

    int _currentPage = 1;
    int _totalPage = 1;

    public void SetPage(int nowPage, int maxPage)
    {
        _currentPage = nowPage;
        _totalPage = maxPage;
        _RedrawPager();
    }

    /// <summary>
    /// Keeps the previously set total, which is 1 until a two-argument call sets it.
    /// </summary>
    public void SetPage(int nowPage)
    {
        SetPage(nowPage, _totalPage);
    }

    /// <summary>
    /// Clamps at the total and returns true when the page did not change, e.g. page 3 of 3 stays 3
    /// and returns true.
    /// </summary>
    public bool MoveNextPage()
    {
        int lastPage = _currentPage;
        _currentPage++;
        if (_currentPage > _totalPage)
        {
            _currentPage = _totalPage;
        }
        _RedrawPager();

        return lastPage == _currentPage;
    }

    /// <summary>
    /// Same as MoveNextPage but clamps at page 1, so true means it was already on the first page.
    /// </summary>
    public bool MovePrevPage()
    {
        int lastPage = _currentPage;
        _currentPage--;
        if (_currentPage < 1)
        {
            _currentPage = 1;
        }
        _RedrawPager();

        return lastPage == _currentPage;
    }

    public int GetCurrentPage()
    {
        return _currentPage;
    }

    public int GetTotalPage()
    {
        return _totalPage;
    }

    public override string ToString()
    {
        return "pager " + _currentPage + "/" + _totalPage;
    }

    private void _RedrawPager()
    {
        if (_currentPage <= 1)
        {
            _btArrowLeft.isEnabled = false;
            if (_btArrowAllLeft)
            {
                _btArrowAllLeft.isEnabled = false;
            }
        }
        else
        {
            _btArrowLeft.isEnabled = true;
            if (_btArrowAllLeft)
            {
                _btArrowAllLeft.isEnabled = true;
            }
        }

        if (_currentPage >= _totalPage)
        {
            _btArrowRight.isEnabled = false;
            if (_btArrowAllRight)
            {
                _btArrowAllRight.isEnabled = false;
            }
        }
        else
        {
            _btArrowRight.isEnabled = true;
            if (_btArrowAllRight)
            {
                _btArrowAllRight.isEnabled = true;
            }
        }

        // A total of zero or less shows "1/1" instead of the raw numbers, though the arrow states
        // above still use them.
        if (_totalPage <= 0)
        {
            _label.text = "1/1";
        }
        else
        {
            _label.text = _currentPage + "/" + _totalPage;
        }
    }
}
