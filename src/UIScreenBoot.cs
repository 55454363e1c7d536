/*
 * Boot screen init: it clears the chat connection flag and completes immediately.
 */
using UnityEngine;
using WeldaNex;

public class UIScreenBoot : SAUIScreenBase
{
	protected override void UIInit() 
    {
        // ログアウト状態にしておく
        ChatManager.Instance.ConnectFlg = false;
        SetInitComplete();
    }
 
}
