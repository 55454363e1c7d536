/*
 * Runs the player through boot twice with one PlayerRun: the first run must reach the title and
 * fetch DB version 1, and the second must reach the title without fetching it. A second case
 * points the server at a dead port and expects the notify page's error dialog and no title.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Boot: credit, notify (the DB update against the server stand-in), opening, then the title screen.
/// </summary>
public class BootTests
{
	[Fact]
	public void BootReachesTheTitleAndTheSecondStartDownloadsNothing()
	{
		using (var player = new PlayerRun())
		{
			var first = player.Run("wait 9\nshow\nquit\n");
			Assert.Contains("ScreenChange: RES_ID_UIScreenTitle", first);
			Assert.Contains("pages: UIPageTitle_Top", first);
			Assert.Matches(new Regex("_verLabel: ver 1\\.0\\.0"), first);
			// Stripping carriage returns lets the trailing newline match, so the request must be a
			// whole line of its own.
			Assert.Contains("server: GET /db/1\n", first.Replace("\r", ""));

			var second = player.Run("wait 9\nshow\nquit\n");
			Assert.Contains("pages: UIPageTitle_Top", second);
			Assert.DoesNotContain("server: GET /db/1\n", second.Replace("\r", ""));
		}
	}

	[Fact]
	public void WithTheServerStoppedTheNotifyPageShowsItsErrorAndGoesNoFurther()
	{
		using (var player = new PlayerRun())
		{
			var output = player.Run("wait 10\nshow\nquit\n", "--server http://127.0.0.1:1/");
			Assert.Contains("UIPageBoot_Notify > UIPageCommon_OkDialog", output);
			Assert.DoesNotContain("RES_ID_UIScreenTitle", output);
		}
	}
}
