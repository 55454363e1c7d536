/*
 * Dims the talk screen except for one rectangle by surrounding it with four large mask textures.
 * It bobs an arrow at the rectangle's top edge and sizes a tap area to the rectangle.
 * ClearFocusArea leaves no gap in the masks, nearly hides the panel and stretches the tap area to
 * 640×1138. Start caches the children used by the other methods, so it must run before them.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// ストーリー会話のフォーカスエリア.
/// </summary>
public class UIObj_TalkFocusArea : WeldaNex.SACustomBehaviour
{
    private UIPanel panelFocusArea;

    private Transform bt_TapArea;


    private Transform[] focusPanelTran;
    private UITexture [] focusPanelTex;


	/// <summary>
	/// 初期化.
	/// </summary>
	public void Start ()
	{
		panelFocusArea = this.GetComponent<UIPanel>();

        // The order top, left, right, bottom fixes the indexes 0 to 3 that _SetMaskArea uses.
        this.focusPanelTran = new Transform[]
        {
            this.transform.FindChild("top").transform,
            this.transform.FindChild("left").transform,
            this.transform.FindChild("right").transform,
            this.transform.FindChild("bottom").transform,
        };

        this.focusPanelTex = new UITexture[]
        {
            this.transform.FindChild("top").GetComponent<UITexture>(),
            this.transform.FindChild("left").GetComponent<UITexture>(),
            this.transform.FindChild("right").GetComponent<UITexture>(),
            this.transform.FindChild("bottom").GetComponent<UITexture>(),
        };

        bt_TapArea = this.transform.FindChild("bt_TapArea");
	}

	/// <summary>
	/// 注視エリアを設定する.
	/// </summary>
	/// <param name="top"></param>
	/// <param name="left"></param>
	/// <param name="width"></param>
	/// <param name="height"></param>
	public void SetFocusArea (int top, int left, int width, int height)
	{
        // 各エリアの調整
        this._SetMaskArea(top, left, width, height);

        // 矢印
        GameObject objectArrow = this.transform.FindChild("iconArrow").gameObject;
        // Stopping the looping tween first keeps an earlier arrow path from continuing from the
        // old position.
        iTween.Stop(objectArrow);
        // The arrow is centered horizontally on the rectangle at its top edge.
        objectArrow.transform.localPosition = new Vector2(left + (width / 2), top);

        // BGの矢印のアニメーション
        this._ArrowAnimation(objectArrow);

		panelFocusArea.gameObject.SetActive(true);
		// An alpha of 0.8 lets the masked area dim what lies beneath it.
		panelFocusArea.alpha = 0.8f;

		// タップの当たり判定を調整
		bt_TapArea.localPosition = new Vector2 (left + (width / 2), top - (height / 2));
		// The tap area is centered on the rectangle (y = top − height / 2) and gets the same width
		// and height.
		bt_TapArea.GetComponent<UIWidget> ().width = width;
		bt_TapArea.GetComponent<UIWidget> ().height = height;
	}

	/// <summary>
	/// 注視エリアをクリアする.
	/// </summary>
	public void ClearFocusArea ()
	{
        // 各エリアの調整
        this._SetMaskArea(0, 400, 0, 0);


        panelFocusArea.gameObject.SetActive(true);
		// The panel stays active but at 0.01 alpha, so the masks are practically invisible.
		panelFocusArea.alpha = 0.01f;

		// タップの当たり判定を調整
		bt_TapArea.localPosition = new Vector2 (0, 0);
		// The tap area becomes 640×1138 at the origin, so a tap anywhere registers.
		bt_TapArea.GetComponent<UIWidget> ().width = 640;
		bt_TapArea.GetComponent<UIWidget> ().height = 1138;
	}

    /// <summary>
    /// 注視エリア外のマスクを配置する.
    /// </summary>
    /// <param name="top"></param>
    /// <param name="left"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    private void _SetMaskArea(int top, int left, int width, int height)
    {
        // Each mask is 2000 units, and the offsets place its near edge on the rectangle when the
        // widget is centered on its position. With top 300 and height 200, the top mask's center
        // is at 1300 (lower edge 300), and the bottom mask's center is at −900 (upper edge 100).
        int ADJUST_LENGTH = 1000;

        // 上
        this.focusPanelTran[0].transform.localPosition = new Vector3(0, ADJUST_LENGTH + top, 0);
        this.focusPanelTex[0].width = ADJUST_LENGTH * 2;
        this.focusPanelTex[0].height = ADJUST_LENGTH * 2;
        // 下
        this.focusPanelTran[3].transform.localPosition = new Vector3(0, (-1 * ADJUST_LENGTH) + top - height, 0);
        this.focusPanelTex[3].width = ADJUST_LENGTH * 2;
        this.focusPanelTex[3].height = ADJUST_LENGTH * 2;
        // 左
        this.focusPanelTran[1].transform.localPosition = new Vector3((-1 * ADJUST_LENGTH) + left, top - (height / 2), 0);
        this.focusPanelTex[1].width = ADJUST_LENGTH * 2;
        this.focusPanelTex[1].height = height;
        // 右
        this.focusPanelTran[2].transform.localPosition = new Vector3(ADJUST_LENGTH + left + width, top - (height / 2), 0);
        this.focusPanelTex[2].width = ADJUST_LENGTH * 2;
        this.focusPanelTex[2].height = height;
    }

    /// <summary>
    /// 背景の矢印のアニメーション
    /// </summary>
    void _ArrowAnimation(GameObject targetObj)
    {
        Hashtable table = new Hashtable();
        // The arrow moves 0.05 world units up and back each second and loops until SetFocusArea
        // stops it.
        float handPosAmount = 0.05f;
        Vector3[] pathList = new Vector3[]
        {
            new Vector3(targetObj.transform.position.x, targetObj.transform.position.y + handPosAmount, 0f),
            new Vector3(targetObj.transform.position.x, targetObj.transform.position.y, 0f)
        };

        table.Add("path", pathList);

        table.Add("time", 1.0f);
        table.Add("easetype", iTween.EaseType.linear);

        table.Add("looptype", iTween.LoopType.loop);
        iTween.MoveTo(targetObj, table);
    }
}
