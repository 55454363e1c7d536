/*
 * Tutorial popup showing a unit icon and a caption. Init loads the icon sprite, named by the
 * Sender or by a fixed default, and init completes only in the load callback. When the show
 * animation ends, the icon root is activated and a sound plays; the btOk button closes the page.
 */
using UnityEngine;
using WeldaNex;

/////////////////////////////////////////////////////////////////
//チュートリアルスキル発動用ポップアップ
/////////////////////////////////////////////////////////////////
public class UIPageMainGame_PopUpTutorial : SAUIPageBase
{
    //
    //UI もろもろ
    //
    [SerializeField] UISprite _sprite;
    [SerializeField] GameObject _iconRootObject;
    [SerializeField] UILabel _labelCaption;

    //
    //受信情報
    //
    public class Sender : SAUIContentBase.SenderBase
    {
        //UnitIconのAtlasキー(例: MID_60100011)
        public string IconResourceID = string.Empty;

        //ラベル内容
        public string Caption = string.Empty;
    }

    //
    //初期化
    //
    protected override void UIInit()
    {
        var sender = GetSenderObject<Sender>();
        // Without a Sender the default icon is loaded, and the caption keeps whatever text the
        // label already has.
        if( sender != null ) {
            // The resource ID is built by uppercasing the atlas key and prefixing RES_ID_, so
            // MID_60100011 becomes RES_ID_MID_60100011.
            SAResourceManager.SetSprite(
                "RES_ID_" + sender.IconResourceID.ToUpper(),
                delegate( string resID, object obj ) { LoadComplete(); },
                _sprite,
                false);

            _labelCaption.text = sender.Caption;
        }
        else {
            SAResourceManager.SetSprite(
                "RES_ID_I40500001_ICON",
                delegate( string resID, object obj ) { LoadComplete(); },
                _sprite,
                false);
        }
    }

    private void LoadComplete()
    {
        // Called from either sprite load callback, so init completes only after the sprite has
        // loaded.
        SetInitComplete();
    }

    protected override void UIInitEnd()
    {
        base.UIInitEnd();
    }

    //
    //アニメ終了
    //
    public override void ShowAnimationEnd()
    {
        base.ShowAnimationEnd();
        // The icon root is enabled only after the base show-animation handling.
        _iconRootObject.SetActive(true);

        SAAudioManager.Play("RES_ID_SE_0210", false, 2f);
    }

    //
    //タップされた
    //
    protected override void UIButtonClicked(UIButton btn)
    {
        if( btn.name == "btOk" ) {
            OwnerScreenManager.BackPage();
            return;
        }
    }
}
