/*
 * Converts experience numbers into pixel widths for two NGUI bar sprites and animates each sprite
 * to its width through the TweenWidth component on its object. One sprite is a base bar for
 * experience already held, the other a plus bar for experience about to be gained. SetEXPBer
 * computes and clamps both widths, then hands each to SetTweenWidth.
 */
using UnityEngine;

/// <summary>
/// キャラクター管理 : EXPバーへの値セッター
/// </summary>
public class UIPageCharaEnhance_EXPBer : WeldaNex.SACustomBehaviour {

	public const float EXP_BER_WIDTH_MAX = 168;
	public const float EXP_BER_OVER_TOP = 8;

	[SerializeField] private UISprite _berEXP = null;
	[SerializeField] private UISprite _berExpPlus = null;

	/***
	 * @brief EXPバー等の数字からサイズを割出しバー全体に反映する
	 * 
	 * @param int intervalGetExp : 一つ前の経験値+今回の経験値
	 * @param int nextLevelExp : 次のレベルに上がるのに必要な経験値
	 * @param int getExp : 現在経験値
	 * 
	 */
	public void SetEXPBer(int intervalGetExp = -1, int nextLevelExp = -1, int getExp = -1)
	{
		if (_berEXP == null || _berExpPlus == null)
		{
			AppDebug.LogError("SetEXPLabel : 参照されていません。");
			return;
		}

		// 引数情報が無効だったらExpバーを空に
		if (intervalGetExp < 0 || nextLevelExp < 0 || getExp < 0)
		{
			SetTweenWidth(_berEXP, 0);
			SetTweenWidth(_berExpPlus, 0);
			return;
		}

		// Worked example: intervalGetExp 100, nextLevelExp 300 and getExp 150 give a base width of
		// 100/400*168 = 42 and a plus width of 150/300*(160-42) = 59, which is under the 176-42 =
		// 134 cap.
		float berExpWidth = intervalGetExp;
		float berExpPlusWidth = nextLevelExp;
		float nextMaxEXP = nextLevelExp + intervalGetExp;

		// Expバー計算
		float getBerExpWidth = (berExpWidth / nextMaxEXP) * EXP_BER_WIDTH_MAX;
		// The zero check keeps a getExp of 0 from being divided by a nextLevelExp that may also be
		// 0.
		float getBerExpPlusWidth = (getExp == 0) ? 0f : (getExp / berExpPlusWidth) * (160 - getBerExpWidth);

		if (getBerExpPlusWidth > (176 - (int)getBerExpWidth))
		{
			getBerExpPlusWidth = 176 - (int)getBerExpWidth;
		}

		if (getExp > nextLevelExp)
		{
			getBerExpPlusWidth = 176 - (int)getBerExpWidth;
		}

		// Expバー0の場合かつexpPlusが満タンだったらMAXに
		if ((int)getBerExpWidth == 0 && getBerExpPlusWidth > EXP_BER_WIDTH_MAX)
		{
			getBerExpPlusWidth = 172;
		}

		// getExpが0より大きかったら最低値を設定する
		if (getExp > 0 && getBerExpPlusWidth < EXP_BER_OVER_TOP)
		{
			getBerExpPlusWidth = EXP_BER_OVER_TOP + 1;
		}

		// nextMaxEXPが0以下だったらバーを満タンにする(レベルMAXとか)
		if (nextMaxEXP <= 0)
		{
			// Checked last, so a non-positive total overrides every earlier clamp and shows a full
			// base bar with no plus bar.
			getBerExpWidth = 172;
			getBerExpPlusWidth = 0;
		}

		SetTweenWidth(_berEXP, (int)getBerExpWidth);
		SetTweenWidth(_berExpPlus, (int)getBerExpPlusWidth);
	}

	/***
	 * @brief バー伸ばし
	 * 
	 * @param UISprite sprite : 対象のゲージ
	 * @param int setTo : 設定する幅
	 * 
	 */
	public void SetTweenWidth(UISprite sprite, int setTo)
	{
		// Needs a TweenWidth component already on the sprite's object. From is set to the current
		// width before the reset, so the animation starts where the bar is now.
		TweenWidth tw = sprite.gameObject.GetComponent<TweenWidth>();
		tw.from = sprite.width;
		tw.ResetToBeginning();
		tw.to = setTo;
		tw.PlayForward();
	}

}
