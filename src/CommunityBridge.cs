/*
 * Opens the official game community on Android. If the community app's package has a launch
 * intent, the code starts a VIEW intent with the app's custom URI. Otherwise it opens the
 * community web page in the browser. officialCommunityHandler is the public entry point and always
 * takes the Android path.
 */
using UnityEngine;


public class CommunityBridge
{
	//--------
	//　定数
	//--------
    //NakamapのパッケージID（通信で用いる）
    private static readonly string NAKAMAP_PACKAGE_ID = "com.kayac.nakamap";
    //NakamapへのURL
    private static readonly string NAKAMAP_BASE_URL = "https://web.lobi.co/game/souls_alchemist?backScheme=soulsalchemist";
    //NakamapへのURLScheme
    private static readonly string NAKAMAP_BASE_SCHEMNA = "lobi://game_community?gameId=souls_alchemist&backScheme=soulsalchemist";

    //Android側のIntentAPIを叩く
    private static void OpenOfficialCommunity_android()
    {
        // Gets the current activity from UnityPlayer's static field, then gets that activity's
        // PackageManager. The nested using blocks release these Java references when the method
        // ends.
        using(AndroidJavaClass ajc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
        using(AndroidJavaObject activity = ajc.GetStatic<AndroidJavaObject> ("currentActivity"))
        using (AndroidJavaObject pm = activity.Call<AndroidJavaObject> ("getPackageManager")) {
            // The intent stays null if the lookup throws. So both an exception and a null result
            // lead to the browser path.
            AndroidJavaObject intent = null;
            //エラー吐くらしいのでキャッチ
            try 
            {
                //アプリをインストールされてるか確認する
                intent = pm.Call<AndroidJavaObject> ("getLaunchIntentForPackage" , NAKAMAP_PACKAGE_ID);
            }
            catch (System.Exception)
            {
            }
            if (intent == null)
            {
                //ブラウザで開く
                Application.OpenURL(NAKAMAP_BASE_URL);
            }
            else
            {
                // The launch intent only serves as a check that the app is installed. It is
                // released here, and a separate VIEW intent opens the app.
                intent.Dispose ();

                using(AndroidJavaObject intent2 = new AndroidJavaObject ("android.content.Intent"))
                using(AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri"))
                {
                    // setAction and setData return the Intent, which is why
                    // Call<AndroidJavaObject> is used. The returned reference is not kept.
                    intent2.Call<AndroidJavaObject> ("setAction", "android.intent.action.VIEW");
                    intent2.Call<AndroidJavaObject> ("setData", uriClass.CallStatic<AndroidJavaObject> ("parse", NAKAMAP_BASE_SCHEMNA));
                
                    //アプリを開く
                    activity.Call ("startActivity", intent2);
                }
            }
        }
    }

    //公式コミュニティを開く
    public static void officialCommunityHandler()
    {
        OpenOfficialCommunity_android();
    }
}
