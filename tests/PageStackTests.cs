/*
 * Defines a test screen and three empty pages that record their lifecycle callbacks in a shared
 * static list. The tests then drive the real page manager of a screen through open, back, swap,
 * overlay, back-all and a screen change, running frames until each transition settles. Each test
 * starts from OpenTestScreen, which clears the scene and the event list, so tests do not see each
 * other's pages or events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WeldaNex;
using Xunit;

// Pages for the rules of the page stack (resource IDs name them: RES_ID_TestPageA ...).
public class TestScreen : SAUIScreenBase
{
	/// <summary>
	/// The screen opens TestPageA as its first page and reports its init as complete at once.
	/// </summary>
	protected override void UIInit() { _defaultPageResourceID = "RES_ID_TestPageA"; SetInitComplete(); }
}

public abstract class TestPage : SAUIPageBase
{
	/// <summary>
	/// This list is shared by all three pages and every test. OpenTestScreen clears it, and tests
	/// clear it again just before the step they check.
	/// </summary>
	public static readonly List<string> events = new List<string>();
	protected override void UIInit() { SetInitComplete(); }
	/// <summary>
	/// Runs when the page comes back to the front, as the back test shows; it logs the event and
	/// returns false.
	/// </summary>
	protected override bool isPopPageOnStartPage() { events.Add(GetType().Name + " front"); return false; }
	protected override void UIHideContentTriggerd() { events.Add(GetType().Name + " hidden"); }
	public override void UIDeleteTriggerd() { events.Add(GetType().Name + " deleted"); }
}
public class TestPageA : TestPage { }
public class TestPageB : TestPage { }
public class TestPageC : TestPage { }

/// <summary>
/// The page stack of a screen (SAUIContentManager) and the screen change (SAUISystemManager).
/// </summary>
public class PageStackTests
{
	/// <summary>
	/// Read anew on each use, because a screen change replaces the current screen and its manager.
	/// </summary>
	SAUIContentManager Manager { get { return SAUISystemManager.Instance.CurrentScreen.OwnerScreenManager; } }
	/// <summary>
	/// Page names are joined bottom first, for example TestPageA &gt; TestPageB.
	/// </summary>
	string Stack { get { return string.Join(" > ", Manager.Pages.Select(p => p.name).ToArray()); } }

	void OpenTestScreen()
	{
		Scene.Clear();
		// Creates a new system manager on a root object, after Scene.Clear removed the previous
		// scene's objects.
		new GameObject("UI Root").AddComponent<SAUISystemManager>();
		TestPage.events.Clear();
		SAUISystemManager.setScreenChange("RES_ID_TestScreen");
		// Waits until the first page is in front and accepts touches, that is, until its opening
		// has finished.
		Assert.True(Scene.RunUntil(() => SAUISystemManager.Instance.CurrentScreen != null && Manager.FrontPage != null && Manager.FrontPage.IsTouchEnable));
	}

	[Fact]
	public void OpenPushesBackReturnsToThePageBelowAndSwapReplacesTheFrontPage()
	{
		OpenTestScreen();
		Assert.Equal("TestPageA", Stack);

		Manager.PageOpen("RES_ID_TestPageB");
		Assert.True(Scene.RunUntil(() => Manager.FrontPage.name == "TestPageB" && Manager.FrontPage.IsTouchEnable));
		Assert.Equal("TestPageA > TestPageB", Stack);
		Assert.Contains("TestPageA hidden", TestPage.events);

		TestPage.events.Clear();
		Manager.BackPage();
		Assert.True(Scene.RunUntil(() => Manager.FrontPage.name == "TestPageA" && Manager.FrontPage.IsTouchEnable));
		// Hidden events are ignored. The rest must be exactly B's delete followed by A coming to
		// the front, in that order.
		Assert.Equal(new[] { "TestPageB deleted", "TestPageA front" }, TestPage.events.Where(e => !e.EndsWith("hidden")).ToArray());

		// A was the only page, so after the swap C is the only page.
		Manager.SwapPage("RES_ID_TestPageC", string.Empty);
		Assert.True(Scene.RunUntil(() => Manager.FrontPage.name == "TestPageC" && Manager.FrontPage.IsTouchEnable));
		Assert.Equal("TestPageC", Stack);
	}

	[Fact]
	public void APageOpenedOverTheFrontKeepsItShownAndBackPageAllReturnsToTheFirstPage()
	{
		OpenTestScreen();
		Manager.PageOpen("RES_ID_TestPageB");
		// Passing true opens C over B without hiding it: B stays shown but takes no touches.
		Manager.PageOpen("RES_ID_TestPageC", true);
		Assert.True(Scene.RunUntil(() => Manager.FrontPage.name == "TestPageC" && Manager.FrontPage.IsTouchEnable));
		var pageB = Manager.Pages.ElementAt(1);
		Assert.True(Manager.IsShowPage(pageB));
		Assert.False(pageB.IsTouchEnable);

		Manager.BackPageAll();
		Assert.True(Scene.RunUntil(() => Manager.FrontPage.name == "TestPageA" && Manager.FrontPage.IsTouchEnable));
		Assert.Equal("TestPageA", Stack);
	}

	[Fact]
	public void AScreenChangeDeletesTheScreenWithItsPagesAndOpensTheNextScreensPage()
	{
		OpenTestScreen();
		Manager.PageOpen("RES_ID_TestPageB");
		Assert.True(Scene.RunUntil(() => Manager.FrontPage.name == "TestPageB"));
		var oldScreen = SAUISystemManager.Instance.CurrentScreen;
		TestPage.events.Clear();

		SAUISystemManager.setScreenChange("RES_ID_TestScreen", "RES_ID_TestPageC");
		// The change is only requested here; it is carried out over the following frames.
		Assert.True(SAUISystemManager.IsExecOpenReqest);
		Assert.True(Scene.RunUntil(() => SAUISystemManager.Instance.CurrentScreen != oldScreen && Manager.FrontPage != null));
		// Unity's == treats a destroyed object as null, so this checks that the old screen was
		// destroyed.
		Assert.True(oldScreen == null);
		Assert.Contains("TestPageA deleted", TestPage.events);
		Assert.Contains("TestPageB deleted", TestPage.events);
		Assert.Equal("TestPageC", Stack);
	}
}
