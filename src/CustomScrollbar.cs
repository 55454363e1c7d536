using UnityEngine;

/// <summary>
/// スクロールバーの位置の設定
/// </summary>
public class CustomScrollbar : MonoBehaviour {

    //スクロールバーの目盛り
    [SerializeField]
    UISprite _backGround;
    //スクロールバーのつまみ
    [SerializeField]
    UISprite _thumb;
	//参照のためにGetComponent可（inspector上でやるとこなっちゃう）
	[SerializeField]
	CustomScrollView _customScrollView;

	float _barStartPos;
    float _barEndPos;

	// Use this for initialization
	void Start () 
    {
        //スクロールバーの一番上の座標を保存
        _barStartPos = _backGround.transform.localPosition.y;
        //スクロールバーの一番下のy座標を保存
        _barEndPos = Mathf.Abs(_backGround.drawingDimensions.w) + Mathf.Abs(_backGround.drawingDimensions.y);
        //サムの初期の位置の設定
        setThumbPosition(_barStartPos);
	}
	
	// Update is called once per frame
	void Update () 
    {
		if(_customScrollView.InitDataFlg && _customScrollView.MaxAllColumn > 0)
		{
			float distance = _barStartPos - _barEndPos/_customScrollView.MaxAllColumn * _customScrollView.ColumnCount;
			setThumbPosition(distance);
		}
	}
	/// <summary>
	/// サムの位置の設定
	/// </summary>
	/// <param name="y">スクロールバーのy座標.</param>
    void setThumbPosition(float y)
    {
        _thumb.transform.localPosition = new Vector2(_backGround.transform.localPosition.x, y);
    }
}
