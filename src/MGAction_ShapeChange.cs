/*
 * Runs one shape change of a unit into a phantom form as a coroutine battle action. A Request
 * carries the unit's parameters and the target phantom info. Create attaches this component, and
 * ActionUpdate reads the request back through getMaker. The coroutine darkens the background and
 * builds a new unit object from a prefab chosen by side and raid status. It then moves the unit
 * onto that object, either at once with an effect while soul burst is active or after a full
 * transformation animation, and finally restores the background and calls Complete.
 */
using System.Collections;
using UnityEngine;
using WeldaNex;

/// <summary>
/// 魂装衣変身アクション
/// </summary>
public class MGAction_ShapeChange : MGActionBase
{
	/// <summary>
	/// Parameters for one shape change: the owner's unit parameters and the phantom to become.
	/// </summary>
	public class Request : RequestBase
	{
		/// <summary>
		/// 変身先の情報
		/// </summary>
		API_maingame_startQuest.phantomInfo _targetPhantom;

		public Request(MGChrParam owner, API_maingame_startQuest.phantomInfo targetInfo)
		{
			_ownerPrm = owner;
			_targetPhantom = targetInfo;
		}

		public API_maingame_startQuest.phantomInfo PhantomInfo { get { return _targetPhantom; } }

		/// <summary>
		/// Attaches a fresh action component to the given object, and the coroutine later fetches
		/// this request through getMaker.
		/// </summary>
		public override MGActionBase Create(GameObject owner)
		{
			return owner.AddComponent<MGAction_ShapeChange>();
		}
	}

	const float MOVE_TIME_DEFINE = 0.1f;

	private MGChrParam TrgPrm { get; set; }
	private Request Req { get; set; }
	private GameObject newGameObject;

	protected override IEnumerator ActionUpdate()
	{
		// The request must be read first, since every later step uses its owner and phantom info.
		Req = this.getMaker<Request>();

		TrgPrm = Req.Owner;

		MGManager.Wave.setBGMode(MGDef.BG_MODE.DARK);

		MGManager.SoulBurst.SendFixMessage(AppDef.FIX_MESSAGE.SHAPE_CHANGE, " > " + Req.PhantomInfo.ITEM_NAME);

		// Stays null on the enemy path, so later visibility and arousal updates on it apply only
		// to player units.
		MGUnitMotionBase newMotion = null;

		// Enemies get a sprite unit object, using the boss prefab in raid battles, while player
		// units get an SS5 motion added at runtime.
		if (TrgPrm.IsEnemy)
		{
			if(MGManager.Battle.IsRaidBattle)
			{
				// ボス用を使用.
				newGameObject = SACustomBehaviour.CreateWork(MGManager.Prefab.get<GameObject>("RES_ID_MGUNITBOSSSPRITEOBJECT"), MGManager.Wave.RootTrs, TrgPrm.FootPosition);
			}
			else
			{
				newGameObject = SACustomBehaviour.CreateWork(MGManager.Prefab.get<GameObject>("RES_ID_MGUNITSPRITEOBJECT"), MGManager.Wave.RootTrs, TrgPrm.FootPosition);
			}

			var work = newGameObject.GetComponent<MGUnitWork>();
			work.setParam(TrgPrm, TrgPrm.FootPosition);
			var motion = newGameObject.GetComponent<MGUnitMotionSprite>();
			motion.setup(Req.PhantomInfo.FILE_PATH, 0);
		}
		else
		{
			newGameObject = SACustomBehaviour.CreateWork(MGManager.Prefab.get<GameObject>("RES_ID_MGUNITOBJECT"), MGManager.Wave.RootTrs, TrgPrm.FootPosition);

			// 魔想器の生成
			var work = newGameObject.GetComponent<MGUnitWork>();
			work.setParam(TrgPrm, TrgPrm.FootPosition);
			if (TrgPrm.IsEnemy)
			{
				var motion = newGameObject.GetComponent<MGUnitMotionSprite>();
				motion.setup(Req.PhantomInfo.FILE_PATH, 0);

			}
			else
			{
				newMotion = newGameObject.AddComponent<MGUnitMotionSS5>();
				newMotion.SetData(Req.PhantomInfo.FILE_PATH.ToString(), Req.PhantomInfo.WEAPON, Req.PhantomInfo.GENDERCODE, Req.PhantomInfo.ATTRIBUTE_CODE);

				// The SS5 motion loads over several frames, and it is hidden only after IsInit, so
				// the new form stays invisible until the swap reveals it.
				while (!newMotion.IsInit)
					yield return 0;

				newMotion.setForceHide(true);

				// When the target phantom is not aroused, the arousal effect on the owner's
				// current motion, cast to SS5, is turned off.
				if (Req.PhantomInfo.IS_AROUSAL == 0)
					((MGUnitMotionSS5)TrgPrm.Motion).setArousalEffectState(false, 0);
			}
		}

		// With soul burst active, the effect prefab is loaded, the new form is shown, the old one
		// is hidden, and the unit moves onto the new object.
		if (MGManager.SoulBurst.IsActive)
		{
			SACB_GetObjectRequest("RES_ID_EF2007", typeof(GameObject));

			while (!SACB_IsPrefabLoadEnd())
			{
				yield return 0;
			}

			SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_EF2007"), MGManager.Wave.RootTrs, TrgPrm.CenterPosition);

			if (newMotion != null)
				newMotion.setForceHide(false);
			TrgPrm.Motion.setForceHide(true);

			TrgPrm.ChangeCharacterWork(newGameObject, TrgPrm.FootPosition, Req.PhantomInfo);

			yield return 0;
			yield return 0;
			yield return 0;
		}
		else
		{
			// Otherwise a UI animation runs from the owner's master image to the phantom image
			// while the camera focuses on the unit.
			SACB_GetObjectRequest("RES_ID_MGSOULCHANGEANIMATION", typeof(GameObject));

			while (!SACB_IsPrefabLoadEnd())
			{
				yield return 0;
			}

			SAAudioManager.Play("RES_ID_SE_1405", false, 2f);

			var go = SACustomBehaviour.CreateWork(SACB_GetLoadedPrefab<GameObject>("RES_ID_MGSOULCHANGEANIMATION"), MGManager.UI.TransParent);

			var soulAnim = go.GetComponent<MGSoulChangeAnimation>();
			soulAnim.SetUp(TrgPrm.Master.FILE_PATH, Req.PhantomInfo.FILE_PATH);

			yield return 0;

			MGManager.Camera.setTarget(TrgPrm.FootPosition, 2.0f, 0.2f);

			TrgPrm.Motion.Request(MGDef.UNIT_MOTION.SPECIAL);
			TrgPrm.SetEffect("RES_ID_EF4001G", true);

			// Both the owner's special motion and the animation's setup must finish before the
			// animation starts.
			while (!TrgPrm.Motion.IsMotionEndOrIdle)
			{
				yield return 0;
			}

			while (!soulAnim.IsInit)
			{
				yield return 0;
			}

			soulAnim.StartAnimation();

			while (!soulAnim.IsHalfComplete)
			{
				yield return 0;
			}
			// At the halfway point, the movie plays only during the battle tutorial step.
			if(MGManager.TutorialStep == UIPageTutorial_Top.TUTORIAL_STATE.STEP_40_BATTLE)
			{
				Handheld.PlayFullScreenMovie("tutorial01.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
			}

			if (newMotion != null)
			{
				newMotion.setForceHide(false);
				((MGUnitMotionSS5)newMotion).setArousalEffectState(0 != Req.PhantomInfo.IS_AROUSAL, Req.PhantomInfo.ATTRIBUTE_CODE);
			}
			TrgPrm.Motion.setForceHide(true);


			while (!soulAnim.IsComplete)
			{
				yield return 0;
			}

			while (!soulAnim.IsComplete)
			{
				yield return 0;
			}

			// The character work is switched only after the animation completes, and the animation
			// object is destroyed three frames later.
			TrgPrm.ChangeCharacterWork(newGameObject, TrgPrm.FootPosition, Req.PhantomInfo);
			yield return 0;
			yield return 0;
			yield return 0;

			Object.Destroy(go);

			MGManager.Camera.resetTarget(0.2f);
		}

		// The background returns to normal on both paths before Complete ends the action.
		MGManager.Wave.setBGMode(MGDef.BG_MODE.NORMAL);

		Complete();
	}
}
