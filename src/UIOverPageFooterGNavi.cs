/*
 * Footer navigation shown over pages, built on UIObj_GNaviFooter. Awake hands the base class the
 * parent SAUIContentManager, and Instance exposes the base singleton as this type.
 * CreateTutorialBalloon loads the balloon prefab asynchronously and instantiates it under the
 * footer.
 */
using UnityEngine;
using WeldaNex;

/// <summary>
/// 画面の上に出すフッターのGナビ (RES_ID_UIOverPageFooterGNavi)。中身は UIObj_GNaviFooter
/// </summary>
public class UIOverPageFooterGNavi : UIObj_GNaviFooter
{
	/// <summary>チュートリアルのバルーン (クエストボタンを指す)</summary>
	private const string RES_ID_TUTORIAL_BALLOON = "RES_ID_UITUTORIALBALLOONOBJECT_001";

	// Gナビのボタン (UIObj_GNaviFooter が子のボタンを拾い、ボタン名で遷移先を決める)
	[SerializeField]
	private UIButton bt_MyRoom;
	[SerializeField]
	private UIButton bt_Quest;
	[SerializeField]
	private UIButton bt_Gacha;
	[SerializeField]
	private UIButton bt_Shop;
	[SerializeField]
	private UIButton bt_Other;

	/// <summary>
	/// Holds the single balloon instance; a non-null value stops further creation.
	/// </summary>
	private GameObject _tutorialBalloon;

	public static new UIOverPageFooterGNavi Instance
	{
		// Returns null when the base singleton is not a UIOverPageFooterGNavi.
		get { return UIObj_GNaviFooter.Instance as UIOverPageFooterGNavi; }
	}

	void Awake()
	{
		// 画面のページ管理 (チャットのページを開く先)
		SetManager(GetComponentInParent<SAUIContentManager>());
	}

	/// <summary>
	/// チュートリアルのバルーンを出す
	/// </summary>
	public void CreateTutorialBalloon()
	{
		if (_tutorialBalloon != null)
		{
			return;
		}
		SAResourceManager.GetObject(RES_ID_TUTORIAL_BALLOON, typeof(GameObject), delegate(string resID, object result) {
			GameObject prefab = result as GameObject;
			// The check on this uses Unity's equality, which is false for a destroyed object, so a
			// footer destroyed while the prefab loads creates nothing.
			if (prefab != null && this != null)
			{
				_tutorialBalloon = CreateWork(prefab, CacheTransform);
			}
		});
	}
}
