/// <summary>
/// 呼んだAPIの記録 (どのAPIの結果か)
/// </summary>
public class APICallHandler
{
	public DRWwwManager.API APICode { get; private set; }

	public APICallHandler(DRWwwManager.API apiCode)
	{
		APICode = apiCode;
	}
}
