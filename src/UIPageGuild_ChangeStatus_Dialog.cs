/*
 * Dialog for editing a guild's atmosphere, join setting and description. UIInit fills both popups
 * from the base tables and selects the current values. OnSubmit captures the typed text.
 * btn_create maps the popup text back to indexes, checks the description for NG words and sends
 * GUILD_UPDATESTATUS. On success, the detail is refetched and pushed to the parent, and the
 * success dialog leads to the guild page.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIPageGuild_ChangeStatus_Dialog : UIPageGuildBase 
{
	[SerializeField] private UIPopupList _ambienceList;
	[SerializeField] private UIPopupList _approvalList;
	[SerializeField] private UILabel descriptionLabel;
	[SerializeField] private UILabel limit_text;
	private string _guildDetail = string.Empty;	
	private API_guild_UpdateStatus.result _result;
	/// <summary>
	/// Used only to build the limit label; for example, 60 fills the number in that text.
	/// </summary>
	private const int Detail_StringLimit = 60;
	
	protected override void UIInit ()
	{
		getDetailResult ();
		limit_text.text = "最大" + Detail_StringLimit + "文字";
		for (int i = 0; i < _ambienceType.Length; i++) {
			_ambienceList.items.Add( _ambienceType[ i ] );
		}
		for (int i = 0; i < _approvalType.Length; i++) {
			_approvalList.items.Add( _approvalType[ i ] );
		}
		_ambienceList.value = _ambienceType[ _detailResult.GUILD_TYPE ];
		_approvalList.value = _approvalType[ _detailResult.JOIN_SETTING ];
		descriptionLabel.text = _detailResult.COMMENT;
		// Starts as the current comment, so a save without editing resends the existing text.
		_guildDetail = _detailResult.COMMENT;
		SetInitComplete ();
	}

	protected override void UIInitEnd ()
	{
		base.UIInitEnd ();
	}
	
	protected override void UIUpdate ()
	{
		base.UIUpdate ();
	}
	
	protected override void UIButtonClicked (UIButton btn)
	{
		switch ( btn.name )
		{
			case "btn_create" :
				// Reverse lookup: the popup text is compared with each table entry and the
				// matching index is kept. For example, the third entry gives 2, and no match
				// leaves 0.
				int ambienceChoice = 0;
				for (int i = 0; i < _ambienceType.Length; i++) {
					if (_ambienceList.value == _ambienceType[ i ]) {
							ambienceChoice = i;
					}
				}

				int approvalChoice = 0;
				for (int i = 0; i < _approvalType.Length; i++) {
					if (_approvalList.value == _approvalType[ i ]) {
							approvalChoice = i;
					}
				}
				// Only the description is checked; the guild name is resent unchanged from the
				// stored detail.
				if(StringManager.Instance.containsNGWord(_guildDetail))
				{
						UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager,
						                                  "入力エラー", 
						                                  "説明に不正な文字が含まれています", 
						                                  false, null);
				}
				else
				{
				Dictionary<string, string> ary = new Dictionary<string, string> ();
				ary.Add("guild_id", _detailResult.GUILD_ID.ToString() );
				ary.Add("guild_name", _detailResult.GUILD_NAME);
				ary.Add("join_setting", approvalChoice.ToString() );
				ary.Add("guild_type", ambienceChoice.ToString() );
				ary.Add("guild_detail", _guildDetail);
				AppDebug.Log (_guildDetail);
				AppPageBaseCallWebAPI(DRWwwManager.API.GUILD_UPDATESTATUS, ary);
				}
				break;
			case "btn_back" :
				OwnerScreenManager.BackPage();
				break;
		}
	}
	
	protected override void AppPageBaseAPICallback (APICallHandler handle, DRWwwBase.Header header)
	{
		switch (handle.APICode)
		{
			case DRWwwManager.API.GUILD_UPDATESTATUS:
				_result = header.getResult<API_guild_UpdateStatus.result>();
				// Success needs both ERR_CODE and UPDATE_RESULT to be 0; only then is the detail
				// refetched by guild id.
				if(_result.ERR_CODE == 0 && _result.UPDATE_RESULT == 0 )
				{
					Dictionary<string, string> ary = new Dictionary<string, string>();		
					ary.Add("guild_id", _detailResult.GUILD_ID.ToString());
					AppPageBaseCallWebAPI( DRWwwManager.API.GUILD_DETAIL , ary);
				}
			break;
			case DRWwwManager.API.GUILD_DETAIL:
				API_guild_detail.result result = header.getResult<API_guild_detail.result>();
				setDetailResult( result );
				break;
		}
	}
	
	protected override bool AppPageBaseAPIPopOnStartPage()
	{
		switch ( APILastCallhandler.APICode )
		{
			case DRWwwManager.API.GUILD_UPDATESTATUS:
				if(_result.ERR_CODE < 0)
				{
					GuildUpdateError (OwnerScreenManager, _result.ERR_CODE);
				} else if (_result.UPDATE_RESULT > 0) {
					UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager, "変更失敗", "ギルド情報の変更に失敗しました。", false, null);
				}
				break;
			case DRWwwManager.API.GUILD_DETAIL:
				// Reached only after a successful update and refetch. The notice leads to the
				// guild page resource.
				return UIPageCommon_OkDialog.OpenDialog (OwnerScreenManager, "お知らせ", "ギルド情報を変更しました", false, null, "RES_ID_UIPAGEGUILD" );
		}
		return false;
	}

	protected override void UIShowContentTriggerd ()
	{
		base.UIShowContentTriggerd ();
	}
	
	protected override bool UITouchEnableTriggerd ()
	{
		base.UITouchEnableTriggerd ();
		
		return true;
	}

	protected override void UITouchDisableTriggerd ()
	{
		base.UITouchDisableTriggerd ();
	}

	protected override void UIHideContentTriggerd ()
	{
		base.UIHideContentTriggerd ();
	}

	public override void UIDeleteTriggerd ()
	{
		base.UIDeleteTriggerd ();
	}

	/// <summary>
	/// Takes the value of UIInput.current, the input whose event is being handled. Only text
	/// captured here is what btn_create sends.
	/// </summary>
	public void OnSubmit (){
		_guildDetail = UIInput.current.value;
	}
}
