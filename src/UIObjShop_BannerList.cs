/*
 * Builds one banner object per shop API entry under a grid and rotates which banner is centered.
 * SetupBunner creates the banners, hooks the centering callback to the countdown reset, then
 * centers the first child. updateBannerList must be called repeatedly by its owner; it runs the
 * countdown down and advances one banner when it expires.
 */
using WeldaNex;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIObjShop_BannerList : SACustomBehaviour{
	private const float BUNNER_AUTO_CHANGE_INTERVAL_SEC = 5f;
	[SerializeField] private UIGrid _bannerParent;
	[SerializeField] private UIBannerObject _prefBannerObject;

	private List<UIBannerObject> _bunnerList = new List<UIBannerObject>();
	private bool _baStandbyFlg;
	private GameObject _nextBanner;
	private float _bannerChangeTimer;

	private float _startTime = 5f;
	private float _screenWidth = 640f;
	private float _startMoveSpeed = 0.5f;
	private float _endMoveSpeed = 0.5f;
	private float _endAlphaSpeed = 0.25f;
	private float _startAlphaSpeed = 0.5f;

	// APIの情報から表示するバナーを設定
	public void SetupBunner(List<API_shop_getList2.bannerInfo> bannerList)
	{
		// An empty list still wires the callback and tries a selection, which returns early when
		// the grid has no children.
		if (bannerList.Count > 0)
		{
			// 設定されたバナーを前から順に設定
			foreach (API_shop_getList2.bannerInfo bannerData in bannerList)
			{
				GameObject newWork = CreateWork(_prefBannerObject.gameObject, _bannerParent.transform);
				UIBannerObject newBannerObj = newWork.GetComponent<UIBannerObject>();
				newBannerObj.SetData(bannerData);
				_bunnerList.Add(newBannerObj);
			}
			_bannerParent.repositionNow = true;
		}

		UICenterOnChild centerOnChild = _bannerParent.GetComponent<UICenterOnChild>();
		// Each time a banner becomes centered, whether by auto-advance or by dragging, the
		// countdown restarts at five seconds.
		centerOnChild.onCenter = SetBunnerTimeReset;
		SelectBunnerOffset(0);
	}

	// 現在選択しているバナーからのオフセットで表示切り替え
	public void SelectBunnerOffset(int offset)
	{
		int nextIndex = 0;
		UICenterOnChild centerOnChild = _bannerParent.GetComponent<UICenterOnChild>();
		GameObject centeredObj = centerOnChild.centeredObject;
		List<Transform> child = _bannerParent.GetChildList();
		if (child.Count == 0)
		{
			return;
		}

		if (centeredObj != null)
		{
			// With nothing centered yet, the index stays 0 whatever the offset.
			nextIndex = child.IndexOf(centeredObj.transform) + offset;
		}
		// Wrapping is one step only, not modulo: with 3 children, index 2 plus 1 gives 3, which
		// becomes 0, and 0 minus 1 becomes 2.
		if (nextIndex >= child.Count)
		{
			nextIndex = 0;
		}
		if (nextIndex < 0)
		{
			nextIndex = child.Count - 1;
		}
		centerOnChild.CenterOn(child[nextIndex]);
	}

	private void SetBunnerTimeReset(GameObject go)
	{
		_bannerChangeTimer = BUNNER_AUTO_CHANGE_INTERVAL_SEC;
	}
	
	public void updateBannerList()
	{
		_bannerChangeTimer -= Time.deltaTime;
		// The timer is not reset here; it is reset by the onCenter callback that the recentering
		// triggers.
		if (_bannerChangeTimer <= 0)
		{
			SelectBunnerOffset(1);
		}
	}
}
