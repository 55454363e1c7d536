/*
 * Attached to each row-leading pooled item. While the scroll panel is moving, it checks whether
 * its sprite lies inside the panel's clip area. When that changes, it turns its collider on or
 * off, and on leaving it notifies the scroll view so the rows shift.
 */
using UnityEngine;

public class CustomScrollViewItem : MonoBehaviour
{
    //スクロールビューの参照
    public CustomScrollView scroll;
    //各Itemの背景・非表示処理判定用
    public UISprite _backgroundSprite;
    UIPanel _panel;
    BoxCollider _thisCollider;
    public bool _isVisible = true;

    //Scrollの表示枠に入ったら見えるように、Scrollの表示枠から出たら見えないように
    void Start()
    {
        _thisCollider = gameObject.GetComponent<BoxCollider>();
        //スプライトの表示非表示処理の判定用にこちらも取得しておく
        _backgroundSprite = gameObject.GetComponent<UISprite>();
        // CustomScrollView sets scroll right after AddComponent, before this Start runs.
        _panel = scroll.draggablePanel.GetComponent<UIPanel>();
    }

    void Update()
    {
        // Checks run only while there is vertical momentum, so they stop once scrolling settles.
        if(Mathf.Abs(scroll.draggablePanel.currentMomentum.y) > 0)
        {
            CheckVisibilty();
        }
    }

    //Panelの位置を参照して、描画されるかどうか判定
    private void CheckVisibilty()
    {
        bool updatedIsVisible = _panel.IsVisible(_backgroundSprite);

        if (updatedIsVisible != _isVisible)
        {
            _isVisible = updatedIsVisible;
            //タッチ判定の切替
            _thisCollider.enabled = _isVisible;
			//非表示の判定が取れたら、非表示処理を実行
            if (!_isVisible)
            {
                scroll.ItemIsInvisible(this.gameObject);
            }
        }
    }

}
