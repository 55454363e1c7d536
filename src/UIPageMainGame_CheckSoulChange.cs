/*
 * Debug page for switching a player character's phantom form. Selecting a player button lists that
 * player's phantoms that have a skill with SKILL_DIV 3, each with its detail text. Clicking a
 * phantom name queues a shape change request and shows a busy mask until the battle reports
 * standby again. A separate button erases the skills of every character in AllParam.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

public class UIPageMainGame_CheckSoulChange : UIPageAppBase
{
	[SerializeField] UILabel       _labelEffectCodeList; 
	[SerializeField] UILabel       _labelNowSelectLabel; 
	[SerializeField] GameObject    _goButton; 
	[SerializeField] UIGrid        _gridRoot; 
	[SerializeField] GameObject    _goBusyMaskRoot; 
	bool                           _isBusy;

	/// <summary>
	/// Player chosen in setMenuDisp. Phantom clicks do nothing while this is null.
	/// </summary>
	MGChrParam _current = null;

	protected override void UIInit()
	{
		List<string> labelList = new List<string>();
		List<SAParsedInfo_ResourceID> list = SADataParser_ResourceID.Instance.ParseList();
		foreach( SAParsedInfo_ResourceID prm in list )
		{
			if( prm._resourceId.Contains("RES_ID_EF") && prm._resourceId.Length <= 15 )
			{
				labelList.Add( prm._resourceId.Replace("RES_ID_","") );
			}
		}
		labelList.Sort();
		_labelEffectCodeList.text = string.Empty;

		// Buttons are built from Players, not AllParam, so the btUnit index matches the list that
		// setMenuDisp reads.
		List<MGChrParam> mgChr= MGManager.Battle.Players;
		int count = 0;
		foreach( MGChrParam prm in mgChr )
		{
			GameObject go = CreateWork( _goButton , _gridRoot.transform , prm.CenterPosition );
			go.name = "btUnit"+count;
			UILabel label = go.GetComponentInChildren<UILabel>();
			label.text = prm.Name;
			count++;
		}
		_gridRoot.Reposition();

		SAUtil_ClickLabelCallback click =  this.GetComponentInChildren<SAUtil_ClickLabelCallback>();
		if( click )
		{
			click._callback = this.clickListLabel;
		}

		SetInitComplete();
	}

	protected override void UIInitEnd()
	{
		_goBusyMaskRoot.SetActive(false);
		base.UIInitEnd();
	}

	protected override void UIUpdate()
	{
		base.UIUpdate();
	}

	protected override void UIButtonClicked( UIButton btn )
	{
		if(_isBusy) return;

		if( btn.name.Contains("btUnit") )
		{
			//クリックしたボタンに対応した情報を表示する
			setMenuDisp(int.Parse( btn.name.Replace("btUnit","") ));
		}
		if(btn.name == "bt_close")
		{
			OwnerScreenManager.BackPage();
		}

		if(btn.name == "bt_EraceSkill")
		{
			List<MGChrParam> mgChr= MGManager.Battle.AllParam;
			foreach( MGChrParam prm in mgChr )
			{
				prm.Skill.EraceAll();
			}
		}
	}

	void clickListLabel( string name )
	{
		if(_isBusy) return;

		if(_current != null)
		{
			foreach(API_maingame_startQuest.phantomInfo prm in _current.Formation.phantomList)
			{
				// The clicked name is matched against ITEM_NAME, and the first match starts the
				// change and returns.
				if(name == prm.ITEM_NAME)
				{
					_isBusy = true; 
					_goBusyMaskRoot.SetActive(true);
					MGManager.Action.setActiveRequest( -1 , MGManager.Action.getShapeChangeRequest( _current , prm ) );
					this.StartCoroutine( commandEndWait() );
					return;
				}
			}
		}
	}

	void setMenuDisp( int index )
	{
		MGChrParam prm = MGManager.Battle.Players[index];
		_labelNowSelectLabel.text = prm.Name;
		_labelEffectCodeList.text = string.Empty;
		foreach(API_maingame_startQuest.phantomInfo eff in prm.Formation.phantomList)
		{
			foreach(API_maingame_startQuest.skillInfo sk in eff.skillList)
			{
				if(sk.SKILL_DIV == 3)
				{
					// A phantom with several SKILL_DIV 3 skills is listed once for each such
					// skill.
					_labelEffectCodeList.text += "\n[url="+eff.ITEM_NAME+"][[FAFAD2]"+eff.ITEM_NAME+"[-]][/url]\n"+sk.SKILL_EFFECT_DETAIL+"\n";
				}
			}
		}
		_current = prm;
	}


	IEnumerator commandEndWait()
	{
		// Skips one frame, then waits until touch is enabled and IsStandby(MGDef.TEAM.ALL) returns
		// true before it clears the busy state and hides the mask.
		yield return 0;
		while(!IsTouchEnable || !MGManager.Battle.IsStandby(MGDef.TEAM.ALL))
		{
			yield return 0;
		}
		_isBusy = false; 
		_goBusyMaskRoot.SetActive(false);
	}

}
