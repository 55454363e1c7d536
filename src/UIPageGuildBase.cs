/*
 * Base for guild pages. It shares the display tables and a copy of the guild detail held by the
 * parent UIScreenGuild. getDetailResult reads that detail and setDetailResult pushes a refreshed
 * result back; both need this page's transform parent to carry UIScreenGuild.
 */
using UnityEngine;
using WeldaNex;

public abstract class UIPageGuildBase : UIPageAppBase
{
	[SerializeField]protected UILabel _title;
	/// <summary>
	/// The first table is indexed by GUILD_TYPE (0 to 2), the second by JOIN_SETTING (0 to 1).
	/// </summary>
	protected string[] _ambienceType = { "普通", "まったり", "ガツガツ" };
	protected string[] _approvalType = { "手動承認", "自動承認" };
	
	protected API_guild_detail.result _detailResult = new API_guild_detail.result();

	protected void getDetailResult()
	{
		UIScreenGuild parent = this.transform.parent.GetComponent<UIScreenGuild>();
		_detailResult = parent.getDetailResult;
	}

	protected void setDetailResult( API_guild_detail.result _result)
	{
		UIScreenGuild parent = this.transform.parent.GetComponent<UIScreenGuild>();
		parent.UpdateGuildInfo(_result);
	}

	/// <summary>
	/// Each listed code gets its own message with the code appended. Any other code, including
	/// positive ones, gets the generic message.
	/// </summary>
	public static void GuildUpdateError (SAUIContentManager ownerScreenManager, int errCode)
	{
		switch (errCode) {
		case -104:
			UIPageCommon_OkDialog.OpenDialog (ownerScreenManager, "エラー", "ギルド人数上限です(-104)", false, null);
			break;
		case -105:
			UIPageCommon_OkDialog.OpenDialog (ownerScreenManager, "エラー", "既にギルドに加入しています(-105)", false, null);
			break;
		case -106:
			UIPageCommon_OkDialog.OpenDialog (ownerScreenManager, "エラー", "既にギルドを脱退しています(-106)", false, null);
			break;
		case -107:
			UIPageCommon_OkDialog.OpenDialog (ownerScreenManager, "エラー", "ギルドが存在しません(-107)", false, null);
			break;
		case -109:
			UIPageCommon_OkDialog.OpenDialog (ownerScreenManager, "エラー", "エラーが発生しました(-109)", false, null);
			break;

		default:
			UIPageCommon_OkDialog.OpenDialog (ownerScreenManager, "エラー", "エラーが発生しました", false, null);
			break;
		}
	}
}
