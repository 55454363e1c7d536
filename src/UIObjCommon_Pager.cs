/*
 * Builds one page-indicator cell per page under a grid and lights the cell of the zero-based
 * current page. init destroys the old cells, creates length new ones switched off, lays them out,
 * then selects the given page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIObjCommon_Pager : AppCustomBehaviour
{

	[SerializeField]
	private UIGrid _gridRoot;
	[SerializeField]
	private GameObject _prefPagerCell;

	private int _currentPage = 0;

	List<UIObjCommon_PagerCell> _cellObjects = new List<UIObjCommon_PagerCell>();

	public void init(int currentPage, int length)
	{
		//当たり判定だけ最速で外す
		for (int i = 0; i < _cellObjects.Count; i++)
		{
			// Unparenting first keeps Reposition from laying out old cells, since Destroy is
			// deferred to the end of the frame.
			_cellObjects[i].transform.parent = null;
			GameObject.Destroy(_cellObjects[i].gameObject);
		}
		_cellObjects = new List<UIObjCommon_PagerCell>();
		for (int i = 0; i < length; i++)
		{
			GameObject newOne = CreateWork(_prefPagerCell, _gridRoot.transform);
			UIObjCommon_PagerCell cell = newOne.GetComponent<UIObjCommon_PagerCell>();

			cell.setState(false);

			_cellObjects.Add(cell);
		}
		_gridRoot.Reposition();

		setCurrentPage(currentPage);
	}

	public void setCurrentPage(int targetPage)
	{
		if (_cellObjects == null || _cellObjects.Count <= 0)
		{
			return;
		}

		// Out-of-range pages are ignored, leaving the old highlight and _currentPage as they were.
		if (targetPage < 0 || targetPage >= _cellObjects.Count)
		{
			return;
		}

		// After init builds fewer cells, the old index can exceed the new count, so it is cleared
		// only while still valid.
		if (_currentPage < _cellObjects.Count)
		{
			_cellObjects[_currentPage].setState(false);
		}
		_cellObjects[targetPage].setState(true);

		_currentPage = targetPage;

	}

	public int getCurrentPage()
	{
		return _currentPage;
	}
}
