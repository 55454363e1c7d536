using WeldaNex;
using System;
using System.IO;

public class UIScreenDebug : SAUIScreenBase
{

    protected override void UIInit()
    {
        // 起動画面を通らずに開かれた時 (このシーンから再生した時) は、保存されているデータベースを開く
        if (!SADataManager.IsInit)
        {
            StartCoroutine(SADataManager.OpenDB(false));
        }
        SetInitComplete();
	}

    private bool isCheckTalk()
    {
        String[] args = Environment.GetCommandLineArgs();

        if( args.Length <= 1 )
        {
            return false;
        }

        String mode = args[1];

        if (File.Exists(mode) == false)
        {
            return false;
        }

        return true;
    }
}
