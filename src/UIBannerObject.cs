/*
 * Shows one banner image from its data and forwards a tap to the banner's transition target.
 */
using UnityEngine;
using WeldaNex;

/// <summary>
/// マイページのバナー (タップで告知先へ遷移)
/// </summary>
[RequireComponent(typeof(UIButton))]
public class UIBannerObject : MonoBehaviour
{
	[SerializeField]
	private UISprite _image;

	private API_user_login.bannerInfo _data;

	/// <summary>
	/// バナー情報を設定する
	/// </summary>
	public void SetData(API_user_login.bannerInfo data)
	{
		_data = data;
		// The resource ID is "RES_ID_" plus the upper-cased file path.
		SAResourceManager.SetSprite("RES_ID_" + _data.FILE_PATH.ToUpper(), setImageCallback, _image);
	}

	private void setImageCallback(string resID, object newObj)
	{
		// The button's normal sprite uses the file path in its original case.
		GetComponent<UIButton>().normalSprite = _data.FILE_PATH;
	}

	/// <summary>
	/// バナーのタップ: バナーの遷移先へ
	/// </summary>
	public void BannerClick(SAUIContentManager manager)
	{
		// Uses the data from SetData, so SetData must be called before a tap.
		UIPageInfo_Top.BannerSceneTransition(manager, _data.LINK_DIV, _data.TRANSITION_URL, _data.LINK_DETAIL);
	}
}
