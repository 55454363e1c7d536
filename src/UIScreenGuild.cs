/*
 * The guild screen fetches the player's own guild detail and waits for it before finishing init.
 * The detail callback chooses the guild page as start page when the player is in a guild, and
 * leaves the default start page otherwise. LoadEndWait completes init only after both the
 * over-frame manager is idle and the detail has been handled. Pages replace the detail through
 * UpdateGuildInfo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WeldaNex;

/// <summary>
/// ギルド画面: 自分のギルドの詳細を持ち、未加入ならオススメ、加入済みならギルドのページを開く
/// </summary>
public class UIScreenGuild : UIScreenGNaviBase
{
	/// <summary>
	/// Starts as an empty result so the GUILD_ID check works even when the API fails.
	/// </summary>
	private API_guild_detail.result _detailResult = new API_guild_detail.result();
	private bool _isDetailLoaded = false;

	/// <summary>自分のギルドの詳細</summary>
	public API_guild_detail.result getDetailResult
	{
		get { return _detailResult; }
	}

	protected override void UIInit()
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("targetUserId", UserInfoManager.Instance.GetUserId().ToString());
		DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.GUILD_DETAIL, detailCallback, param);

		base.StartCoroutine(LoadEndWait());
	}

	/// <summary>
	/// ギルドの詳細を差し替える (ページでの作成・加入・脱退・変更の後)
	/// </summary>
	public void UpdateGuildInfo(API_guild_detail.result result)
	{
		_detailResult = result;
	}

	private void detailCallback(DRWwwBase.Header header)
	{
		if (header._errorCode == DRWwwBase.ERROR_CODE.NO_ERROR)
		{
			// On an API error the previous detail is kept and checked instead.
			_detailResult = header.getResult<API_guild_detail.result>();
		}
		//加入済みならギルドのページから
		if (_detailResult.GUILD_ID != 0)
		{
			setPageTarget("RES_ID_UIPageGuild");
		}
		_isDetailLoaded = true;
	}

	private IEnumerator LoadEndWait()
	{
		// SetInitComplete must wait for the detail, because the start page target may change in
		// detailCallback.
		while (!GetComponent<SAUIOverFrameManager>().IsStateIdle || !_isDetailLoaded)
		{
			yield return 0;
		}
		SetInitComplete();

		yield return 0;
	}
}
