/*
 * A debug screen that finishes initialization at once. isCheckTalk reports whether the first
 * command-line argument after the program path names an existing file.
 */
using WeldaNex;
using System;
using System.IO;

public class UIScreenDebug : SAUIScreenBase
{

    protected override void UIInit()
    {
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
