/*
 * Age-selection page for the shop. Each age button records a choice and opens a yes/no
 * confirmation, and a confirmed choice is saved to AccountManager before returning to the previous
 * page. If a different age was saved earlier, the first Yes leads to a second, normal confirmation
 * instead of saving. Dialog callbacks only set flags, and UIUpdate acts on them on a later frame
 * while touch is enabled, reopening the dialog or going back. The footer navigation is disabled
 * when the page opens and re-enabled on the next button press.
 */
using WeldaNex;
using UnityEngine;

public class UIPageShop_CheckAge : SAUIPageBase
{
    enum AGE_DIV
    {
        LESS_THAN_16,
        BETWEEN_16_19,
        MORE_THAN_20
    }

    /// <summary>
    /// These strings are saved as AccountManager.UserAge and compared with the stored value to
    /// detect a changed age.
    /// </summary>
    private System.Collections.Generic.Dictionary<AGE_DIV, string> AGE_SAVE_KEY = new System.Collections.Generic.Dictionary<AGE_DIV, string>()
    {
        { AGE_DIV.LESS_THAN_16, "16" },
        { AGE_DIV.BETWEEN_16_19, "16_19" },
        { AGE_DIV.MORE_THAN_20, "20" }
    };

    private System.Collections.Generic.Dictionary<AGE_DIV, string> AGE_DIV_WORD = new System.Collections.Generic.Dictionary<AGE_DIV, string>()
    {
        { AGE_DIV.LESS_THAN_16, "[16歳未満]が選択されました。\n" +
                                "この年齢で間違いありませんか?\n\n" +
                                "[ff0000]※一度確定すると月が替わるまで変更できません[-]" },
        { AGE_DIV.BETWEEN_16_19, "[16～19歳]が選択されました。\n" +
                                 "この年齢で間違いありませんか?\n\n" +
                                 "[ff0000]※一度確定すると月が替わるまで変更できません[-]" },
        { AGE_DIV.MORE_THAN_20, "[20歳以上]が選択されました。\n" +
                                "この年齢で間違いありませんか?\n\n" +
                                "[ff0000]※一度確定すると月が替わるまで変更できません[-]" }
    };

    /// <summary>
    /// _closeFlag asks UIUpdate to go back, _reconfirmationFlag asks it to reopen the dialog, and
    /// _differenceFlag marks that the changed-age warning is the dialog in play.
    /// </summary>
    private bool _closeFlag = false;
    private bool   _differenceFlag = false;
    private bool _reconfirmationFlag = false;
    private AGE_DIV _nawSelectAgeDiv = AGE_DIV.MORE_THAN_20;

    /// <summary>
    /// 初期化プログラム
    /// 一回だけ通る所
    /// </summary>
    protected override void UIInit()
    {
        if(UIOverPageFooterGNavi.Instance != null)
        {
            UIOverPageFooterGNavi.Instance.SetButtonEnable(false);
        }
        else
        {
            AppDebug.LogError("UIOverPageFooterGNavi=NULL");
        }
        SetInitComplete();
    }

    /// <summary>
    /// ボタンが押されたときに起動する
    /// </summary>
    protected override void UIButtonClicked(UIButton btn)
    {
        if (UIOverPageFooterGNavi.Instance != null)
        {
            // Any button press, even one not matched below, re-enables the footer.
            UIOverPageFooterGNavi.Instance.SetButtonEnable(true);
        }
        else
        {
            AppDebug.LogError("UIOverPageFooterGNavi=NULL");
        }

        switch (btn.name)
        {
            //16
            case "btButton_age_16":
                AppDebug.Log("選択 : btButton_age_16");

                //どの年齢が選択されたか保持しておく
                _nawSelectAgeDiv = AGE_DIV.LESS_THAN_16;

                //ダイアログを開く
                OpenAgeConfirmationgDialog(AGE_DIV.LESS_THAN_16);

                break;

            //16_19
            case "btButton_age_16_19":
                AppDebug.Log("選択 : btButton_age_16_19");

                //どの年齢が選択されたか保持しておく
                _nawSelectAgeDiv = AGE_DIV.BETWEEN_16_19;

                //ダイアログを開く
                OpenAgeConfirmationgDialog(AGE_DIV.BETWEEN_16_19);

                break;

            //20
            case "btButton_age_20":
                AppDebug.Log("選択 : btButton_age_20");

                //どの年齢が選択されたか保持しておく
                _nawSelectAgeDiv = AGE_DIV.MORE_THAN_20;

                //ダイアログを開く
                OpenAgeConfirmationgDialog(AGE_DIV.MORE_THAN_20);

                break;
        }
    }

    private void OpenAgeConfirmationgDialog(AGE_DIV ageDiv)
    {
        //初めての遷移　以前の年齢と違う年齢が選ばれた場合はちょと違うダイアログを出す
        if (_differenceFlag == false && AccountManager.UserAge != null && AccountManager.UserAge != "" && AccountManager.UserAge != AGE_SAVE_KEY[_nawSelectAgeDiv])
        {
            // Shown only when a non-empty age is stored and differs from the selection; it
            // compares against _nawSelectAgeDiv, which each caller sets to ageDiv first. Setting
            // _differenceFlag makes Confirmation request a second dialog and makes that second
            // call take the normal branch.
            UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "年齢確認", "前回と異なる年齢が\n選択されています。\n間違いありませんか？", "", Confirmation);

            //一回ダイアログを開いたので　次からは通常ダイアログを開く
            _differenceFlag = true;
        }
        //通常ダイアログ
        else
        {
            UIPageCommon_YesNoDialog.OpenDialog(OwnerScreenManager, "年齢確認", AGE_DIV_WORD[ageDiv], "", Confirmation);

            // Clearing the flag here means a Yes on this dialog saves the age.
            _differenceFlag = false;
        }
    }

    private void Confirmation(bool dialogResult)
    {
        //初めての遷移　以前の年齢と違う年齢が選ばれた場合はもう一回確認ダイアログを出す
        if (dialogResult == true)
        {
            _closeFlag = true;

            //初めての遷移なら確認ダイアログをもう一個出す
            if (_differenceFlag)
            {
                // Example: stored 20, user picks 16_19. The first Yes lands here, UIUpdate reopens
                // the dialog with the normal text, and the second Yes saves 16_19 and goes back.
                _closeFlag = false;

                _reconfirmationFlag = true;
            }
            else
            {
                //年齢を保存する
                SetAge(AGE_SAVE_KEY[_nawSelectAgeDiv]);
            }
        }
        else
        {
            // No clears every flag, so the next button press starts again from the changed-age
            // check.
            _closeFlag = false;
            _differenceFlag = false;
            _reconfirmationFlag = false;
        }
    }

    /// <summary>
    /// 在画面中の毎フレーム呼ばれる更新処理
    /// </summary>
    protected override void UIUpdate()
    {
        base.UIUpdate();

        // Nothing is acted on while touch is disabled; pending flags stay set until it is enabled.
        if (!IsTouchEnable)
        {
            return;
        }

        // 直前に開いたダイアログの結果に応じて処理
        if (_reconfirmationFlag)
        {
            _reconfirmationFlag = false;

            OpenAgeConfirmationgDialog(_nawSelectAgeDiv);
        }
        else if (_closeFlag)
        {
            _closeFlag = false;

            //元の画面へ戻る
            OwnerScreenManager.BackPage();
        }
    }

    /// <summary>
    /// Saving an age also resets UserPaySum to 0 and stamps the current local time in 14-digit
    /// yyyyMMddHHmmss form.
    /// </summary>
    public void SetAge(string str)
    {
        //年齢を保存する
        AccountManager.UserAge = str;

        //支払いのリセット
        AccountManager.UserPaySum = 0;

        //年齢保存日時変更
        AccountManager.UserAgeDay = System.DateTime.Now.ToString("yyyyMMddHHmmss");
        AppDebug.Log("ローカルセーブ UserAge : " + AccountManager.UserAge + ", " + "UserAgeDay : " + AccountManager.UserAgeDay);
    }
}
