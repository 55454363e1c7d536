/*
 * Base class for app screens that routes an API result either to APISuccessCallback or, after
 * logging the error code and message, to Error; both hooks do nothing unless overridden.
 */
using WeldaNex;

/// <summary>
/// アプリの画面の基底: APIの結果を APISuccessCallback か Error で受ける
/// </summary>
public abstract class UIScreenAppBase : SAUIScreenBase
{
	protected void APICallbackFunc(DRWwwBase.Header header)
	{
		if (header._errorCode != DRWwwBase.ERROR_CODE.NO_ERROR)
		{
			WeldaNexDebug.LogWarning("API error : " + header._errorCode + " " + header.errorMessage);
			Error();
			return;
		}
		APISuccessCallback(header);
	}

	protected virtual void APISuccessCallback(DRWwwBase.Header header)
	{
	}

	protected virtual void Error()
	{
	}
}
