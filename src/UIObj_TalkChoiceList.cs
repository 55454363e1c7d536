/*
 * Shows up to three story choice buttons from a flat array of alternating label and next-step
 * entries, and maps a chosen 1-based button back to its next-step value. Display stores the array,
 * which GetNextStep reads later, so Display must run first.
 */
using UnityEngine;


/// <summary>
/// ストーリー会話選択肢.
/// </summary>
public class UIObj_TalkChoiceList : WeldaNex.SACustomBehaviour
{

	public UILabel lblChoice1;
	public UILabel lblChoice2;
	public UILabel lblChoice3;

	public Transform tranChoice1;
	public Transform tranChoice2;
	public Transform tranChoice3;

	private UIPanel panelFocusArea;

    private string[] paramList = null;


	/// <summary>
	/// 初期化.
	/// </summary>
	public void Start ()
	{
		panelFocusArea = this.GetComponent<UIPanel>();
	}


    /// <summary>
    /// 選択肢を表示する.
    /// </summary>
    /// <param name="paramList">選択肢と次ステップの組</param>
    public void Display (string[] paramList)
    {
        this.paramList = paramList;

        // Six or more entries give three buttons at y 350/200/50. Four or five give two buttons at
        // 300/100, and two or three give one button at 200. Entries past the sixth are ignored.
        if (6 <= paramList.Length)
        {
            // 選択肢の値を調整
            lblChoice1.text = paramList[0];
            lblChoice2.text = paramList[2];
            lblChoice3.text = paramList[4];

            tranChoice1.localPosition = new Vector2(0, 350);
            tranChoice2.localPosition = new Vector2(0, 200);
            tranChoice3.localPosition = new Vector2(0, 50);

            tranChoice1.gameObject.SetActive(true);
            tranChoice2.gameObject.SetActive(true);
            tranChoice3.gameObject.SetActive(true);
        }
        // 選択肢の値を調整
        else if (4 <= paramList.Length)
        {
            lblChoice1.text = paramList[0];
            lblChoice2.text = paramList[2];

            tranChoice1.localPosition = new Vector2(0, 300);
            tranChoice2.localPosition = new Vector2(0, 100);

            tranChoice1.gameObject.SetActive(true);
            tranChoice2.gameObject.SetActive(true);
            tranChoice3.gameObject.SetActive(false);
        }
        else if (2 <= paramList.Length)
        {
            lblChoice1.text = paramList[0];

            tranChoice1.localPosition = new Vector2(0, 200);

            tranChoice1.gameObject.SetActive(true);
            tranChoice2.gameObject.SetActive(false);
            tranChoice3.gameObject.SetActive(false);
        }
        else
        {
            AppDebug.LogError("パラメータが不正です paramCount=" + paramList.Length);
        }

		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// 選択肢を初期化する
	/// </summary>
	public void Clear ()
	{
		// Clear hides the list but leaves paramList in place.
		this.gameObject.SetActive(false);
    }


    /// <summary>
    /// 次の会話ステップを取得する
    /// </summary>
    /// <returns></returns>
    public string GetNextStep(int selectedChoice)
    {
        // Choice n reads index 2n − 1, its next-step entry. Choice 2 reads index 3.
        int selectOffset = 1 + ((selectedChoice - 1) * 2);
        if (paramList.Length < selectOffset)
        {
            AppDebug.LogError("パラメータが不正です selected=" + selectedChoice + ", offset=" + selectOffset + ", paramCount=" + paramList.Length);
        }

        AppDebug.Log("次のステップ stepNo=" + paramList[selectOffset]);
        return this.paramList[selectOffset];
    }
}
