using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// Components that prefabs carry and no page names: the tweens of TweenObjectController (their timing and easing),
/// the pager's cells.
/// </summary>
public class ComponentTests
{
	/// <summary>
	/// Opening eases toward StayPosition and closing toward ToPosition; both phases raise the same
	/// onEnd, so the callback counts every finished phase.
	/// </summary>
	static TweenPositionObject Tween(string name, bool affectedTimeScale, System.Action ended)
	{
		var go = new GameObject(name);
		var controller = go.AddComponent<TweenObjectController>();
		var tween = go.AddComponent<TweenPositionObject>();
		var onEnd = new UnityEvent();
		onEnd.AddListener(() => ended());
		tween.StayPosition = new Vector2(100f, 0f);
		tween.ToPosition = new Vector2(100f, 200f);
		tween.OpenData = new TweenData { EaseType = TweenCalculationFormula.EaseType.easeInQuad, EaseTime = 0.4f, onTweenEnd = onEnd };
		tween.CloseData = new TweenData { EaseTime = 0.4f, onTweenEnd = onEnd };
		tween.isCompensationTime = true;
		tween.isAffectedTimeScale = affectedTimeScale;
		Scene.Frames(1);
		controller.PlayState = TweenState.Open;
		Scene.Frames(2);	// the controller hands the state to its tweens; they start (Invoke) the frame after
		return tween;
	}

	/// <summary>a frame of 0.1 s of real time (the longest a frame may count)</summary>
	static void Frame()
	{
		// Sleeping past the 0.1 s cap makes each frame's delta exactly 0.1 s, so the eased
		// positions come out the same on every run.
		Thread.Sleep(120);
		Scene.Frames(1);
	}

	[Fact]
	public void ATweenEasesToItsPositionOnRealTimeUnlessAffectedByTheTimeScaleAndTheControllerThenStays()
	{
		Scene.Clear();
		// maximumDeltaTime is global, so it is restored in finally for the tests that follow.
		var maximum = Time.maximumDeltaTime;
		Time.maximumDeltaTime = 0.1f;
		try
		{
			int ends = 0;
			var tween = Tween("tween", false, () => ends++);
			var xs = new float[4];
			for (int i = 0; i < 4; i++)
			{
				Frame();
				xs[i] = tween.transform.position.x;
			}
			Assert.Equal(new[] { 6.25f, 25f, 56.25f, 100f }, xs.Select(x => (float)System.Math.Round(x, 2)));	// 100 t², t of 0.4 s
			Assert.Equal(1, ends);
			// The controller turns to Stay one frame after the tween ends.
			Frame();
			Assert.Equal(TweenState.Stay, tween.GetComponent<TweenObjectController>().PlayState);

			tween.GetComponent<TweenObjectController>().PlayState = TweenState.Close;
			// Six frames of 0.1 s cover the 0.4 s close with room to spare.
			for (int i = 0; i < 6; i++) Frame();
			Assert.Equal(new Vector3(100f, 200f, 0f), tween.transform.position);	// linear, from where it stood
			Assert.Equal(2, ends);

			// game time runs 4 times as fast (Scene.Speed): a tween on game time ends in its first frame
			var scaled = Tween("scaled", true, () => ends++);
			// With game time four times as fast, one 0.1 s real frame is 0.4 s of game time, the
			// whole EaseTime.
			Frame();
			Assert.Equal(100f, scaled.transform.position.x);
			Assert.Equal(3, ends);
		}
		finally { Time.maximumDeltaTime = maximum; }
	}

	[Fact]
	public void ThePagerHasACellAPageAndLightsOnlyTheCurrentOne()
	{
		Scene.Clear();
		var pager = (UIObjCommon_Pager)Resources.AddPlaceholder(new GameObject("page"), "_pagerIcon", typeof(UIObjCommon_Pager));
		var grid = pager.transform.Find("_gridRoot");
		System.Func<string> lit = () => string.Concat(Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).Find("_sprOn").gameObject.activeSelf ? "o" : "-"));

		pager.init(1, 5);
		Assert.Equal("-o---", lit());
		pager.setCurrentPage(3);
		// Pages out of range, above or below, leave the current one as it was.
		pager.setCurrentPage(5);	// no such page
		pager.setCurrentPage(-1);
		Assert.Equal("---o-", lit());
		Assert.Equal(3, pager.getCurrentPage());

		pager.init(0, 2);
		Assert.Equal("o-", lit());
	}
}
