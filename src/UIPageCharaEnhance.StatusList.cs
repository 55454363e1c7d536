/*
 * Fills the character enhance status panel from a charaInfo record: rank, level, skill levels,
 * stats, gained and next-level experience, and the experience bar through
 * UIPageCharaEnhance_EXPBer. Each label is faded out with a TweenAlpha before new text is faded
 * in, so SetData and SetStatusText first call ReSetText or DestroyLabelStringSetter and then the
 * SetLabelStringSetter overloads. Gained experience alternates between two labels, tracked by
 * _expUseLabelFlag, so a new value fades in on one while the old one fades out on the other. A
 * null info clears the experience labels and empties the bar.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ステータス確認ページ内のステータスリスト
/// </summary>
public class UIPageCharaEnhance_StatusList : WeldaNex.SACustomBehaviour
{
	public enum DIV_ID
	{
		AROUSAL = 0,
		ENHANCE = 1,
	}

	// UI参照
	[SerializeField] private UILabel _labelRANK = null;
	[SerializeField] private UILabel _labelLv = null;
	[SerializeField] private UILabel _labelSHLv = null;
	[SerializeField] private UILabel _labelSCLv = null;
	[SerializeField] private UILabel _labelSPLv = null;
	[SerializeField] private UILabel _labelHP = null;
	[SerializeField] private UILabel _labelATK = null;
	[SerializeField] private UILabel _labelDEF = null;
	[SerializeField] private UILabel _labelSPD = null;
	[SerializeField] private List<UILabel> _labelGetEXP = null;
	[SerializeField] private UILabel _labelNextEXP = null;
	[SerializeField] private UIPageCharaEnhance_EXPBer _expBer = null;

	public const float EXP_BER_WIDTH_MAX = 168;
	public const float EXP_BER_OVER_TOP = 8;
	public const float LABEL_STRING_SETTER_TIME = 0.3f;

	// GetExp描画用ラベル選択変数
	private bool _expUseLabelFlag = true;

	/*
	 * @brief 情報のセット
	 * 
	 * @param API_item_getList.charaInfo info : 参照するキャラ
	 * @param int getExpAll : 強化だった場合取る総EXP
	 * @param bool confirmationPageFlag : 強化確認時の加算演出必要かどうかのフラグ
	 * 
	 */
	public void SetData(API_item_getList.charaInfo info = null, int getExpAll = 0, bool confirmationPageFlag = false)
	{
		// ステータスの数値とEXPを描画
		SetStatusText(info);

		if (info != null)
		{	
			// On the confirmation page the total to be gained always goes into _labelGetEXP[0],
			// and SetEXPLabel is not called, so the bar is left as it is.
			if (confirmationPageFlag)
			{
				// 一度消す。TweenAlphaの残骸を削除
				DestroyLabelStringSetter(_labelGetEXP[0]);
				SetLabelStringSetter(_labelGetEXP[0], getExpAll);
			}
			else
			{
				SetEXPLabel(info, getExpAll);
			}
		}
		else
		{
			if (confirmationPageFlag)
			{
				_labelGetEXP[0].text = string.Empty;
				if (_labelGetEXP.Count > 1)
				{
					_labelGetEXP[1].text = string.Empty;
				}
			}
			else
			{
				// Without info, SetEXPLabel empties the bar and clears the experience labels.
				SetEXPLabel();
			}
		}
	}

	/*
	 * @brief ステータスの文字列のセット
	 * 
	 * @param API_item_getList.charaInfo info : 参照するキャラ
	 * 
	 */
	public void SetStatusText(API_item_getList.charaInfo info = null)
	{
		// 一度消す。TweenAlphaの残骸を削除
		ReSetText();

		// When info is null nothing fades back in, so every status label stays faded out by
		// ReSetText.
		if (info != null)
		{
			// RANK is displayed one higher than the stored value, so a stored 0 shows as 1.
			_labelRANK.text = (info.RANK + 1).ToString();
			_labelLv.text = info.LEVEL.ToString() + "/" + info.MAX_LEVEL.ToString();
			foreach (API_item_getList.skillInfo skill in info.SKILL_INFO)
			{
				SetSkillText(skill.SKILL_DIV, skill.LEVEL, skill.MAX_LEVEL);
			}

			// Rank and level texts were written above, so the overload without a value only
			// replays the fade-in.
			SetLabelStringSetter(_labelRANK);
			SetLabelStringSetter(_labelLv);
			SetLabelStringSetter(_labelHP, info.TOTAL_HP);
			SetLabelStringSetter(_labelATK, info.TOTAL_ATTACK);
			SetLabelStringSetter(_labelDEF, info.TOTAL_DEFENSE);
			if (_labelSPD != null)
			{
				SetLabelStringSetter(_labelSPD, info.TOTAL_SPEED);
			}
		}
	}

	/*
	 * @brief スキルの文字列のセット
	 * 
	 * @param int divCode : 参照するスキルのDIV_CODEValue
	 * @param int level	: 参照するスキルの現在のレベル
	 * @param int levelMax : 参照するスキルの最大レベル
	 * 
	 */
	public void SetSkillText(int divCode, int level, int levelMax)
	{		
		// Codes 1, 2 and 3 map to the SH, SP and SC labels. Any other code, or a label left
		// unassigned, is skipped.
		switch (divCode)
		{
			case 1:
				if (_labelSHLv != null)
				{
					_labelSHLv.text = level.ToString() + "/" + levelMax.ToString();
					SetLabelStringSetter(_labelSHLv);
				}
				break;
			case 2:
				if (_labelSPLv != null)
				{
					_labelSPLv.text = level.ToString() + "/" + levelMax.ToString();
					SetLabelStringSetter(_labelSPLv);
				}
				break;
			case 3:
				if (_labelSCLv != null)
				{
					_labelSCLv.text = level.ToString() + "/" + levelMax.ToString();
					SetLabelStringSetter(_labelSCLv);
				}
				break;
			default:
				break;
		}
	}

	/*
	 * @brief ステータス描画用ラベルを全てHOLDの値に変更
	 */
	public void ReSetText()
	{
		// The rank, level, HP, attack and defense labels must be assigned. The remaining labels
		// are optional and checked for null.
		DestroyLabelStringSetter(_labelRANK);
		DestroyLabelStringSetter(_labelLv);
		DestroyLabelStringSetter(_labelHP);
		DestroyLabelStringSetter(_labelATK);
		DestroyLabelStringSetter(_labelDEF);
		if (_labelSPD != null)
		{
			DestroyLabelStringSetter(_labelSPD);
		}
		if (_labelSHLv != null)
		{
			DestroyLabelStringSetter(_labelSHLv);
		}
		if (_labelSPLv != null)
		{
			DestroyLabelStringSetter(_labelSPLv);
		}
		if (_labelSCLv != null)
		{
			DestroyLabelStringSetter(_labelSCLv);
		}
		if (_labelGetEXP != null
			&& _labelGetEXP.Count > 0)
		{
			DestroyLabelStringSetter(_labelGetEXP[0]);
			if (_labelGetEXP.Count >= 2)
			{
				DestroyLabelStringSetter(_labelGetEXP[1]);
			}
		}
	}

	/***
	 * @brief ステータス描画用ラベルのセッター
	 * 
	 * @param UILabel label : セットするラベル
	 * @param int param : セットする文字列
	 * 
	 */
	public void SetLabelStringSetter(UILabel label, int param)
	{
		// The first call on a label adds a TweenAlpha from 0 to 1 lasting LABEL_STRING_SETTER_TIME
		// (0.3 s). Later calls reuse that component and its settings.
		label.text = param.ToString();

		if (label.gameObject.GetComponent<TweenAlpha>() != null)
		{
			label.gameObject.GetComponent<TweenAlpha>().PlayForward();
		}
		else
		{
			TweenAlpha setter;
			setter = label.gameObject.AddComponent<TweenAlpha>();
			setter.from = 0;
			setter.to = 1;
			setter.duration = LABEL_STRING_SETTER_TIME;
			label.gameObject.GetComponent<TweenAlpha>().PlayForward();
		}
	}

	/***
	 * @brief ステータス描画用ラベルのセッター
	 * 
	 * @param UILabel label : セットするラベル
	 * 
	 */
	public void SetLabelStringSetter(UILabel label)
	{
		// Leaves the label text as it is and only fades it in. A tween created here lasts 0.2 s
		// instead of 0.3 s.
		if (label.gameObject.GetComponent<TweenAlpha>() != null)
		{
			label.gameObject.GetComponent<TweenAlpha>().PlayForward();
		}
		else
		{
			TweenAlpha setter;
			setter = label.gameObject.AddComponent<TweenAlpha>();
			setter.from = 0;
			setter.to = 1;
			setter.duration = 0.2f;
			label.gameObject.GetComponent<TweenAlpha>().PlayForward();
		}
	}

	/***
	 * @brief ステータス描画用ラベルのデストロイヤー
	 * 
	 * @param UILabel label : デストロイするラベル
	 * 
	 */
	public void DestroyLabelStringSetter(UILabel label)
	{
		// The TweenAlpha is kept, not removed: playing it in reverse fades the label toward alpha
		// 0. A missing tween is created first, so a later fade-in can reuse it.
		if (label.gameObject.GetComponent<TweenAlpha>() != null)
		{
			label.gameObject.GetComponent<TweenAlpha>().PlayReverse();
		}
		else
		{
			TweenAlpha setter;
			setter = label.gameObject.AddComponent<TweenAlpha>();
			setter.from = 0;
			setter.to = 1;
			setter.duration = 0.2f;
			label.gameObject.GetComponent<TweenAlpha>().PlayReverse();
		}
	}

	/*
	 * @brief EXPの文字列のセット
	 * 
	 * @param API_item_getList.charaInfo info : 参照するキャラ
	 * @param int getExp : 獲得したEXP量
	 * 
	 * @content : 必要経験値はどんな場合でもセットするのでMAXレベルのキャラの場合は info.NEXT_LEVEL_EXP == 0 
	 * 
	 */
	public void SetEXPLabel(API_item_getList.charaInfo info = null, int getExp = 0)
	{
		// The bar is updated even when the labels below are unassigned.
		if (_expBer != null)
		{
			// Expバー
			if (info != null)
			{
				_expBer.SetEXPBer(info.INTERVAL_GET_EXP, info.NEXT_LEVEL_EXP, getExp);
			}
			// Expバーリセット用
			else
			{
				_expBer.SetEXPBer();
			}
		}

		// 参照が無ければ終了
		if (_labelNextEXP == null ||_labelGetEXP[0] == null)
		{
			AppDebug.Log("SetEXPLabel : 参照されていません。");
			return;
		}
		
		if (info != null)
		{
			// At max level NEXT_LEVEL_EXP is 0, as the header notes, so the next-level label shows
			// 0 rather than being cleared.
			SetLabelStringSetterEXP(getExp);

			SetLabelStringSetter(_labelNextEXP, info.NEXT_LEVEL_EXP);
		}
		else
		{
			DestroyLabelStringSetter(_labelNextEXP);
			_labelNextEXP.text = string.Empty;

			_labelGetEXP[0].text = string.Empty;
			if (_labelGetEXP.Count > 1)
			{
				_labelGetEXP[1].text = string.Empty;
			}
		}
	}

	/***
	 * @brief ステータス描画用ラベルのセッター
	 * 
		 * @param int param : セットする文字列
	 * 
	 */
	public void SetLabelStringSetterEXP(int param)
	{
		// Needs both alternating labels and returns without showing the value if fewer than two
		// exist. _expUseLabelFlag starts true and is flipped before use. The first call therefore
		// shows the value on _labelGetEXP[1] and fades out and deactivates _labelGetEXP[0], and
		// the next call flips back.
		if (_labelGetEXP == null
			|| _labelGetEXP.Count < 2)
		{
			return;
		}

		// Expの描画用ラベル入れ替え
		_expUseLabelFlag = !_expUseLabelFlag;

		// Expバーが動いている場合とがぶるGetExpラベルが発生するので一旦テキストを消して再セットする
		_labelGetEXP[1].text = string.Empty;
		// Both labels are cleared before either fades in, so the old value cannot show on top of
		// the new one.
		_labelGetEXP[0].text = string.Empty;

		// EXP描画処理
		if (_expUseLabelFlag)
		{
			SetLabelStringSetter(_labelGetEXP[0], param);
			DestroyLabelStringSetter(_labelGetEXP[1]);
		}
		else
		{
			SetLabelStringSetter(_labelGetEXP[1], param);
			DestroyLabelStringSetter(_labelGetEXP[0]);
		}

		// アクティブ切り替え
		_labelGetEXP[0].gameObject.SetActive(_expUseLabelFlag);
		_labelGetEXP[1].gameObject.SetActive(!_expUseLabelFlag);
	}
}
