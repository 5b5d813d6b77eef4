/*
 * Checks that a fresh start shows the intro but not the main menu, and that one tap opens the
 * menu.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void TheSceneStartsOnTheIntroAndATapOpensTheMainMenu()
	{
		string start = Play.Start();
		Assert.Contains("show Intro", start);
		// This check matters because "show Intro" would also match "show IntroMainMenu".
		Assert.DoesNotContain("show IntroMainMenu", start);

		string tapped = Play.Do("tap TapToContinue");
		Assert.Contains("show IntroMainMenu", tapped);
		Assert.Contains("hide TapToContinue", tapped);
	}
}
