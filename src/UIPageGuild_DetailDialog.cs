/*
 * Shows one guild's details as a dialog. It reads a guild ID from the stack, requests that guild's
 * detail, fills the labels, then loads a member-row prefab and builds one row per member. The
 * response is kept in the base's _detailResult. loadCallback reads that field after the prefab
 * finishes loading, so the success callback must run first. A loading object covers the dialog
 * from init until every row is built. A backing board is shown and hidden together with the
 * content.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドページ
/// </summary>
public class UIPageGuild_DetailDialog : UIPageGuildBase
{
	public const string RES_ID = "RES_ID_UIPageGuild_DetailDialog";

	#region SerializeField

	/// <summary> ギルド名 </summary>
	[SerializeField]
	private UILabel _guildName;

	/// <summary> マスター名 </summary>
	[SerializeField]
	private UILabel _masterNameLabel;

	/// <summary> 入団の許可 </summary>
	[SerializeField]
	private UILabel _approvalLabel;

	/// <summary> 雰囲気 </summary>
	[SerializeField]
	private UILabel _atmosphereLabel;

	/// <summary> ギルドID </summary>
	[SerializeField]
	private UILabel _idLabel;

	/// <summary> コメント </summary>
	[SerializeField]
	private UILabel _commentLabel;

	/// <summary> d_rw_member_listを入れるcell </summary>
	[SerializeField]
	private UIGrid _grid;

	/// <summary> 所属人数 </summary>
	[SerializeField]
	private UILabel menberNum;

	/// <summary> ダイアログの後ろの黒板 </summary>
	[SerializeField]
	private GameObject _blackBoard;

	/// <summary> ロード中 </summary>
	[SerializeField]
	private GameObject _loading;

	#endregion SerializeField

	#region メンバ変数

	/// <summary>プレイヤーリスト</summary>
	private List<UIUserListObject> _menberList = new List<UIUserListObject>();

	#endregion メンバ変数

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void UIInit()
	{
		//loading表示で入る
		_loading.SetActive(true);
		//遷移前のスタックのIDを取得
		int _id = (int)WeldaNex.SAStackManager.get("STACK_GUILDDETAIL_ID");
		Dictionary<string, string> _params = new Dictionary<string, string>();
		// Init is marked complete before the request is sent, so the page goes on while the
		// loading object stays visible.
		SetInitComplete();
		_params.Add("guild_id", _id.ToString());
		// The reply comes back through APICallbackFunc into APISuccessCallback, which picks its
		// branch by request URL.
		DRWwwManager.Instance.callWebAPI2(DRWwwManager.API.GUILD_DETAIL, APICallbackFunc, _params);
	}

	protected override void APISuccessCallback(DRWwwBase.Header header)
	{
		switch (header.requestUrl)
		{
			case "guild/detail.json":
				_detailResult = header.getResult<API_guild_detail.result>();

				//このギルドのデータをページのラベルへ挿入
				_guildName.text = _detailResult.GUILD_NAME;
				// GUILD_TYPE and JOIN_SETTING are used directly as indices into the same arrays
				// the create page fills its lists from. Both values must lie within those arrays'
				// bounds.
				_atmosphereLabel.text = _ambienceType[_detailResult.GUILD_TYPE];
				_approvalLabel.text = _approvalType[_detailResult.JOIN_SETTING];
				_commentLabel.text = _detailResult.COMMENT;
				_idLabel.text = _detailResult.GUILD_ID.ToString();
				// The master label takes the name of the last member whose IS_GUILD_MASTER is
				// above 0. If there is no such member, the label keeps its earlier text.
				foreach (API_guild_detail.member _data in _detailResult.MEMBER_INFO)
				{
					if (_data.IS_GUILD_MASTER > 0)
					{
						_masterNameLabel.text = _data.USER_NAME;
					}
				}

				//UIUserListObject生成
				WeldaNex.SAResourceManager.GetObject("RES_ID_UIUSERLISTOBJECT", typeof(GameObject), loadCallback);

				break;
		}
	}

	/// <summary>
	/// ロード完了時処理
	/// </summary>
	/// <param name="resID"></param>
	/// <param name="obj"></param>
	private void loadCallback(string resID, object obj)
	{
		//メンバーを生成
		foreach (API_guild_detail.member _member in _detailResult.MEMBER_INFO)
		{
			GameObject _object = WeldaNex.SACustomBehaviour.CreateWork(obj as GameObject, _grid.transform);
			UIUserListObject _cellInfo = _object.GetComponent<UIUserListObject>();
			_cellInfo.transform.localScale = new Vector2(0.9f, 0.9f);
			_cellInfo.SetUserData(_member);
			_menberList.Add(_cellInfo);
		}

		// Shows current over maximum. For example, 3 members with MAX_MEMBER_CNT 20 gives "3/20".
		menberNum.text = _detailResult.MEMBER_INFO.Count.ToString() + "/" + _detailResult.MAX_MEMBER_CNT;

		// Rows are laid out only after all of them have been added, and the loading object is
		// hidden last.
		_grid.Reposition();
		_loading.SetActive(false);
	}

	/// <summary>
	/// 初期化処理開始
	/// </summary>
	protected override void UIInitEnd()
	{
		base.UIInitEnd();
	}

	/// <summary>
	/// 通常時更新
	/// </summary>
	protected override void UIUpdate()
	{
		base.UIUpdate();
	}

	/// <summary>
	/// ボタンが押された時の処理
	/// </summary>
	/// <param name="btn"></param>
	protected override void UIButtonClicked(UIButton btn)
	{
		switch (btn.name)
		{
			case "btn_back":	//戻る
				OwnerScreenManager.BackPage();
				break;
		}
	}

	/// <summary>
	/// 表示状態時
	/// </summary>
	protected override void UIShowContentTriggerd()
	{
		base.UIShowContentTriggerd();

		// The board appears with the content and is turned off again in UIHideContentTriggerd.
		_blackBoard.SetActive(true);
	}

	/// <summary>
	/// タッチ可能時開始
	/// </summary>
	protected override bool UITouchEnableTriggerd()
	{
		base.UITouchEnableTriggerd();

		return true;
	}

	/// <summary>
	/// タッチ不可時開始
	/// </summary>
	protected override void UITouchDisableTriggerd()
	{
		base.UITouchDisableTriggerd();
	}

	/// <summary>
	/// 非表示状態時
	/// </summary>
	protected override void UIHideContentTriggerd()
	{
		base.UIHideContentTriggerd();

		_blackBoard.SetActive(false);
	}

	/// <summary>
	/// 削除時
	/// </summary>
	public override void UIDeleteTriggerd()
	{
		base.UIDeleteTriggerd();
	}
}
