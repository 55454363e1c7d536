/*
 * Wraps Unity WWW requests with a watchdog for stalled requests. Download, LoadCacheOrDownload and
 * PostForm return the WWW at once for the caller to yield on. They also start a coroutine on the
 * singleton instance that checks the request once per second. Errors are reported only to the
 * static global callbacks, while timeouts go to both the per-call callback and the global one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace WeldaNex
{
    /// <summary>
    /// Names of the credential fields that the dictionary PostForm overload adds to every form.
    /// </summary>
    public static class FormField
    {
        public const string Token = "token";
        public const string UserID = "uid";
        public const string Pass = "pass";
    }


    public class SAWWWManager : SAManagerBase<SAWWWManager>
    {
        public delegate void DisorderDownloadCallBack(WWW www , string message);
        public delegate void DisorderFormCallBack(WWWForm wwwForm,WWW www, string message);

        /// <summary>
        /// Global handlers shared by every request. They may be null, and each is checked before it
        /// is called.
        /// </summary>
        public static DisorderDownloadCallBack downloadErrorCallBack;
        public static DisorderFormCallBack formErrorCallBack;


        public static WWW Download(string url, DisorderDownloadCallBack errorCallback = null)
        {
            WWW www = new WWW(url);
            SAWWWManager.Instance.StartCoroutine(SAWWWManager.Instance.CheackDisorderDownload(www, errorCallback));
            return www;
        }

        public static WWW LoadCacheOrDownload(string url, int version, DisorderDownloadCallBack errorCallback = null)
        {
            // Unity serves the file from its cache when this url and version were cached before,
            // and downloads it otherwise.
            WWW www = WWW.LoadFromCacheOrDownload(url, version);
            SAWWWManager.Instance.StartCoroutine(SAWWWManager.Instance.CheackDisorderDownload(www, errorCallback));
            return www;
        }

        public static WWW PostForm(string url, Dictionary<string,string> postData = null, DisorderFormCallBack errorCallback = null)
        {
            var form = new WWWForm();

            //postDataがnull以外ならformに追加
            if (postData != null)
            {
                // Caller fields are added first. A caller key equal to token, uid or pass is not
                // replaced, so the form then carries that name twice.
                foreach (var item in postData)
                {
                    form.AddField(item.Key, item.Value);
                }
            }


            //トークン
            form.AddField(FormField.Token, SACommonAPIManager.GetRequestToken());

            //ユーザーID
            form.AddField(FormField.UserID, SACommonAPIManager.GetUserID());

            //パスワード
            form.AddField(FormField.Pass, SACommonAPIManager.GetPassword());
            
            // Hands off to the WWWForm overload, which starts the request and its watchdog.
            return PostForm(url, form, errorCallback);
        }

        public static WWW PostForm(string url, WWWForm form, DisorderFormCallBack errorCallback = null)
        {
            var www = new WWW(url, form);
            SAWWWManager.Instance.StartCoroutine(SAWWWManager.Instance.CheackDisorderUpload(form, www, errorCallback));
            return www;
        }


        IEnumerator CheackDisorderDownload(WWW www, DisorderDownloadCallBack errorCallback)
        {
            // progressTime counts consecutive one-second checks with no change in progress, not
            // total time, and any change resets it. With a limit of 10, a request stuck at 0.4
            // times out after about 10 quiet seconds, however long it ran before.
            float progressTime = 0;
            float timeout = SAGameSettings.Instance.wwwTimeOutLimit;
            float progress = 0;

            while (progressTime < timeout)
            {
                yield return new WaitForSeconds(1);
                // isDone is checked before error, so a request that has finished ends the watch
                // with no callback.
                if (www.isDone)
                {
                    yield break;
                }
                else if (!string.IsNullOrEmpty(www.error))
                {
                    // Only the global callback runs on an error; the per-call errorCallback is
                    // used for timeouts only.
                    if (downloadErrorCallBack != null)
                        downloadErrorCallBack(www, "error : " + www.error);

                    yield break;
                }
                else
                {
                    if (www.progress == progress)
                    {
                        progressTime++;
                    }
                    else
                    {
                        progressTime = 0;
                        progress = www.progress;
                    }
                }
            }


            if (errorCallback != null)
            {
                errorCallback(www, "timeout");
            }

            if (downloadErrorCallBack != null)
            {
                downloadErrorCallBack(www, "timeout");
            }
        }

        IEnumerator CheackDisorderUpload(WWWForm form, WWW www, DisorderFormCallBack errorCallback)
        {
            // Same stall counting as CheackDisorderDownload, except that the form is also passed
            // to the callbacks.
            float progressTime = 0;
            float timeout = SAGameSettings.Instance.wwwTimeOutLimit;
            float progress = 0;

            while (progressTime < timeout)
            {
                yield return new WaitForSeconds(1);
                if (www.isDone)
                {
                    yield break;
                }
                else if (!string.IsNullOrEmpty(www.error))
                {
                    // As with downloads, a reported error goes only to the global form callback.
                    if (formErrorCallBack != null)
                        formErrorCallBack(form, www, "error : " + www.error);

                    yield break;
                }
                else
                {
                    if (www.progress == progress)
                    {
                        progressTime++;
                    }
                    else
                    {
                        progressTime = 0;
                        progress = www.progress;
                    }
                }
            }


            // Timeout after a stalled upload: the per-call callback runs first, then the global
            // one.
            if (errorCallback != null)
            {
                errorCallback(form, www, "timeout");
            }

            if (formErrorCallBack != null)
            {
                formErrorCallBack(form, www, "timeout");
            }
        }
    }
}
