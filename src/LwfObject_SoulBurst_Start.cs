/*
 * Plays a burst animation built with the LWF library after swapping up to four of its images for
 * sprites named in a parameter dictionary, and fires sound effects on set frames. Start reads the
 * parameters, loadImage asks the resource manager for each sprite, and LoadEndWait polls every
 * frame until each requested sprite has arrived. Only then does OnStartLWF load and play the
 * movie, push the sprites in through replaceImage, and hook the per-frame sound check and the
 * "End" event. _dicSwitchInfo is the state these steps share: loadImage fills it, the wait loop
 * counts it and replaceImage reads it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LWF;

[ExecuteInEditMode]
public class LwfObject_SoulBurst_Start : LWFObjectBase
{
    /// <summary>
    /// LWFイメージ置換え用パラメータ
    /// </summary>
    public const string SRC_FILE_PATH1 = "SRC_FILE_PATH1";
    public const string SRC_FILE_PATH2 = "SRC_FILE_PATH2";
    public const string SRC_FILE_PATH3 = "SRC_FILE_PATH3";
    public const string SRC_FILE_PATH4 = "SRC_FILE_PATH4";

    //-------------------------------------------------------------------------
    // member
    //-------------------------------------------------------------------------
    // Sound -------------

    /// <summary>
    /// SE再生・停止のためのData格納
    /// </summary>
    private Dictionary<string, SoundData> DIC_FRAME_SOUND = new Dictionary<string, SoundData>()
    {
        {"1", new SoundData("SE_1401", SoundData.STATE.PLAY)},
        {"15", new SoundData("SE_1204")},
        {"25", new SoundData("SE_0012")},
        {"30", new SoundData("SE_0031")},
        {"50", new SoundData("SE_0031")},
        {"5", new SoundData("SE_0020",SoundData.STATE.PLAY,SRC_FILE_PATH1)},
        {"20", new SoundData("SE_0020",SoundData.STATE.PLAY,SRC_FILE_PATH4)},
        {"51", new SoundData("SE_0020",SoundData.STATE.PLAY,SRC_FILE_PATH3)},
        {"65", new SoundData("SE_0020",SoundData.STATE.PLAY,SRC_FILE_PATH2)},
        {"125", new SoundData("SE_0002")},
    };

    /// <summary>
    /// lwf上の該当箇所差し替え素材情報
    /// </summary>
    private Dictionary<string, SwitchInfo> _dicSwitchInfo = new Dictionary<string, SwitchInfo>();
 
    /// <summary>
    /// lwf描画用カメラ
    /// </summary>
    [SerializeField]
    public Camera lwfCamera;
	
    /// <summary>
    /// UIページ
    /// </summary>
    [SerializeField]
    private UIPageCommon_MGLwfMovie _uiPageScript;

    /// <summary>
    /// バイナリファイル名管理
    /// </summary>
    private string _bytesFileName = "LWF_SOULS_BURST_START";
	
    /// <summary>
    /// lwfParam取得用
    /// </summary>
    private Dictionary<string, string> _lwfParam;

    //-------------------------------------------------------------------------
    // unity
    //-------------------------------------------------------------------------

    void Start()
    {
        // The stored value must be a Dictionary<string, string>, because the "as" cast yields null
        // otherwise and loadImage then reads it without a null check.
        _lwfParam = WeldaNex.SAStackManager.get("lwfParam") as Dictionary<string, string>;
        loadImage(_lwfParam);

        // Loading is started here, but the movie is built only after the coroutine sees every
        // requested sprite.
        StartCoroutine(LoadEndWait());
    }

    IEnumerator LoadEndWait()
    {
        while (true)
        {
            // Counts entries whose load callback has already set objRes. With no image parameters
            // the dictionary is empty, so 0 >= 0 and the loop exits on the first pass.
            int cnt = 0;
            foreach (string key in _dicSwitchInfo.Keys)
            {
                if (_dicSwitchInfo[key].objRes != null)
                {
                    cnt++;
                }
            }

            if (cnt >= _dicSwitchInfo.Count)
            {
                break;
            }
            // Waits one frame before checking again, so loading can finish across several frames.
            yield return 0;
        }

        // OnStartLWF is passed as the callback and does the setup once the binary is initialised.
        InitializeLwf(_bytesFileName, OnStartLWF);
        yield return 0;
    }

    //-------------------------------------------------------------------------
    // method
    //-------------------------------------------------------------------------

    /// <summary>
    /// 初期化してLWF再生開始.
    /// </summary>
    void OnStartLWF()
    {
        // lwfName指定. 描画時に必要となります
        lwfName = WeldaNex.SAResourceManager.makeLoadInfo("RES_ID_" + _bytesFileName)._resourceName;

        // カメラ登録
        if (lwfCamera == null)
        {
            // Runs only when no camera was set in the inspector; the LWF camera is then looked up
            // by its GameObject name.
            lwfCamera = GameObject.Find("Camera(LWF)").GetComponent<Camera>();
        }

        if (lwfCamera == null)
        {
            AppDebug.Log("LWF描画用のcameraが取得できませんでした。");
        }

        // LWF表示期間中に繰り返し呼ばれます. 描画直前に実行されます.
        SetMovieEventHandler("_root",
            delegate(Movie movie) { AppDebug.Log("●load : " + lwf.rootMovie.currentFrame); },//loadイベント保存
            delegate(Movie movie) { AppDebug.Log("●postLoad : " + lwf.rootMovie.currentFrame); },//postLoad保存
            delegate(Movie movie) { AppDebug.Log("●unload" + lwf.rootMovie.currentFrame); },//unload保存
            delegate(Movie movie) { updateEnterFrame(); },//enterFrame保存
            delegate(Movie movie) { },//keyDownイベント保存
            delegate(Movie movie) { }//keyUpイベント保存
        );

        // The event handlers are registered first, so the enterFrame handler that drives sound is
        // already in place when the movie loads.
        LoadLWF(lwfCamera);


        AppDebug.Log("LwfObject_SoulBurstがスタートしました lwfファイル名=" + lwfName);


        string[] NEED_PARAMS = new string[]{
        };

        // パラメータチェック
        foreach (var param in NEED_PARAMS)
        {
            if (!_lwfParam.ContainsKey(param) || _lwfParam[param].Length <= 0)
            {
                AppDebug.LogError("必須パラメータが未指定です paramName=" + param);
                return;
            }
        }

        // 画像置換
        replaceImage(_lwfParam);

        // 終了イベント指定
        SetEventHandler("End", delegate(Movie movie, Button button)
        {
            AppDebug.Log("lwfよりevent名'End'がコールされました -> 演出画面を閉じます");
            // _uiPageScript has to be assigned in the inspector; nothing else sets it.
            _uiPageScript.Close();
        });


        // 再生.
        GotoAndPlayMovie("_root", 1, true);

    }


    /// <summary>
    /// LWFのイメージ画像置き換え
    /// </summary>
    public void loadImage(Dictionary<string, string> param)
    {
        // Gives "lwf_souls_burst_start/", the folder prefix for the image names inside the LWF
        // data.
        string imgPath = _bytesFileName.ToLower() + "/";

        // Only the parameters that are present get registered, so the wait loop and replaceImage
        // cover just those images.
        if (param.ContainsKey(SRC_FILE_PATH1))
        {
            getObject(SRC_FILE_PATH1, imgPath + "lwf_souls_burst_start_i01",
               AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_BTBACK, param[SRC_FILE_PATH1]), typeof(Sprite));
        }

        if (param.ContainsKey(SRC_FILE_PATH2))
        {
            getObject(SRC_FILE_PATH2, imgPath + "lwf_souls_burst_start_i02",
               AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_BTBACK, param[SRC_FILE_PATH2]), typeof(Sprite));
        }

        if (param.ContainsKey(SRC_FILE_PATH3))
        {
            getObject(SRC_FILE_PATH3, imgPath + "lwf_souls_burst_start_i03",
               AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_BTBACK, param[SRC_FILE_PATH3]), typeof(Sprite));
        }

        if (param.ContainsKey(SRC_FILE_PATH4))
        {
            getObject(SRC_FILE_PATH4, imgPath + "lwf_souls_burst_start_i04",
               AppManager.GetFilePathToResourceID(AppDef.RESOURCE_TYPE.UNIT_BTBACK, param[SRC_FILE_PATH4]), typeof(Sprite));
        }
    }

    /// <summary>
    /// param名に対応する置換素材の取得・情報登録
    /// </summary>
    /// <param name="paramKey">ImgPath</param>
    /// <param name="baseImgPath">lwfのbaseimgname</param>
    /// <param name="resName">置き換えるリソース名</param>
    /// <param name="resType">指定objのタイプ(nullでok)</param>
    private void getObject(string paramKey, string baseImgPath, string resName, System.Type resType = null)
    {
        // A repeated key replaces the earlier entry. The local reference below is the same object
        // the load callback fills, which is what makes the wait loop see it.
        _dicSwitchInfo[paramKey] = new SwitchInfo(baseImgPath, resName, resType);
        SwitchInfo info = _dicSwitchInfo[paramKey];


        // getType整理
        System.Type type = resType;
        // The type requested from the resource manager can differ from the stored one: null
        // becomes Texture and UIAtlas becomes GameObject. SwitchInfo keeps the original resType,
        // and that is what replaceImage passes on.
        if (resType == null)
        { type = typeof(UnityEngine.Texture); }
        else if (resType == typeof(UIAtlas))
        {
            //UIAtlasはGOで取得
            type = typeof(UnityEngine.GameObject);
        }

        // 指定リソースのロード
        WeldaNex.SAResourceManager.GetObject(info.resID, type, delegate(string resID, object newObj)
        {
            info.objRes = newObj;
        });
    }

    /// <summary>
    /// lwfへの素材流し込み実行
    /// </summary>
    public void replaceImage(Dictionary<string, string> param)
    {
        foreach (var key in _dicSwitchInfo.Keys)
        {
            var info = _dicSwitchInfo[key];
            // Passes each entry's LWF image name, resource ID, stored type and loaded object to
            // the base class, which does the swap.
            switchTextureWithObj(info.baseImgName, info.resID, info.type, info.objRes);
        }
    }

    /// <summary>
    /// 現在のframeがSEを再生すべき状態にある場合、対象SEを再生/停止させる。
    /// </summary>
    private void updateEnterFrame()
    {
        // Called once per enterFrame; a frame with no key in DIC_FRAME_SOUND does nothing.
        int currentFrame = lwf.rootMovie.currentFrame;
        if (DIC_FRAME_SOUND.ContainsKey(currentFrame.ToString()))
        {
            SoundData data = DIC_FRAME_SOUND[currentFrame.ToString()];
            // An entry built without a paramName has an empty targetParamName and always plays.
            if (data.targetParamName.Equals(string.Empty) ||
                _lwfParam.ContainsKey(data.targetParamName))
            {
                string resId = data.resName;
                AppDebug.Log("サウンド再生：frame:" + currentFrame + ", resId" + resId + string.Empty);
                //再生・停止
                if (data.state == SoundData.STATE.PLAY)
                {
                    WeldaNex.SAAudioManager.Play(resId);
                }
                else
                {
                    WeldaNex.SAAudioManager.Stop(resId);
                }
            }
        }
    }

    //-------------------------------------------------------------------------
    // inner class
    //-------------------------------------------------------------------------


    public class SoundData
    {
        /// <summary>
        /// 再生・停止区分
        /// </summary>
        public enum STATE
        {
            PLAY,
            STOP
        }

        /// <summary>
        /// リソースネーム
        /// </summary>
        public string resName;

        /// <summary>
        /// 再生・停止区分
        /// </summary>
        public STATE state;

        /// <summary>
        /// サウンドを再生したいパラメータを持っているかの判別のためのパラメータ名
        /// </summary>
        public string targetParamName;

        /// <summary>
        /// 登録リソースがあった時のみ再生処理を行うデータ
        /// </summary>
        public SoundData(string name, STATE sts = STATE.PLAY, string paramName = "")
        {
            // Adds the prefix to the sound name, so "SE_0031" is stored as "RES_ID_SE_0031", the
            // ID handed to SAAudioManager.
            resName = "RES_ID_" + name;
            state = sts;
            targetParamName = paramName;
        }
    }

    /// <summary>
    /// 差し替え素材の情報保存用クラス
    /// </summary>
    public class SwitchInfo
    {
        /// <summary>
        /// 対象画像名
        /// </summary>
        public string baseImgName;

        /// <summary>
        /// リソースID
        /// </summary>
        public string resID;

        /// <summary>
        /// 対象のオブジェクト型
        /// </summary>
        public System.Type type;

        /// <summary>
        /// 取得したオブジェクト実態
        /// </summary>
        public object objRes;

        /// <summary>
        /// All parameters except the first two are optional. objRes stays null until the resource
        /// load callback sets it, which is the signal LoadEndWait waits for.
        /// </summary>
        public SwitchInfo(string imgName, string resourceID, System.Type objtype = null, object obj = null)
        {
            baseImgName = imgName;
            resID = resourceID;
            type = objtype;
            objRes = obj;
        }
    }
}
