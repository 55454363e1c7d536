/*
 * A scroll view for large lists that reuses a fixed pool of item objects. It creates enough
 * objects for the visible rows plus two extra rows. When a row-leading item leaves the clip area,
 * CustomScrollViewItem calls ItemIsInvisible. That method moves the row counter, switches the
 * panel pivot, resets the panel position and asks the callback to refill the same pooled objects
 * from a new data index. initializeScrollView supplies the callback and the data count, and
 * Start's coroutine waits for it before the first fill at index 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// NGUIのDraggablePanelで実現しているScrollViewを多数のアイテムを含む場合でも読み込み速度が遅くならないよう軽量化を図ったコンポーネント
/// 用意するとこ
/// 一行当たりのアイテム個数が決められているGrid、一行目もしくは一列目を起点にGridが一個ずつ表示・描画されていき、
/// Gridが中途半端に切れているようだとバグるのでScrollViewの高さはGridのCellの高さの倍数に設定してください。
/// Gridの中身として表示する予定のゲームオブジェクト（アイコンなど）
/// UIのScrollBar使いたかったらコンポーネント用意してね
/// 
/// 使い方
/// 必要なもの一式を用意し、CustomScrollViewのinitializeScrollView関数で初期化処理、
/// 初期化処理を行った後は自動的にcallbackDelegateの処理が実行される。
/// </summary>
public class CustomScrollView : MonoBehaviour
{
	//各アイテム(Grid)に新たにコンポーネント追加したい時は下のcallbackDelegateを修正
	public delegate void setDelegate(int index,List<GameObject> gmList);
	/// <summary>
	/// This callback fills every pooled object from a starting data index.
	/// </summary>
	setDelegate _setIconData;

    //NGUIのUIScrollViewをアタッチ
    public UIScrollView draggablePanel;
    [SerializeField]
    private UIGrid _grid;
    [SerializeField]
    private GameObject _item;
    private int maxDataCount;

    //縦列
    private int _screenIconCount;
    private int _maxLine;
    //横列
    private int _maxColumn;
    //一番下の横列
    private int _maxAllColumn;
    //現在表示している行数
    private int _columnCount;
    //各アイテムGameOjbectの縦高さ
    private float _cellHeight;

    private bool _initDataFlg;
    public int MaxAllColumn
    {
    	get{return _maxAllColumn;}
    }
    public int ColumnCount
    {
    	get{return _columnCount;}
    }
    public bool InitDataFlg
    {
        get{return _initDataFlg;}
    }
    //ScrollView位置管理用
    public enum TYPE
    {
        START,
        MIDDLE,
        END
    }
    //ScrollView位置管理用
    TYPE currentType;
    //GridのItemGameObjectをGridを開くたびに新たに作る必要が無いように、保管しておく場所
    List<GameObject> gmList = new List<GameObject>();

	// Use this for initialization
	void Start () 
    {
        currentType = TYPE.START;
        _maxLine = _grid.maxPerLine;
        UIPanel panel = draggablePanel.GetComponent<UIPanel>();
        // Visible rows are the clip height divided by the grid cell height, truncated. For
        // example, 600 / 100 gives 6.
        _maxColumn = (int)(panel.baseClipRegion.w / _grid.cellHeight);
        if(panel.baseClipRegion.w % _grid.cellHeight != 0)
        {
            AppDebug.LogError("ScrollViewの高さをGridのCellHeightの倍数で設定して下さい");
        }

        // For example, 4 items per line and 6 visible rows give 24 on screen, and the loop below
        // creates 24 + 8 = 32 objects.
        _screenIconCount = _maxLine * _maxColumn;
        // The item's collider height can differ from the grid cellHeight. ItemIsInvisible uses
        // both values in its thresholds.
        _cellHeight = _item.GetComponent<UnityEngine.BoxCollider>().size.y;
        for(int i = 0; i < _screenIconCount+(_maxLine*2) ; i++)
        {
            GameObject obj = GameObject.Instantiate(_item) as GameObject;
            obj.transform.parent = _grid.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            //行の先頭であれば
            if(i%_maxLine == 0)
            {
                // Only the first object of each row gets CustomScrollViewItem, so each row
                // triggers at most one visibility callback.
                CustomScrollViewItem arg = obj.AddComponent<CustomScrollViewItem>();
                arg.scroll = this;
            }
            gmList.Add(obj);
        }
        _grid.Reposition();
        //setting for draggablePanel
        draggablePanel.contentPivot = UIWidget.Pivot.TopLeft;
        // With the top-left pivot, ResetPosition puts the content at the top, so clipOffset should
        // be close to zero.
        draggablePanel.ResetPosition();

        //もし設計が適正じゃなかったらここで跳ばす
        if(Math.Abs(panel.clipOffset.y) > 1)
        {
            AppDebug.LogError("UIGridの初期位置が正しくありません。");
        }
        StartCoroutine(DataLoadWait());
	}
    IEnumerator DataLoadWait()
    {
		while(true)
		{
           	if(_initDataFlg)
           	{
           		break;
           	}
           	yield return 0;
       	}
		// This is the number of rows that can be scrolled. For example, 50 items at 4 per line
		// gives ceil(12.5) = 13 rows, minus 6 visible rows, which is 7. The result is zero or
		// negative when all the data fits on screen.
		_maxAllColumn = (int)Math.Ceiling( (float)maxDataCount / (float)_maxLine) - _maxColumn;
        //待ちが成功したらコールバック関数を実行（初期化）
        if(_setIconData != null)
        {
            // The first fill always starts at data index 0.
            setIconData(0,gmList);
        }
        yield return 0;
    }
	
	// Update is called once per frame
	void Update ()
    {	
	}

    //Item（Grid）位置管理メソッド
    public void ItemIsInvisible(GameObject item)
    {
        int oldColumn = _columnCount;
        // The panel's local y shows how far the content has been dragged away from its pivot
        // position.
        float height = draggablePanel.transform.localPosition.y;
        switch(currentType)
        {
            case TYPE.START:
                {
                    // At the start the counter can only move forward. In the end state it can only
                    // move back.
                    if(height > -(_grid.cellHeight-_cellHeight))
                    {
                        _columnCount++;
                    }
                    break;
                }

            case TYPE.MIDDLE:
                {
                    if(height > _cellHeight)
                    {
                        _columnCount++;
                    }
                    else if(height < -(_cellHeight))
                    {
                        _columnCount--;
                    }
                    break;
                }

            case TYPE.END:
                {
                    if( height < (_grid.cellHeight-_cellHeight) )
                    {
                        _columnCount--;
                    }
                    break;
                }
            default:
                {
                    break;
                }
        }

        // Pivots are top for the first row, bottom for the last and center in between.
        // ResetPosition below then snaps the content to the chosen pivot. A count of 0 is checked
        // first, so it wins when _maxAllColumn is also 0.
        if(_columnCount == 0)
        {
            currentType = TYPE.START;
            draggablePanel.contentPivot = UIWidget.Pivot.TopLeft;
        }
        else if(_columnCount == _maxAllColumn)
        {
            currentType = TYPE.END;
            draggablePanel.contentPivot = UIWidget.Pivot.BottomLeft;
        }
        else
        {
            currentType = TYPE.MIDDLE;
            draggablePanel.contentPivot = UIWidget.Pivot.Center;
        }

		//列に変更があったら
        if(oldColumn != _columnCount)
        {
			//panelの位置調整
			draggablePanel.ResetPosition();

			//中間位置であったら
            //最初と最後の表示が変わらないように調整
            int index;
            // The pool keeps one row above the view while in the middle and two rows above at the
            // end. For example, with 4 per line, row 5 in the middle gives 20 - 4 = 16. The end
            // row 7 gives 28 - 8 = 20.
            if(_columnCount < 2)
            {
                index = 0;
            }
            else if(_columnCount == _maxAllColumn)
            {
                index = (_columnCount*_maxLine) - (_maxLine*2);
            }
            else
            {
                index =  ((_columnCount)*_maxLine) - (_maxLine);
            }
            //コールバック関数を通して初期化
            if(_setIconData != null)
            {
                setIconData(index,gmList);
            }
        }
    }

    void setIconData(int index,List<GameObject> gmList)
    {
        _setIconData(index,gmList);
    }
    /// <summary>
    /// The flag is set last. DataLoadWait only continues once it is true, so the count and callback
    /// are already in place when the first fill runs.
    /// </summary>
    public void initializeScrollView(setDelegate func,int dataCount)
    {
        _setIconData = func;
        maxDataCount = dataCount;
		_initDataFlg = true;
    }
}
