/*
 * Shows a character's full image beside an info frame and a detail panel. Awake shows a loading
 * indicator, requests both child prefabs and starts LoadEndWait. LoadEndWait builds the page once
 * every request has loaded and SetData has supplied the character. SetData requests the image only
 * when its resource ID changes, then LoadEndWait_CharaImg sets the sprite, hides the loading
 * indicator and rebuilds. DisplayPage creates each child once and refills it on every call, so
 * first display can run it twice.
 */
using System.Collections;
using UnityEngine;

public class UIObjCommon_CharaDetail : AppCustomBehaviour
{
	[SerializeField]
	private GameObject _objPhantomInfoFrameRoot;

	private UIObjCharaFormation_PhantomInfoFrame _scrfPhantomInfoFrame;

	[SerializeField]
	private UI2DSprite _sprPhantom;

	[SerializeField]
	private GameObject _objInfoDetailRoot;

	private UIObjCommon_UnitInfoDetail _unitInfoDetail;

	[SerializeField]
	private GameObject _objLoading;

	private API_item_getList.charaInfo _charaInfo;

	/// <summary>
	/// Last image resource ID requested. Comparing against it skips a reload when SetData repeats
	/// the same FILE_PATH.
	/// </summary>
	private string _strCharaImgResId = string.Empty;

	private void Awake()
	{
		AppDebug.Log("UIObjCommon_CharaDetail : Awake()");
		_objLoading.SetActive(true);
		SACB_GetObjectRequest("RES_ID_UIOBJCHARAFORMATION_PHANTOMINFOFRAME", typeof(GameObject));
		SACB_GetObjectRequest("RES_ID_UIOBJCOMMON_UNITINFODETAIL", typeof(GameObject));
		StartCoroutine(LoadEndWait());
	}

	public void SetData(API_item_getList.charaInfo charaInfo)
	{
		_charaInfo = charaInfo;
		// A FILE_PATH of "X" gives "RES_ID_X_FULL".
		string charaImgResId = "RES_ID_" + _charaInfo.FILE_PATH + "_FULL";
		if (!_strCharaImgResId.Equals(charaImgResId))
		{
			_strCharaImgResId = charaImgResId;
			_sprPhantom.gameObject.SetActive(false);
			SACB_GetObjectRequest(_strCharaImgResId, typeof(Sprite));
		}
		StartCoroutine(LoadEndWait_CharaImg());
	}

	private IEnumerator LoadEndWait()
	{
		while (!SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}
		// Waits for SetData so DisplayPage never reads a null _charaInfo.
		while (_charaInfo == null)
		{
			yield return 0;
		}
		DisplayPage();
		yield return 0;
	}

	private IEnumerator LoadEndWait_CharaImg()
	{
		// Also covers the sprite request made in SetData, so the sprite lookup below finds it
		// loaded.
		while (!SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}
		_sprPhantom.sprite2D = SACB_GetLoadedPrefab<Sprite>(_strCharaImgResId);
		_sprPhantom.gameObject.SetActive(true);
		_objLoading.SetActive(false);
		DisplayPage();
		yield return 0;
	}

	private void DisplayPage()
	{
		// Created lazily on the first call. Later calls only push new data into the existing
		// instance.
		if (_scrfPhantomInfoFrame == null)
		{
			_scrfPhantomInfoFrame = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCHARAFORMATION_PHANTOMINFOFRAME"), _objPhantomInfoFrameRoot.transform).GetComponent<UIObjCharaFormation_PhantomInfoFrame>();
		}
		_scrfPhantomInfoFrame.setPhantomInfo(_charaInfo, false);
		if (_unitInfoDetail == null)
		{
			_unitInfoDetail = WeldaNex.SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_UIOBJCOMMON_UNITINFODETAIL"), _objInfoDetailRoot.transform).GetComponent<UIObjCommon_UnitInfoDetail>();
		}
		_unitInfoDetail.SetData(_charaInfo);
	}

	public void bt_SwitchClicked()
	{
		// Visibility follows the detail root, and both roots are set to the same value.
		bool isShow = !_objInfoDetailRoot.activeSelf;
		_objInfoDetailRoot.SetActive(isShow);
		_objPhantomInfoFrameRoot.SetActive(isShow);
	}
}
