using WeldaNex;

/// <summary>
/// はい・いいえダイアログ (3択ダイアログで開く: btNo で false、ほかのボタンで true を返して閉じる)
/// </summary>
public static class UIPageCommon_YesNoDialog {

	/// <summary>
	/// はい・いいえダイアログページを開く
	/// </summary>
	public static bool OpenDialog(SAUIContentManager mng, string title, string message, string processingID = "", System.Action<bool> callback = null, string yesText = "", string noText = "") {
		return UIPageCommon_ThreeSelectDialog.OpenDialog(mng, title, message, processingID, callback, yesText, noText);
	}
}
