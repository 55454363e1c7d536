using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using LWF;
using WeldaNex;

[ExecuteInEditMode]
public class LwfObject_Arousal : LWFObjectBase
{
    private enum MOVIE_STATE
    {
        LOADING,
        LOAD_FINISHED,
        WAIT_FOR_PLAYING,
        MOVIE_PLAYING,
        SHOW_RESULT,
        MOVIE_FINISHED,
        DUMMY,
    }

    public class SoundData
    {
        public string resName = null;
        public STATE state = STATE.PLAY;
        public enum STATE
        {
            PLAY = 0,
            STOP,
        }

        public SoundData(string name, STATE sts = STATE.PLAY)
        {
            resName = "RES_ID_" + name;
            state = sts;
        }
    }
    
    public const string TARGET_FILE_PATH = "TARGET_FILE_PATH";
    public const string SRC_FILE_PATH1 = "SRC_FILE_PATH1";
    public const string SRC_FILE_PATH2 = "SRC_FILE_PATH2";
    public const string SRC_FILE_PATH3 = "SRC_FILE_PATH3";
    public const string SRC_FILE_PATH4 = "SRC_FILE_PATH4";
    public const string SRC_FILE_PATH5 = "SRC_FILE_PATH5";
    public const string SRC_ITEM_COUNT = "SRC_ITEM_COUNT";
    private Dictionary<string, SoundData> DIC_FRAME_SOUND = new Dictionary<string, SoundData>()
    {
        {"10", new SoundData("SE_1602")},
        {"80", new SoundData("SE_0202") },
        {"180", new SoundData("SE_0202", SoundData.STATE.STOP) },
        {"170", new SoundData("SE_0210") },
        {"171", new SoundData("SE_0204") },
        {"215", new SoundData("SE_0012") },
    };
    private Dictionary<string, int> DIC_SKIP_LABEL = new Dictionary<string, int>()
    {
        { "skip1_1", 215},
        { "skip1_2", 285},
        { "skip1_3", 295},
    };

    private Dictionary<string, SwitchInfo> _dicSwitchInfo = new Dictionary<string, SwitchInfo>();

    [SerializeField]
    private MOVIE_STATE state;

    [SerializeField]
    private List<LwfParticleDef> particleInfo = null;//Manage particles in its own component.

    [SerializeField]
    public Camera lwfCamera = null;

    [SerializeField]
    private UIButton _btSkip = null;

    private UIPageArousal_Movie arousalMovieComponent = null;

    /// <summary>
    /// File name while loading
    /// (Name which id at SAResourceManager.makeLoadInfo)
    /// </summary>
    private string _bytesFileName = "LWF_AROUSAL";

    private Dictionary<string, string> _lwfParam = null;


    public class SwitchInfo
    {
        public string baseImgName;
        public string resID;
        public Type type;
        public object objRes;

        public SwitchInfo(string imgName, string resourceID, Type objtype = null, object obj = null)
        {
            baseImgName = imgName;
            resID = resourceID;
            type = objtype;
            objRes = obj;
        }
    }

    void Start()
    {
        _btSkip.gameObject.SetActive(false);
        this.state = MOVIE_STATE.LOADING;

        _lwfParam = SAStackManager.get("lwfParam") as Dictionary<string, string>;

        loadImage(_lwfParam);

        arousalMovieComponent = GameObject.Find("UIPageArousal_Movie").GetComponent<UIPageArousal_Movie>();

        //Wait until loading is done, then start the LWF
        StartCoroutine(LoadEndWait());
    }

    public override void Update()
    {
        base.Update();
        switch (this.state)
        {
            case MOVIE_STATE.LOAD_FINISHED:
                InitializeLwf(_bytesFileName, OnStartLWF);
                _btSkip.gameObject.SetActive(false);
                this.state = MOVIE_STATE.WAIT_FOR_PLAYING;
                break;
        }
    }

    private void OnStartLWF()
    {
        int thumbnailNum = 0;
        this.lwfName = SAResourceManager.makeLoadInfo("RES_ID_" + _bytesFileName)._resourceName;
        this.state = MOVIE_STATE.MOVIE_PLAYING;

        //Set the event handler at the time of calling the animation
        this.SetMovieEventHandler("_root",
            //Process at initial display
            (movie) => 
            {
                AppDebug.Log("●load : " + this.lwf.rootMovie.currentFrame);
            },
            //Time to process after initial display
            (movie) => 
            {
                AppDebug.Log("●postLoad : " + this.lwf.rootMovie.currentFrame);
            },
            //Process at the time of discarding
            (movie) =>
            {
                AppDebug.Log("●unload" + this.lwf.rootMovie.currentFrame);
            },
            //Process at frame update
            (movie) => 
            {
                this.updateEnterFrame();
            },
            //Start processing of animation playback
            (movie) => 
            {
            },
            //End of animation reproduction
            (movie) => 
            {
            }
        );

        this.LoadLWF(this.lwfCamera);

        AppDebug.Log("LwfObjectの制御がスタートしました lwfファイル名=" + this.lwfName);

        Dictionary<string, string> param = this._lwfParam;
        string[] checkParamKey = { TARGET_FILE_PATH, SRC_FILE_PATH1, SRC_ITEM_COUNT };
        foreach (string key in checkParamKey)
        {
            if (param.ContainsKey(key) == false || param[key].Length <= 0)
            {
                AppDebug.LogError("必須パラメータが未指定です paramName=" + key);
                this.state = MOVIE_STATE.MOVIE_FINISHED;
                return;
            }
        }

        //Reset the number of materials
        thumbnailNum = 1;
        try
        {
            thumbnailNum = int.Parse(param[SRC_ITEM_COUNT]);
            if (thumbnailNum > 5) thumbnailNum = 5;
            if (thumbnailNum < 1) thumbnailNum = 1;
        }
        catch (Exception e)
        {
            AppDebug.LogError("素材数の取得に失敗しました :" + param[SRC_ITEM_COUNT] + ":" + e.Message);
        }

        //Swap the images
        this.replaceImage(param);

        // Event Handler
        this.SetEventHandler("FADE_IN", (movie, button) =>
                                        {
                                            AppDebug.Log("event:FADE_INがコールされました");
                                            string thumb = "item_" + thumbnailNum.ToString("D2");
                                            GotoAndPlayMovie("_root.lwf_arousal_thumbnail_all", thumb, false);
                                            //Open skip button
                                            _btSkip.gameObject.SetActive(true);
                                            _btSkip.isEnabled = true;
                                        });

        this.SetEventHandler("START_THUMBNAIL_MC2", (movie, button) =>
                                        {
                                            AppDebug.Log("event:START_THUMBNAIL_MC2がコールされました");
                                            string thumb = "item_" + thumbnailNum.ToString("D2");
                                            GotoAndPlayMovie("_root.lwf_arousal_thumbnail_all2", thumb, false);
                                        });

        this.SetEventHandler("START_THUMBNAIL_MC3", (movie, button) =>
                                        {
                                            AppDebug.Log("event:START_THUMBNAIL_MC3がコールされました");
                                            string thumb = "item_" + thumbnailNum.ToString("D2");
                                            GotoAndPlayMovie("_root.lwf_arousal_thumbnail_all", thumb, false);
                                            GotoAndPlayMovie("_root.lwf_arousal_thumbnail_all3", thumb, false);
                                        });

        this.SetEventHandler("SHINE_ITEM", (movie, button) =>
                                        {
                                            AppDebug.Log("event:SHINE_ITEMがコールされました");
                                        });

        this.SetEventHandler("SHOW_RESULT_1", (movie, button) =>
                                        {
                                            //Close skip button
                                            _btSkip.gameObject.SetActive(false);
                                            AppDebug.Log("event:SHOW_RESULT_1がコールされました");
                                        });

        this.SetEventHandler("SHOW_RESULT_2", (movie, button) =>
                                        {
                                            AppDebug.Log("event:SHOW_RESULT_2がコールされました");
                                            this.state = MOVIE_STATE.SHOW_RESULT;
                                            this.arousalMovieComponent.ExpUpStatusArea.SetActive(true);
                                        });

        this.SetEventHandler("SHOW_RESULT_3", (movie, button) =>
                                        {
                                            AppDebug.Log("event:SHOW_RESULT_3がコールされました");
                                        });

        this.SetEventHandler("END", (movie, button) =>
                                        {
                                            this.state = MOVIE_STATE.MOVIE_FINISHED;
                                        });


        this.GotoAndPlayMovie("_root", 1, true);
    }

    /// <summary>
    /// LoadEndWait
    /// </summary>
    private IEnumerator LoadEndWait()
    {
        UIPageArousal_Movie uiPageScript = GameObject.Find("UIPageArousal_Movie").GetComponent<UIPageArousal_Movie>();
        while (true)
        {
            if (uiPageScript.ExpUpStatusArea != null)
            {
                break;
            }
            yield return null;
        }

        while (true)
        {
            int count = 0;
            foreach (string key in _dicSwitchInfo.Keys)
            {
                if (_dicSwitchInfo[key].objRes != null) count++;
            }

            if (count >= _dicSwitchInfo.Count)
            {
                break;
            }
            yield return null;
        }

        this.state = MOVIE_STATE.LOAD_FINISHED;
        yield return null;
    }

    /// <summary>
    /// Loading processspriteResource
    /// </summary>
    /// <param name="param">LWF parameters</param>
    public void loadImage(Dictionary<string, string> param)
    {
        string path = _bytesFileName.ToLower() + "/";

        getObject(TARGET_FILE_PATH, path + "lwf_arousal_chara_rep", "RES_ID_" + _lwfParam[TARGET_FILE_PATH] + "_full");

        if (param.ContainsKey(SRC_FILE_PATH1) && param[SRC_FILE_PATH1].Length > 0)
        {
            getObject(SRC_FILE_PATH1, path + "lwf_arousal_thumbnail_01", "RES_ID_" + _lwfParam[SRC_FILE_PATH1].ToString() + "_icon", typeof(UIAtlas));
        }
        if (param.ContainsKey(SRC_FILE_PATH2) && param[SRC_FILE_PATH2].Length > 0)
        {
            getObject(SRC_FILE_PATH2, path + "lwf_arousal_thumbnail_02", "RES_ID_" + _lwfParam[SRC_FILE_PATH2].ToString() + "_icon", typeof(UIAtlas));
        }
        if (param.ContainsKey(SRC_FILE_PATH3) && param[SRC_FILE_PATH3].Length > 0)
        {
            getObject(SRC_FILE_PATH3, path + "lwf_arousal_thumbnail_03", "RES_ID_" + _lwfParam[SRC_FILE_PATH3].ToString() + "_icon", typeof(UIAtlas));
        }
        if (param.ContainsKey(SRC_FILE_PATH4) && param[SRC_FILE_PATH4].Length > 0)
        {
            getObject(SRC_FILE_PATH4, path + "lwf_arousal_thumbnail_04", "RES_ID_" + _lwfParam[SRC_FILE_PATH4].ToString() + "_icon", typeof(UIAtlas));
        }
        if (param.ContainsKey(SRC_FILE_PATH5) && param[SRC_FILE_PATH5].Length > 0)
        {
            getObject(SRC_FILE_PATH5, path + "lwf_arousal_thumbnail_05", "RES_ID_" + _lwfParam[SRC_FILE_PATH5].ToString() + "_icon", typeof(UIAtlas));
        }
    }

    /// <summary>
    /// Loading process (split)
    /// </summary>
    /// <param name="paramKey">LWFParameter name</param>
    /// <param name="baseImgPath">Image name in the LWF to replace</param>
    /// <param name="resName">Resource ID</param>
    /// <param name="resType">Resource type</param>
    private void getObject(string paramKey, string baseImgPath, string resName, Type resType = null)
    {
        this._dicSwitchInfo[paramKey] = new SwitchInfo(baseImgPath, resName, resType);
        SwitchInfo info = this._dicSwitchInfo[paramKey];

        SAResourceManager.GetObject(info.resID,
                                    resType == null ? typeof(Texture) : (resType == typeof(UIAtlas)) ? typeof(GameObject) : resType,
                                    (resID, newObj) => { info.objRes = newObj; });
    }

    /// <summary>
    /// Graphic substitution
    /// </summary>
    public void replaceImage(Dictionary<string, string> param)
    {
        foreach (string key in this._dicSwitchInfo.Keys)
        {
            SwitchInfo info = this._dicSwitchInfo[key];
            switchTextureWithObj(info.baseImgName, info.resID, info.type, info.objRes);
        }
    }

    /// <summary>
    /// Touch start processing
    /// </summary>
    public override void OnTouchStart()
    {
        switch (this.state)
        {
            case MOVIE_STATE.MOVIE_PLAYING:
                break;

            case MOVIE_STATE.SHOW_RESULT:
                break;

            case MOVIE_STATE.MOVIE_FINISHED:
                this.state = MOVIE_STATE.DUMMY;
                {
                    GameObject obj = GameObject.Find("UIPageArousal_Movie");
                    if (obj == null)
                    {
                        AppDebug.Log("GameObject[UIPageArousal_Movie]が取得できませんでした");
                        break;
                    }

                    UIPageArousal_Movie uiPage = obj.GetComponent<UIPageArousal_Movie>();
                    if (uiPage == null)
                    {
                        AppDebug.Log("UIPageの制御スクリプトが取得できませんでした");
                    }

                    //Exit processing of movie
                    this.StopLoopSound();
                    uiPage.CloseRequest();
                }
                break;
        }
    }

    /// <summary>
    /// Stop
    /// </summary>
    private void StopLoopSound()
    {
        SAAudioManager.StopAllAtType(AUDIO_TYPE.SE, false);
    }
    
    /// <summary>
    /// Frame update
    /// </summary>
    private void updateEnterFrame()
    {
        int nowFrame = this.lwf.rootMovie.currentFrame;

        if (DIC_FRAME_SOUND.ContainsKey(nowFrame.ToString()))
        {
            SoundData sndData = DIC_FRAME_SOUND[nowFrame.ToString()];
            string name = sndData.resName;

            AppDebug.Log("サウンド再生：frame:" + nowFrame + ", resId" + name + "");
            if (sndData.state == SoundData.STATE.PLAY)
            {
                SAAudioManager.Play(name, false);
            }
            else
            {
                SAAudioManager.Stop(name, false);
            }
        }
    }

    /// <summary>
    /// スキップ
    /// </summary>
    public void skipMovie()
    {
        AppDebug.Log("skipMovie() : state = " + this.state);

        switch (this.state)
        {
            case MOVIE_STATE.MOVIE_PLAYING:
                //Stop the looping sound before skipping
                SAAudioManager.Stop("RES_ID_SE_0202");
                GotoAndPlayMovie("_root", this.DIC_SKIP_LABEL["skip1_1"], true);
                break;

            case MOVIE_STATE.SHOW_RESULT:
                break;

            case MOVIE_STATE.MOVIE_FINISHED:
                break;
        }

        AppDebug.Log("skipMovie()_ : state = " + this.state);
    }
}
