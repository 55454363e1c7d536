/*
 * Drives the boot download screen. Start launches a coroutine that waits until the data manager is
 * initialized and setDownloadStart has enabled downloading. The coroutine then downloads each
 * listed bundle in turn, while Update redraws the file count, overall percent, slider and
 * current-file progress every frame. setDownloadEnable(false) pauses the work before the next
 * bundle, and setSkipDownload stops it after the current bundle. IsComplete becomes true once the
 * list is finished, stopped early, or was null.
 */
using UnityEngine;
using WeldaNex;
using System.Collections;
using System.Collections.Generic;

public class UIObjectBoot_LoadAssetBundle : SACustomBehaviour
{
	[SerializeField]
	private UILabel		_labelPercent;
	
	[SerializeField]
	private UILabel		_labelInformation;
	
	[SerializeField]
	private UISlider	_sliderLoadPercent;

    [SerializeField]
    private GameObject[] flame;

    private bool		_downloadEnable		= false;
	private bool		_complete	= false;

	private float		_parcent		= 0;
	private int			_loadedCount	= 0;
    private float		_fileProgress	= 0.0f;
    /// <summary>
    /// Checked only after a bundle finishes, so a skip never cuts a download short.
    /// </summary>
    private bool        _isSkipDownload = false;

    // 更新終了フラグ
    private bool        _isDownloadComplete = false;

    //ファイル一覧
    private List<string> _bundleNameList = new List<string>();
	/// <summary>
	/// Replaced by the list count when downloading starts. Update divides by it only after the
	/// first bundle has started.
	/// </summary>
	private int			_filesCount			= 1;	//0に出来ないので1で

    public bool IsComplete
	{
		get{ return _complete; }
	}


	public void setDownloadStart(List<string> bundleNames, bool skipOk = false)
    {
		_downloadEnable	= true;
		_bundleNameList	= bundleNames;

        if (skipOk)
        {
            // flame must have at least two entries: index 1 is shown when skipping is allowed,
            // index 0 otherwise.
            this.flame[1].SetActive(true);
        }
        else
        {
            this.flame[0].SetActive(true);
        }
    }

	//外部通信完了になったら、この関数を呼んでDownLoadを停止してよし 
	public void setDownloadEnable( bool flag ){
		_downloadEnable = flag;
	}

    public void setSkipDownload()
    {
        this._isSkipDownload = true;
    }
	
	
	// Use this for initialization
	void Start ()
    {
        StartCoroutine(bundleLoad());
	}
	
	private IEnumerator bundleLoad()
    {
        while (!SADataManager.IsInit)
        {
            yield return 0;
        }
        while (!_downloadEnable)
        {
            //ここでポーズする
            yield return 0;
        }

        //ファイル一覧がある時だけ
		if( _bundleNameList != null ){
			_filesCount = _bundleNameList.Count;
			
			foreach(string bundleName in _bundleNameList)
            {
                // The pause is checked only between bundles; a download that has already started
                // runs to its end.
                while (!_downloadEnable)
                {
                    //ここでポーズする
                    yield return 0;
                }

                _isDownloadComplete = false;
				// ダウンロード開始
				_loadedCount++;
				// A bundle counts as loaded as soon as it starts; with 4 files, starting the first
				// one shows 1/4 and 25%.
				_parcent = ((float)_loadedCount / (float)_filesCount) * 100;

                // The download runs as its own coroutine and sets _isDownloadComplete when it
                // ends, while this loop keeps sampling that bundle's progress every frame.
                StartCoroutine(download(bundleName));
				
				//通信中（進捗領域）
				while( !_isDownloadComplete )
                {
					_fileProgress = SAResourceBundleLoadInfo.StaticGetProgress( bundleName );
					yield return 0;
				}

                if (this._isSkipDownload)
                {
                    break;
                }
			}
		}

		_complete = true;
	}
	
	IEnumerator download(string bundleName){
		// Yielding the nested coroutine waits until DownloadBundleFiles has completely finished
		// before the flag is set.
		yield return StartCoroutine(SAResourceManager.Instance.DownloadBundleFiles( bundleName ));
        _isDownloadComplete = true;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Produces text such as "2/4 (50.0%)".
        _labelPercent.text = _loadedCount + "/" + _filesCount + " (" + _parcent.ToString("0.0") + "%)";
	    
		// Before any bundle starts, the slider is held at 0. If the list is empty, it stays at 0
		// and the count reads 0/0.
		if( _loadedCount == 0f){
			_sliderLoadPercent.value = 0f;
		}
		else{
			_sliderLoadPercent.value = (float)_loadedCount / (float)_filesCount;
		}
		
		_labelInformation.text = "データをダウンロードしています\n(" + (_fileProgress * 100f).ToString("0.0") + "%)";
	}
}
