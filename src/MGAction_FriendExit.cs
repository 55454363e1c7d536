/*
 * Removes a friend unit from battle. The nested Request's Create attaches this action to a
 * GameObject. ActionUpdate loads an effect prefab, waits for it and reads the owner from the
 * request. It then plays the effect at the unit's center, removes the unit from the UI and
 * destroys its model.
 */
using System.Collections;
using WeldaNex;
using UnityEngine;

/// <summary>
/// フレンドEXIT時のアクション
/// </summary>
public class MGAction_FriendExit : MGActionBase
{
	protected MGChrParam TrgPrm { get; set; }
	protected Request Req { get; set;}

	protected bool _isAtkTrggerd = false;

	protected bool _isMove = true;

	public class Request : RequestBase
	{
		public Request(MGChrParam owner)
		{
			_ownerPrm = owner;
		}

		public override MGActionBase Create(GameObject owner)
		{
			return owner.AddComponent<MGAction_FriendExit>();
		}
	};

	/// <summary>
	/// Must finish before TrgPrm is used, since it stays unset until here.
	/// </summary>
	private IEnumerator ActionSetup()
	{
		Req = this.getMaker<Request>();

		TrgPrm = Req.Owner;
		_isMove = false;

		yield return 0;
	}
    
	protected override IEnumerator ActionUpdate()
	{
		SACB_GetObjectRequest("RES_ID_EF2007", typeof(GameObject));

		// Polls once per frame until the prefab load ends, with no timeout.
		while (!SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}

		yield return StartCoroutine(ActionSetup());

		// 開幕エフェクトの生成
		SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_EF2007"), MGManager.Wave.RootTrs, TrgPrm.CenterPosition);

		// UI上から該当のキャラを非表示にする
		MGManager.Battle.FriendUnitRemove();

		// フレンドユニットのモデルを削除する
		Object.Destroy(TrgPrm.Work.gameObject);

		// Called after the model is destroyed.
		Complete();
		yield return 0;
	}
}
