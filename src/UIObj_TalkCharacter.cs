/*
 * Drives one character portrait on the story talk screen. setCharaInfo places the body sprite, an
 * optional blinking expression overlay and an optional mood icon on this object's UIPanel, and
 * executeCommand plays moves or alpha fades on the same object. getPosition turns a position
 * string such as "L1" or "R2" into an X offset and a depth, and that depth decides both the sprite
 * draw order and whether the sprites are tinted gray. Two coroutines, animateEmotion and
 * animateMoodIcon, read the atlases and names stored in the fields. setVisible(false) blanks those
 * fields and removes any running iTween component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


/// <summary>
/// ストーリー会話画面キャラクター制御.
/// </summary>
public class UIObj_TalkCharacter : WeldaNex.SACustomBehaviour {

    /// <summary>
    /// キャラ用（最前面）
    /// </summary>
    public const int DEPTH_CHARA_MOST_PREVIOUS = 90;

    /// <summary>
    /// X座標（左）
    /// </summary>
    public const int POSX_LEFT = - 200;

    /// <summary>
    /// X座標（中央）
    /// </summary>
	public const int POSX_CENTER = 0;

    /// <summary>
    /// X座標（右）
    /// </summary>
	public const int POSX_RIGHT = + 200;


    /// <summary>
    /// 表情画像.
    /// </summary>
    UIAtlas[] emotionImageList = null;


    /// <summary>
    /// 気取アイコン.
    /// </summary>
    UnityEngine.Object moodIconImage = null;


    /// <summary>
    /// 表情テクスチャのtransform.
    /// </summary>
    Transform imgCharaEmotionTransform = null;


    /// <summary>
    /// 気取アイコンのtransform.
    /// </summary>
    Transform imgMoodIconTransform = null;


    /// <summary>
    /// 初期化が終了したかどうかのフラグ.
    /// </summary>
    bool isInitFinished = false;


    /// <summary> 表示中のキャラクターリソースID. </summary>
    public string charaResId = null;


    /// <summary> 現在の表情コード. </summary>
    public string emotionCode = null;


    /// <summary> 現在表示中の気取アイコン. </summary>
    public string moodIconName = null;


    /// <summary> キャラの表示位置 </summary>
    private string _positionStr = null;


    /// <summary> 表示していた演出 </summary>
    private string _command = null;


    /// <summary> 会話情報 </summary>
    private AppTalkCharaInfo _talkInfo = null;



    /// <summary>
    /// The animation end offset.
    /// </summary>
    static Dictionary<string, int> animationEndOffset = null;


    /// <summary>
    /// Animations the pos y.
    /// </summary>
    static Dictionary<string, int> animationPosY = null;




    /// <summary>
    /// 初期化.
    /// </summary>
    public void Start()
    {

    }


    /// <summary>
    /// キャラクターを表示する。
    /// </summary>
    /// <param name="isVisible">表示するかどうか</param>
    public void setVisible(bool isVisible)
    {

        // Deactivating the GameObject also stops the blink and mood-icon coroutines started by
        // setCharaInfo, because Unity halts a behaviour's coroutines when its object goes
        // inactive.
        this.gameObject.SetActive(isVisible);

        if (!isVisible)
        {
            // The fields are reset to empty rather than null, so ToString's string.Empty checks
            // treat this slot as unused and print nothing for it.
            this.charaResId = string.Empty;
            this.emotionCode = string.Empty;
            this.moodIconName = string.Empty;
            _command = string.Empty;
            _positionStr = string.Empty;

            // Destroying the iTween component stops any move tween from executeCommand from
            // driving this object's position any further.
            if (this.gameObject.GetComponent<iTween>())
            {
                Destroy(this.gameObject.GetComponent<iTween>());
            }
        }
    }

    /// <summary>
    /// 表情・気取アイコンのtransformを取得する.
    /// </summary>
    void _Initialize()
    {
        // The guard makes the child lookups run once per component, and later calls reuse the
        // cached transforms.
        if (isInitFinished)
        {
            return;
        }

        // Children are found by the exact names imgCharaEmotion and imgCharaMoodIcon. A missing
        // child is only logged, and the flag below is still set, so the lookup is not retried.
        this.imgCharaEmotionTransform = this.transform.FindChild("imgCharaEmotion");
        this.imgMoodIconTransform = this.transform.FindChild("imgCharaMoodIcon");

        if (null == this.imgCharaEmotionTransform)
        {
            AppDebug.LogError("表情情報のGameObject取得に失敗 name=" + this.name);
        }

        if(null == this.imgMoodIconTransform)
        {
            AppDebug.LogError("気取アイコンのGameObject取得に失敗 name=" + this.name);
        }

        this.isInitFinished = true;

    }

    /// <summary>
    /// キャラクターテクスチャを設定する。
    /// </summary>
    /// <param name="texture">キャラクターテクスチャ</param>
    public void setCharaInfo(UIAtlas texture, string positionStr, AppTalkCharaInfo talkInfo, UIAtlas [] emotionObjList = null, UIAtlas moodIconTexture = null)
    {
        // The overlay transforms must be cached before they are hidden a few lines below.
        _Initialize();

        _positionStr = positionStr;
        _talkInfo = talkInfo;

        int depth = DEPTH_CHARA_MOST_PREVIOUS;
        // getPosition overwrites depth. For example, "R2" gives posX 200 and depth 80. The caller
        // must set the public charaResId, emotionCode and moodIconName beforehand, because they
        // name the sprites used below.
        int posX = getPosition(positionStr, out depth);

        this.gameObject.SetActive(true);

        // 表情を初期化
        this.imgCharaEmotionTransform.gameObject.SetActive(false);
        // Both overlays are hidden and their stored images cleared, so an expression or icon from
        // a previous character is not left on screen when the new call has none.
        this.imgMoodIconTransform.gameObject.SetActive(false);
        this.emotionImageList = null;
        this.moodIconImage = null;

        // デプス値を調整
        UIPanel panel = this.GetComponent<UIPanel>();
        int currentSmallDepth = panel.depth;
        // Keeps the thousands part of the panel's current depth and replaces the rest with the
        // position depth. A panel at 2095 given depth 80 becomes 2000 + 80 = 2080.
        panel.depth = (currentSmallDepth / 1000) * 1000 + depth;
        // 表示状態
        panel.alpha = 1f;

        // The body sprite is the child named imgChara; it is drawn at the base depth.
        GameObject target = this.transform.FindChild("imgChara").gameObject;
        target.transform.parent = this.transform;

        // キャラ画像を設定
        this._setTexture(target.gameObject, texture, this.charaResId, depth, Vector3.one);

        // 表情を更新
        if (null != emotionObjList)
        {
            // The expression overlay gets depth + 1 so it draws above the body. Its atlas and
            // sprite name are passed as null because animateEmotion assigns them on each step of
            // the blink cycle.
            this._setTexture(this.imgCharaEmotionTransform.gameObject, null, null, depth + 1, Vector3.one);
            this.emotionImageList = emotionObjList;
            // emotionImageList is assigned first because a coroutine runs up to its first yield at
            // once, and animateEmotion would otherwise see null and exit.
            this.StartCoroutine("animateEmotion");
            this.imgCharaEmotionTransform.gameObject.SetActive(true);
        }
        else
        {
            AppDebug.Log("表情無し キャラ=" + this.name);
        }

        if (null != moodIconTexture)
        {
            // The mood icon uses depth + 2, above the expression. No scale is passed, so the
            // default zero vector leaves the icon's current scale untouched.
            this._setTexture(this.imgMoodIconTransform.gameObject, moodIconTexture, this.moodIconName, depth + 2);
            this.moodIconImage = moodIconTexture;
            // moodIconImage is set before the start for the same reason: animateMoodIcon checks it
            // immediately.
            this.StartCoroutine("animateMoodIcon");
            this.imgMoodIconTransform.gameObject.SetActive(true);
        }

        // Placement runs last because it reads the body and expression sprite sizes from the
        // atlases that were just assigned.
        this._adjustPosition(posX, texture, emotionObjList, moodIconTexture);
    }

    /// <summary>
    /// 表示位置文字列からX座標とデプス値を取得する.
    /// </summary>
    /// <param name="posStr"></param>
    /// <param name="depth"></param>
    int getPosition(string posStr, out int depth)
    {
        // The first character picks X: L gives -200, C gives 0 and R gives 200. Any other letter
        // leaves 0.
        int posX = 0;

        // X座標を調整
        switch (posStr.Substring(0, 1))
        {
            case "L":
                posX = POSX_LEFT;
                break;

            case "C":
                posX = POSX_CENTER;
                break;

            case "R":
                posX = POSX_RIGHT;
                break;

            default:
                break;
        }

        // 1が最前面
        depth = DEPTH_CHARA_MOST_PREVIOUS;
        // A second character of 1, 2 or 3 gives depth 90, 80 or 70. A one-character string or any
        // other digit keeps 90. For example, "C3" returns X 0 with depth 70.
        if (2 == posStr.Length && "1" == posStr.Substring(1, 1))
        {
            depth = DEPTH_CHARA_MOST_PREVIOUS;
        }

        if (2 == posStr.Length && "2" == posStr.Substring(1, 1))
        {
            depth = DEPTH_CHARA_MOST_PREVIOUS - 10;
        }

        if (2 == posStr.Length && "3" == posStr.Substring(1, 1))
        {
            depth = DEPTH_CHARA_MOST_PREVIOUS - 20;
        }

        return posX;
    }

    /// <summary>
    /// 対象GameObjectにテクスチャを設定する.
    /// </summary>
    /// <param name="targetObj"></param>
    /// <param name="texture"></param>
    /// <param name="spriteName"></param>
    /// <param name="depth"></param>
    /// <param name="scale"></param>
    private void _setTexture(GameObject targetObj, UIAtlas texture, string spriteName, int depth, Vector3 scale = new Vector3())
    {
        // テクスチャ取得
        UISprite target = targetObj.GetComponent<UISprite>();

        // DEPTH_CHARA_MOST_PREVIOUS～
        Color setColor = Color.gray;
        // Only depths 90 to 99 are drawn white; this is the front row plus its +1 and +2 overlays.
        // Rows 80 and 70, and their overlays such as depth 81, are tinted gray.
        if (DEPTH_CHARA_MOST_PREVIOUS <= depth && depth < DEPTH_CHARA_MOST_PREVIOUS + 10)
        {
            setColor = Color.white;
        }

        // パラメータ進呈
        target.atlas = texture;
        target.spriteName = spriteName;

        // MakePixelPerfect resizes the widget to the sprite's native size before depth and color
        // are applied.
        target.MakePixelPerfect();
        target.depth = depth;
        target.color = setColor;

        // The default zero vector means the current scale is kept, while passing Vector3.one
        // resets it.
        if (scale != new Vector3())
        {
            target.transform.localScale = scale;
        }
    }

    /// <summary>
    /// キャラ・表情・気取アイコンの表示位置を調整する.
    /// </summary>
    /// <param name="charaPosOffset"></param>
    /// <param name="charaTexture"></param>
    /// <param name="emotionObjList"></param>
    /// <param name="moodIconTexture"></param>
    private void _adjustPosition(int charaPosOffset, UIAtlas charaTexture, UIAtlas [] emotionObjList = null, UIAtlas moodIconTexture = null)
    {
        // トーク情報を設定
        int charaCenterOffset = _talkInfo._chara_center_offset_x;

        // These talk-info values give the expression overlay's offset (left, top) relative to the
        // character object.
        Vector2 emotionCoord = new Vector2(_talkInfo._emotion_image_left, _talkInfo._emotion_image_top);

        Vector2 charaImageSize = Vector2.zero;
        bool isEmotion = false;
        if (null != emotionObjList && 0 < emotionObjList.Length)
        {
            isEmotion = true;
            // The width and height of the first eye frame in the first atlas, plus its offset,
            // give the expression's right and bottom edges. Without an expression, charaImageSize
            // stays zero.
            UISpriteData emotionData = emotionObjList[0].GetSprite(this.charaResId + "_" + this.emotionCode + "_eye1");

            charaImageSize = new Vector2(emotionCoord.x + emotionData.width, emotionCoord.y + emotionData.height);
        }

        UISpriteData textureData = charaTexture.GetSprite(this.charaResId);

        // X is the position offset minus the character's center offset, and Y is -282 plus the
        // body sprite height. An R character with center offset 30 and height 600 lands at (170,
        // 318).
        this.transform.localPosition = new Vector2((charaPosOffset + (-1 * charaCenterOffset)), (-282 + textureData.height));
        AppDebug.Log("キャラ描画位置 X=" + (charaPosOffset + (-1 * charaCenterOffset)) + ": Y=" + ((-282) + textureData.height));

        AppDebug.Log("キャラ描画位置(transform) X=" + this.transform.localPosition.x + ": Y=" + this.transform.localPosition.y);

        if (isEmotion)
        {
            // The top offset is negated so that a larger top value moves the overlay down in
            // NGUI's upward Y axis.
            this.imgCharaEmotionTransform.localPosition = new Vector2(emotionCoord.x, -1 * emotionCoord.y);
        }


        // バナー表示位置を調整

        // 右（吹き出しは左向けで表示）
        if (POSX_RIGHT == charaPosOffset)
        {
            // A right-side icon is mirrored with scale x of -1 and placed 40 left of the
            // expression's left edge. Both branches sit 30 above the expression's top.
            this.imgMoodIconTransform.localScale = new Vector3(-1f, 1f, 1f);
            this.imgMoodIconTransform.localPosition = new Vector2(emotionCoord.x - 40, -1 * emotionCoord.y + 30);
        }
        // 中央と左向け
        else
        {
            this.imgMoodIconTransform.localScale = new Vector3(1f, 1f, 1f);
            // Other icons sit 40 right of the expression's right edge. Without an expression
            // charaImageSize.x is 0, so the icon lands at x 40.
            this.imgMoodIconTransform.localPosition = new Vector2(charaImageSize.x + 40, -1 * emotionCoord.y + 30);
        }
    }

    /// <summary>
    /// コマンド実行
    /// </summary>
    /// <param name="command"></param>
    public void executeCommand(string command)
    {
        // The command is stored only for ToString, and it is stored even when it is unknown and
        // only logged.
        _command = command;

        switch (command)
        {
            // ジャンプ
            case "jump":
                jumpAnimation();
                break;

            // バイブ（震え）
            case "vibrate":
                vibrateAnimation();
                break;

            // ダメージ
            case "damage":
                damageAnimation();
                break;

            // 左からスライドイン
            case "slidein_L":
                slideInFromLeftAnimation();
                break;

            // 右からスライドイン
            case "slidein_R":
                slideInFromRightAnimation();
                break;
            
            // 左へスライドアウト
            case "slideout_L":
                slideOutToLeftAnimation();
                break;

            // 右へスライドアウト
            case "slideout_R":
                slideOutToRightAnimation();
                break;

            // フェードイン
            case "fadein":
                // Fades run as coroutines on the panel alpha over 0.3 s, while the move commands
                // above are iTween paths on this object.
                StartCoroutine(FadeCharaAlpha(0.0f, 1.0f, 0.30f));
                break;

            // フェードアウト
            case "fadeout":
                StartCoroutine(FadeCharaAlpha(1.0f, 0.0f, 0.30f));
                break;

            default:
                AppDebug.Log("想定外のコマンドです command=" + command + ", charaName=" + this.name);
                break;
        }
    }

    /// <summary>
    /// フェード処理
    /// </summary>
    /// <param name="startAlpha"></param>
    /// <param name="endAlpha"></param>
    /// <param name="fadeSec"></param>
    /// <returns></returns>
    System.Collections.IEnumerator FadeCharaAlpha(float startAlpha = 0.0f, float endAlpha = 1.0f, float fadeSec = 0.30f)
    {
        UIPanel panel = this.GetComponent<UIPanel>();

        // システムUIの点滅幅
        float diff = Mathf.Abs(startAlpha - endAlpha);
        // direction is -1 when fading out and +1 when fading in, so one update line serves both
        // cases.
        int direction = (startAlpha > endAlpha) ? (-1) : (1);

        // 差分がない場合
        if (diff == 0)
        {
            panel.alpha = startAlpha;
            yield return 0;
        }

        // 表情アイコンは取り消してフェードさせる
        bool isActive = this.imgCharaEmotionTransform.gameObject.activeSelf;

        // The expression overlay is hidden for the fade and restored at the end only if it was
        // active before.
        this.imgCharaEmotionTransform.gameObject.SetActive(false);

        panel.alpha = startAlpha;
        while (true)
        {
            // Each frame adds diff × deltaTime / fadeSec. A full fade of 1.0 over 0.3 s at 60 fps
            // steps about 0.056 per frame, roughly 18 frames.
            panel.alpha += (direction * diff * (Time.deltaTime / fadeSec));
            // 透明化の時
            if (startAlpha > endAlpha &&
                panel.alpha <= endAlpha)
            {
                break;
            }
            // 表示の時
            else if (startAlpha < endAlpha &&
                panel.alpha >= endAlpha)
            {
                break;
            }

            yield return 0;
        }

        if (isActive)
        {
            this.imgCharaEmotionTransform.gameObject.SetActive(true);
        }

        // The final assignment snaps alpha to the exact target because the last step usually
        // overshoots it.
        panel.alpha = endAlpha;
        yield return 0;

    }




    /// <summary>
    /// キャラクターの表情をアニメーションする。
    /// </summary>
    IEnumerator animateEmotion()
    {

        // The cycle uses atlases 0, 1 and 2 for sprites named charaResId_emotionCode_eye1, eye2
        // and eye3.
        if (null == this.emotionImageList || 
            null == this.emotionImageList[0] ||
                null == this.emotionImageList[1])
        {
            AppDebug.Log("表情画像の画像が無いため、アニメーションしません");
            yield break;
        }

        GameObject imgCharaEmotion = this.transform.FindChild("imgCharaEmotion").gameObject;
        if (null == imgCharaEmotion)
        {
            AppDebug.Log("表情画像画像の貼り付け先が無い為、アニメーションしません");
            yield return 0;
        }

        UISprite imgTextureObject = imgCharaEmotion.GetComponent<UISprite>();
        bool isFirst = true;

        // The loop runs until the coroutine is stopped or the object is deactivated.
        while (true)
        {
            // デフォルト表示画像名
            imgTextureObject.atlas = this.emotionImageList[0];
            imgTextureObject.spriteName = this.charaResId + "_" + this.emotionCode + "_eye1";
            if (isFirst)
            {
                isFirst = false;
                imgTextureObject.MakePixelPerfect();
                // The first open-eye pause is random between 0.5 and 2 s. Later pauses are 4 to
                // 4.5 s.
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2.0f));
            }
            else
            {
                // ランダムに瞬き
                yield return new WaitForSeconds(UnityEngine.Random.Range(4.0f, 4.5f));
            }

            // 瞬き画像2
            imgTextureObject.atlas = this.emotionImageList[1];
            // One blink shows eye2 for 0.03 s, eye3 for 0.1 s and eye2 for 0.03 s, then returns to
            // eye1 at the top of the loop.
            imgTextureObject.spriteName = this.charaResId + "_" + this.emotionCode + "_eye2";

            yield return new WaitForSeconds(0.03f);
            // 瞬き画像3
            imgTextureObject.atlas = this.emotionImageList[2];
            imgTextureObject.spriteName = this.charaResId + "_" + this.emotionCode + "_eye3";

            yield return new WaitForSeconds(0.1f);
            imgTextureObject.atlas = this.emotionImageList[1];
            imgTextureObject.spriteName = this.charaResId + "_" + this.emotionCode + "_eye2";

            yield return new WaitForSeconds(0.03f);
        }

    }

    /// <summary>
    /// キャラクターの気取アイコンをアニメーションする。
    /// </summary>
    IEnumerator animateMoodIcon()
    {
        if (null == this.moodIconImage)
        {
            AppDebug.Log("気分アイコンの画像が無いため、アニメーションしません");
            yield return 0;
        }

        GameObject imgCharaMoodIcon = this.transform.FindChild("imgCharaMoodIcon").gameObject;
        if (null == imgCharaMoodIcon)
        {
            AppDebug.Log("気分アイコンのGameObjectが無い為、アニメーションしません");
            yield return 0;
        }

        // 拡大率と時間
        List<Dictionary<string, string>> scaleInfoList = new List<Dictionary<string, string>>()
        {
            new Dictionary<string, string>(){ { "scale", "1.1" }, { "timeMsec", "150" } },
            new Dictionary<string, string>(){ { "scale", "0.9" }, {"timeMsec", "80" } },
            new Dictionary<string, string>(){ { "scale", "1.0" }, { "timeMsec", "80" } },
            new Dictionary<string, string>(){ { "scale", "1.0" }, { "timeMsec", "800" } },
            new Dictionary<string, string>(){ { "scale", "0.9" }, { "timeMsec", "80" } },
            new Dictionary<string, string>(){ { "scale", "1.1" }, { "timeMsec", "80" } },
            new Dictionary<string, string>(){ { "scale", "0.1" }, { "timeMsec", "150" } },
            new Dictionary<string, string>(){ { "scale", "0.0" }, { "timeMsec", "10" } }
        };

        // For R positions, x is negated so the mirroring set in _adjustPosition survives the scale
        // tweens.
        int direction = 1;

        if (_positionStr.Substring(0, 1) == "R")
        {
            direction = -1;
        }


        // アニメーション開始
        foreach (Dictionary<string, string> curParam in scaleInfoList)
        {
            // Each step tweens the scale to the listed value over timeMsec / 1000 s and then waits
            // the same time, so the steps run back to back. The total is
            // 150+80+80+800+80+80+150+10 = 1430 ms, after which the icon ends at scale 0 and stays
            // hidden.
            Hashtable table = new Hashtable();
            // 左右反転
            table.Add("x", (double.Parse((string)curParam["scale"]) * direction));
            table.Add("y", (double.Parse((string)curParam["scale"])));
            table.Add("time", (int.Parse((string)curParam["timeMsec"]) / 1000.0f));

            iTween.ScaleTo(imgCharaMoodIcon, table);

            yield return new WaitForSeconds(int.Parse((string)curParam["timeMsec"]) / 1000.0f);
        }
    }

    /// <summary>
    /// ジャンプ(吹き出し)のアニメーションを実施する。
    /// </summary>
    void jumpAnimation()
    {
        // AP側　ジャンプ: 自分の位置から0.1上に移動し、0.3で自分に戻る
        Hashtable table = new Hashtable();

        // The path is in world units from the current position: up 0.1 and back down over 0.3 s.
        Vector3[] pathList = new Vector3[]
        {
            new Vector3(this.gameObject.transform.position.x, (this.gameObject.transform.position.y + 0.1f), 0f),
            new Vector3(this.gameObject.transform.position.x, (this.gameObject.transform.position.y), 0f)
        };

        table.Add("path", pathList);

        table.Add("time", 0.3f);
        table.Add("easetype", iTween.EaseType.easeInSine);

        iTween.MoveTo(this.gameObject, table);

    }

    /// <summary>
    /// バイブ(吹き出し)のアニメーションを実施する。
    /// </summary>
    void vibrateAnimation()
    {
        // AP側　バイブレータ：　自分の位置を中心に左右にプルプル震えている表現をして、震えが終わったら自分の位置に戻る
        Hashtable table = new Hashtable();
        // Ten points jitter x by up to 0.04 around the start and finish on the start position, all
        // within 0.3 s.
        Vector3[] pathList = new Vector3[]
        {
            new Vector3((this.gameObject.transform.position.x - 0.01f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x + 0.04f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x - 0.02f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x + 0.01f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x - 0.03f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x - 0.03f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x + 0.02f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x - 0.04f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x + 0.03f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x), this.gameObject.transform.position.y, 0f)
        };

        table.Add("path", pathList);

        table.Add("time", 0.3f);
        table.Add("easetype", iTween.EaseType.easeInSine);

        iTween.MoveTo(this.gameObject, table);

    }

    /// <summary>
    /// ダメージ(ダメージ: キャラの左右横揺れ（最初はキャラの位置からなるべく左に移動したように見える, 動いた先はキャラの判定領域内にする）)
    /// </summary>
    void damageAnimation()
    {
        Hashtable table = new Hashtable();
        // Left 0.04, right 0.04, then back to the start, all in 0.15 s.
        Vector3[] pathList = new Vector3[]
        {
            new Vector3((this.gameObject.transform.position.x - 0.04f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x + 0.04f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x), this.gameObject.transform.position.y, 0f)
        };

        table.Add("path", pathList);

        table.Add("time", 0.15f);
        table.Add("easetype", iTween.EaseType.easeInSine);

        iTween.MoveTo(this.gameObject, table);
    }

    /// <summary>
    /// 左からスライドイン(移動：スライドイン(左から画面内にスライド)0.5秒, AP側はページ内の座標が変わると判定も移動する)
    /// </summary>
    void slideInFromLeftAnimation()
    {
        Hashtable table = new Hashtable();
        // The path is built from the current position before the jump off-screen. Its points are 2
        // left, a 0.07 overshoot to the right, then the original position.
        Vector3[] pathList = new Vector3[]
        {
            new Vector3((this.gameObject.transform.position.x - 2.0f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x + 0.07f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x), this.gameObject.transform.position.y, 0f)
        };

        table.Add("path", pathList);

        table.Add("time", 0.5f);
        table.Add("easetype", iTween.EaseType.easeInSine);

        // 一度画面外に移動
        this.gameObject.transform.position = new Vector3((this.gameObject.transform.position.x - 4), this.gameObject.transform.position.y, this.gameObject.transform.position.z);
        // The tween starts after the object has been placed 4 units left, so it slides in from
        // there back to where it was.
        iTween.MoveTo(this.gameObject, table);
    }

    /// <summary>
    /// 右からスライドイン
    /// </summary>
    void slideInFromRightAnimation()
    {
        Hashtable table = new Hashtable();
        Vector3[] pathList = new Vector3[]
        {
            new Vector3((this.gameObject.transform.position.x + 2.0f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x - 0.07f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x), this.gameObject.transform.position.y, 0f)
        };

        table.Add("path", pathList);

        table.Add("time", 0.5f);
        table.Add("easetype", iTween.EaseType.easeInSine);

        // The path was captured before the 4-unit jump to the right on the next line, so the slide
        // still ends at the original position.
        iTween.MoveTo(this.gameObject, table);
        // 一度画面外に移動
        this.gameObject.transform.position = new Vector3((this.gameObject.transform.position.x + 4), this.gameObject.transform.position.y, this.gameObject.transform.position.z);
    }

    /// <summary>
    /// 左へスライドアウト(移動：スライドアウト(左にフェードアウト)0.5秒)
    /// </summary>
    void slideOutToLeftAnimation()
    {
        Hashtable table = new Hashtable();
        // A 0.07 wind-up in the opposite direction, then 2 units off to the side over 0.5 s. The
        // object stays active afterwards.
        Vector3[] pathList = new Vector3[]
        {
            new Vector3((this.gameObject.transform.position.x + 0.07f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x - 2.0f), this.gameObject.transform.position.y, 0f)
        };

        table.Add("path", pathList);

        table.Add("time", 0.5f);
        table.Add("easetype", iTween.EaseType.easeInSine);

        iTween.MoveTo(this.gameObject, table);
    }

    /// <summary>
    /// 右へスライドアウト(移動：スライドアウト(右にフェードアウト)0.5秒)
    /// </summary>
    void slideOutToRightAnimation()
    {
        Hashtable table = new Hashtable();
        Vector3[] pathList = new Vector3[]
        {
            new Vector3((this.gameObject.transform.position.x - 0.07f), this.gameObject.transform.position.y, 0f),
            new Vector3((this.gameObject.transform.position.x + 2.0f), this.gameObject.transform.position.y, 0f)
        };

        table.Add("path", pathList);

        table.Add("time", 0.5f);
        table.Add("easetype", iTween.EaseType.easeInSine);

        iTween.MoveTo(this.gameObject, table);
    }

    /// <summary>
    /// スライドイン完了時処理
    /// </summary>
    /// <param name="inParam"></param>
    void OnAnimationComplete(object inParam)
    {
        // Only a non-GameObject argument is logged; a GameObject argument does nothing.
        GameObject targetObj = inParam as GameObject;

        if (null == targetObj)
        {
            AppDebug.LogError("OnAnimationComplete 再生終了しオブジェクトが不明です name" + inParam.ToString());
            return;
        }
    }

    /// <summary>
    /// デバッグ情報を返す.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        System.Text.StringBuilder infoString = new System.Text.StringBuilder();

        int emotionImageCount = 0;
        if (null != this.emotionImageList)
        {
            emotionImageCount = this.emotionImageList.Length;
        }

        // The checks compare against string.Empty, so fields still null from their initial state
        // are printed.
        if (string.Empty != charaResId)
        {
            infoString.AppendLine(" id=" + charaResId + ", emo=" + this.emotionCode + ", 表情画像数=" + emotionImageCount);
        }
        if (string.Empty != this.moodIconName)
        {
            infoString.AppendLine("mood=" + this.moodIconName);
        }

        if (string.Empty != _command)
        {
            infoString.AppendLine("command=" + _command);
        }

        if (string.Empty != charaResId)
        {
            // The "#,0" format rounds each coordinate to a whole number with thousands separators.
            infoString.AppendLine("pos: " + this.transform.localPosition.x.ToString("#,0") + ", " + this.transform.localPosition.y.ToString("#,0") + ", " + this.transform.localPosition.z.ToString("#,0"));
        }

        return infoString.ToString();
    }
}
