using UnityEngine;


/// <summary>
/// ストーリー会話のセリフ (タイプライター表示).
/// </summary>
public class UIObj_TalkTypeWriter : WeldaNex.SACustomBehaviour
{
	/// <summary> セリフのラベル (TypewriterEffectを持つ) </summary>
	[SerializeField]
	private UILabel _labelSerif = null;

	/// <summary> 表示が終わったかどうか </summary>
	public bool _isFinished = true;


	/// <summary>
	/// セリフを設定し、先頭から表示を始める.
	/// </summary>
	/// <param name="serif">セリフ</param>
	/// <param name="fontSize">文字の大きさ</param>
	/// <param name="color">文字の色</param>
	public void setSerif(string serif, int fontSize, Color color)
	{
		TypewriterEffect typewriter = _labelSerif.GetComponent<TypewriterEffect>();

		_isFinished = false;
		_labelSerif.fontSize = fontSize;
		_labelSerif.color = color;
		_labelSerif.text = serif;

		EventDelegate.Set(typewriter.onFinished, onFinishedTypewriter);
		typewriter.ResetToBeginning();
	}

	/// <summary>
	/// 表示途中のセリフを最後まで表示する.
	/// </summary>
	public void finishSetText()
	{
		_labelSerif.GetComponent<TypewriterEffect>().Finish();
		_isFinished = true;
	}

	/// <summary>
	/// タイプライターの表示完了.
	/// </summary>
	void onFinishedTypewriter()
	{
		_isFinished = true;
	}
}
