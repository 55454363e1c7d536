/*
 * Opens the enhance or rank-up movie after a successful request and then returns to the enhance
 * page. UIInit hides the footer, reads the transition parameters and arms displayMovieFlg;
 * UIUpdate waits for the screen manager to be idle, packs file paths and result flags into a
 * dictionary, stores it with the animation name in SAStackManager and opens the movie page once.
 * After that, isPopPageOnStartPage sends the screen back to the enhance page.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;

public class UIPageCharaEnhance_Result : UIPageAppBase {

	UIPageCharaEnhance.ScreenMoveParam _screenMoveParam = new UIPageCharaEnhance.ScreenMoveParam();

	/// <summary>
	/// 演出再生(強化) : フラグ
	/// </summary>
	private bool _displayEnhanceMovieEndFlg = false;

	/// <summary>
	/// Armed in UIInit and cleared in UIUpdate right after the movie page opens, so the movie is
	/// opened once.
	/// </summary>
	private bool displayMovieFlg = false;

	/// <summary>
	/// UI初期化完了時。
	/// </summary>
	override protected void UIInit() {
			// ロード完了
		SetInitComplete();
		
		// メニューボタン
		if (UIOverPageFooterGNavi.Instance != null)
		{
			UIOverPageFooterGNavi.Instance.SetButtonEnable(false);
			if (UIOverPageFooterGNavi.Instance.gameObject.GetComponent<UIPanel>())
			{
				// When the footer has a UIPanel its alpha is set to zero, on top of disabling its
				// buttons.
				UIOverPageFooterGNavi.Instance.gameObject.GetComponent<UIPanel>().alpha = 0f;
			}
		}
		else
		{
			AppDebug.LogError("UIOverPageFooterGNavi=NULL");
		}

		// 遷移パラメータを取得
		_screenMoveParam = WeldaNex.SAStackManager.get<UIPageCharaEnhance.ScreenMoveParam>();

		displayEnhanceMovie();
	}
		
	/// <summary>
	/// ページスタック : 起動フラグ
	/// </summary>
	protected override bool isPopPageOnStartPage()
	{
		if (_displayEnhanceMovieEndFlg)
		{
			// Once the movie has been opened this returns to the enhance page; before that it only
			// returns false.
			SAUISystemManager.setScreenChange("RES_ID_UIScreenEnhance", "RES_ID_UIPageCharaEnhance");
		}

		return false;
	}

	/// <summary>
	/// ボタン押下時。
	/// </summary>
	/// <param name='btn'>ボタン</param>
	override protected void UIButtonClicked(UIButton btn) {
		switch (btn.name)
		{
			// 戻る
			case "btBack":
				SAUISystemManager.setScreenChange("RES_ID_UIScreenEnhance", "RES_ID_UIPageCharaEnhance");
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 更新処理。
	/// </summary>
	protected override void UIUpdate() {
		base.UIUpdate();

		// The block runs only while the owner screen manager reports idle, so the movie opens on
		// the first such update.
		if (displayMovieFlg
			&& OwnerScreenManager.IsStateIdle)
		{

			// ビデオ公開パス用辞書
			Dictionary<string, string> dict = new Dictionary<string, string>();
			
			// 強化するソウルユニットのファイルパス
			dict["TARGET_FILE_PATH"] = _screenMoveParam.selectCharaInfo.FILE_PATH;
			
			// 素材ソウルユニットのファイルパス
			if (_screenMoveParam.charaInfoList.Count >= 5)
			{
				dict["SRC_FILE_PATH5"] = _screenMoveParam.charaInfoList[4].FILE_PATH;
			}
			if (_screenMoveParam.charaInfoList.Count >= 4)
			{
				dict["SRC_FILE_PATH4"] = _screenMoveParam.charaInfoList[3].FILE_PATH;
			}
			if (_screenMoveParam.charaInfoList.Count >= 3)
			{
				dict["SRC_FILE_PATH3"] = _screenMoveParam.charaInfoList[2].FILE_PATH;
			}
			if (_screenMoveParam.charaInfoList.Count >= 2)
			{
				dict["SRC_FILE_PATH2"] = _screenMoveParam.charaInfoList[1].FILE_PATH;
			}
			if (_screenMoveParam.charaInfoList.Count >= 1)
			{
				dict["SRC_FILE_PATH1"] = _screenMoveParam.charaInfoList[0].FILE_PATH;
			}
			
			// 素材ソウルユニットの数
			dict["SRC_ITEM_COUNT"] = _screenMoveParam.charaInfoList.Count.ToString();

			// スキルアップフラグ
			bool movieSkillUpFlag = false;

			// 強化抽選結果
			if (_screenMoveParam.loadDiv == UIPageCharaEnhance.LOAD_DIV.ENHANCE)
			{
				// Lottery results other than 1, 2 or 3 add no SUCCESS_RANK key.
				switch (_screenMoveParam.enhanceExecuteResult.enhanceLotteryResult)
				{
					// 成功
					case (1):
						dict["SUCCESS_RANK"] = "1";
						break;
					// 超成功
					case (2):
						dict["SUCCESS_RANK"] = "2";
						break;
					// 大成功
					case (3):
						dict["SUCCESS_RANK"] = "3";
						break;
				}

				// スキルレベルが上がってたらスキルアップフラグ立てる
				foreach (API_enhance_execute.skillInfo info in _screenMoveParam.enhanceExecuteResult.skillInfo)
				{
					// A single skill whose level rose is enough to turn on the skill-up flag.
					if(info.BEFORE_LEVEL < info.AFTER_LEVEL)
					{
						movieSkillUpFlag = true;
					}
				}

				// 強化時はランクフラグ立てない
				dict["IS_RANK_UP"] = "0";
			}
			else
			{
				// ランク演出じゃないスキルレベル上がってたらスキルアップフラグ立てる
				foreach (API_evolution_execute.skillInfo info in _screenMoveParam.evolutionExecuteResult.skillInfo)
				{
					if(info.BEFORE_LEVEL < info.AFTER_LEVEL)
					{
						movieSkillUpFlag = true;
					}
				}
				
				// ランクフラグ立てる
				dict["IS_RANK_UP"] = "1";
				
				// 成功ランク関係ない(素材下げなかったらここに来ないし)
				dict["SUCCESS_RANK"] = "0";
			}

			if (movieSkillUpFlag)
			{
				dict["IS_SKILL_UP"] = "1";
			}
			else
			{
				dict["IS_SKILL_UP"] = "0";
			}
			
			// Both stack entries are set before PageOpen is called.
			SAStackManager.set("lwfParam", dict);
			SAStackManager.set("lwfName", "Release/098_LWF/enhance/lwf_enhance");
			// 全画面ムービー
			OwnerScreenManager.PageOpen("RES_ID_UIPageEnhance_Movie", true);

			displayMovieFlg = false;
			_displayEnhanceMovieEndFlg = true;
		}
	}

	/*
	 * @brief 再生演出(強化)読み込み準備
	 * 
	 */
	public void displayEnhanceMovie()
	{
		displayMovieFlg = true;
	}
}
