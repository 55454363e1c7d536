/*
 * Brings a helper unit into the battle. It loads an entry effect, builds the unit's model at a
 * fixed position on the wave root, spawns the effect at the unit's centre, and waits for the entry
 * motion to end before completing.
 */
using System.Collections;
using WeldaNex;
using UnityEngine;

/// <summary>
/// フレンドENTRY時のアクション
/// </summary>
public class MGAction_FriendEntry : MGActionBase
{
	/// <summary>
	/// フレンドの出現位置
	/// </summary>
	static readonly Vector3 ENTRY_POSITION = new Vector3(-190, 120, 0);

	protected MGChrParam TrgPrm { get; set; }
	protected Request Req { get; set; }

	public class Request : RequestBase
	{
		public Request(MGChrParam owner)
		{
			_ownerPrm = owner;
		}

		public override MGActionBase Create(GameObject owner)
		{
			return owner.AddComponent<MGAction_FriendEntry>();
		}
	};

	protected override IEnumerator ActionUpdate()
	{
		Req = this.getMaker<Request>();
		TrgPrm = Req.Owner;

		SACB_GetObjectRequest("RES_ID_EF2007", typeof(GameObject));

		// The effect can only be created once its prefab has loaded, so the coroutine yields frame
		// by frame until loading ends.
		while (!SACB_IsPrefabLoadEnd())
		{
			yield return 0;
		}

		// フレンドユニットのモデルを生成する
		MGChrParam.CreateCharacterWork(TrgPrm, ENTRY_POSITION, MGManager.Wave.RootTrs);

		// 開幕エフェクトの生成
		SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_EF2007"), MGManager.Wave.RootTrs, TrgPrm.CenterPosition);

		// 登場が終わるまで待つ
		while (!TrgPrm.Motion.IsInit || !TrgPrm.Motion.IsMotionEndOrIdle)
		{
			// The model needs at least one frame to set up its motion, so IsInit is checked
			// together with the end of the motion.
			yield return 0;
		}

		Complete();
	}
}
