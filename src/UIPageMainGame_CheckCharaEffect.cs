/*
 * Debug page for trying effects on battle characters. It lists resource IDs that contain RES_ID_EF
 * and are at most 15 characters long as clickable labels. It also makes one button per character
 * in MGManager.Battle.AllParam, named btUnit plus its index. Clicking a unit loads the selected
 * effect and applies it to that character, and further clicks are ignored until the load finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

public class UIPageMainGame_CheckCharaEffect : UIPageAppBase
{
	[SerializeField] UILabel       _labelEffectCodeList; 
	[SerializeField] UILabel       _labelNowSelectLabel; 
	[SerializeField] GameObject    _goButton; 
	[SerializeField] UIGrid        _gridRoot; 
	bool                           _isBusy;

	protected override void UIInit()
	{
		List<string> labelList = new List<string>();
		List<SAParsedInfo_ResourceID> list = SADataParser_ResourceID.Instance.ParseList();
		foreach( SAParsedInfo_ResourceID prm in list )
		{
			if( prm._resourceId.Contains("RES_ID_EF") && prm._resourceId.Length <= 15 )
			{
				// The RES_ID_ prefix is removed for display, and PlayEffect adds it back.
				labelList.Add( prm._resourceId.Replace("RES_ID_","") );
			}
		}
		labelList.Sort();

		foreach( string eff in labelList )
		{
			string effName = eff;
			// Each name is wrapped in a url tag that targets itself, and clickListLabel stores
			// whatever name it receives as the selection.
			_labelEffectCodeList.text += "\n[url="+effName+"][[FAFAD2]"+effName+"[-]][/url]";
		}

		List<MGChrParam> mgChr= MGManager.Battle.AllParam;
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
			_isBusy = true; 
			// The index is read back from the button name, so btUnit3 gives 3, which matches the
			// AllParam order used in UIInit.
			this.StartCoroutine( PlayEffect(int.Parse( btn.name.Replace("btUnit","") )) );
		}
		if(btn.name == "bt_close")
		{
			OwnerScreenManager.BackPage();
		}
	}

	void clickListLabel( string name )
	{
		_labelNowSelectLabel.text = name;
	}

	IEnumerator PlayEffect(int index)
	{
		string resID = "RES_ID_"+_labelNowSelectLabel.text;
		MGChrParam prm = MGManager.Battle.AllParam[index];
		SACB_GetObjectRequest( resID , typeof(GameObject) );
		while( SACB_IsPrefabLoadEnd() == false )
		{
			yield return 0;
		}
		// The effect is applied only if the load produced a prefab, and _isBusy is cleared either
		// way.
		if( SACB_GetLoadedPrefab<GameObject>(resID) != null )
		{
			prm.SetEffect( SACB_GetLoadedPrefab<GameObject>(resID) , resID , true );
		}
		_isBusy = false;
		yield return 0;
	}

}
