/*
 * Checks the menus outside a game: default and updated settings and stats, and which teams open
 * for the saved stats. It also covers how each screen is reached and left, and how settings,
 * statistics and team faces are shown, changed, confirmed and kept across a restart. Tests start
 * the scene with Play.Start or Play.Restart, mostly tap past the intro with TapToContinue, and
 * look for show, text, sprite and sound lines in the output.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Team t must be locked exactly when its skill is above highestOpenSkill; indices 0 to 29 are
	/// checked.
	/// </summary>
	static void AssertLocks(int highestOpenSkill)
	{
		for (int t = 0; t < 30; t++)
			Assert.Equal(Play.Gm.teamSkill[t] > highestOpenSkill, Play.Gm.spriteMaster.teamLocked[t]);
	}

	[Fact]
	public void AFirstRunSavesTheDefaultSettingsWithDefaultFacesAndLocks()
	{
		Play.Start();
		// A first run writes the default settings string, which gives 4 quarters of 90 s, and
		// starts with zero stats and teams up to skill 3 open.
		Assert.Equal("2,1,1,0,0,3,2,0,0,0", PlayerPrefs.GetString("Settings", null));
		Assert.Equal(new[] { 0, 0, 0 }, Play.Gm.stats);
		Assert.Equal(4, Play.Gm.quarters);
		Assert.Equal(90, Play.Gm.quarterTime);
		Assert.Equal(20, Play.Gm.spriteMaster.teamPGHead[10]);
		Assert.Equal(59, Play.Gm.spriteMaster.teamCHead[29]);
		AssertLocks(3);
	}

	[Fact]
	public void TheSettingsUpdateRaisesOldStatsToTheNewThresholdsAndTurnsReplaysOff()
	{
		PlayerPrefs.file = null;
		// Old stats of 12 points and 4 steals are raised to 30 and 6 while matches stay at 5.
		// Replays are also turned off, the settings string is rewritten, and skill 4 opens. The
		// second restart shows the raise happens once and does not grow the stats again.
		PlayerPrefs.SetString("Stats", "5,12,4");
		PlayerPrefs.SetString("Settings", "0,1,1,1,0,3,2,0,0,0");
		Play.Restart();
		Assert.Equal(new[] { 5, 30, 6 }, Play.Gm.stats);
		Assert.False(Play.Global.canRecord);
		Assert.Equal("2,1,1,0,0,3,2,0,0,0", PlayerPrefs.GetString("Settings", null));
		AssertLocks(4);
		Play.Restart();
		Assert.Equal(new[] { 5, 30, 6 }, Play.Gm.stats);
		AssertLocks(4);
	}

	/// <summary>
	/// Whichever stat opens more decides: 29 points or 5 steals leave skill 3 open, while 6 steals
	/// give 4, 60 points give 5 and 20 steals give 6.
	/// </summary>
	[Theory]
	[InlineData(29, 5, 3)]
	[InlineData(0, 6, 4)]
	[InlineData(60, 0, 5)]
	[InlineData(0, 20, 6)]
	public void TeamsOpenAtMostPointsOrMostSteals(int points, int steals, int highestOpenSkill)
	{
		Play.Start();
		Play.Gm.stats[1] = points;
		Play.Gm.stats[2] = steals;
		Play.Gm.spriteMaster.DetermineIfTeamsAreLocked();
		AssertLocks(highestOpenSkill);
	}

	[Theory]
	[InlineData("key Space", "show MainMenuParent")]
	[InlineData("key C", "show CustomizationMenu")]
	[InlineData("key M", "show MPMenu")]
	[InlineData("key S", "show SettingsMenu")]
	[InlineData("key G", "show StatisticsMenu")]
	[InlineData("tap QuickGameBtn", "show MainMenuParent")]
	[InlineData("tap CustBtn", "show CustomizationMenu")]
	[InlineData("tap MPMenuBtn", "show MPMenu")]
	[InlineData("tap SettingsBtn", "show SettingsMenu")]
	[InlineData("tap StatisticsBtn", "show StatisticsMenu")]
	public void TheMainMenuOpensEachScreenByKeyOrTap(string command, string shown)
	{
		// Every screen change prints sound 5 first; Space and QuickGameBtn both open the quick
		// game parent.
		Play.Start("tap TapToContinue");
		string o = Play.Do(command, "wait 0.2");
		Assert.StartsWith("sound 5", o);
		Assert.Contains(shown, o);
	}

	[Fact]
	public void KeysWaitForTheTapToContinueButSpaceGivesIt()
	{
		// Before the tap to continue, C is ignored, while Space both passes the intro and shows
		// the intro main menu.
		Assert.DoesNotContain("show CustomizationMenu", Play.Start("key C", "wait 0.2"));
		Assert.Contains("show IntroMainMenu", Play.Do("key Space"));
	}

	[Fact]
	public void QuitAsksFirstAndTheLinksOpen()
	{
		Play.Start("tap TapToContinue");
		// Quitting needs the ReallyQuit confirm. DontQuit returns to the intro menu without
		// setting Engine.quit, and each link button prints an open line.
		Assert.Contains("show ReallyQuit", Play.Do("tap QuitBtn"));
		Assert.Contains("show IntroMainMenu", Play.Do("tap DontQuit"));
		Assert.False(Engine.quit);
		Assert.Contains("open http://facebook.com/", Play.Do("tap Facebook"));
		Assert.Contains("open http://twitter.com/", Play.Do("tap Twitter"));
		Play.Do("tap QuitBtn", "tap YesQuit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void AHiddenPanelsButtonsAndThoseUnderAConfirmDoNothing()
	{
		// YesQuit does nothing while its confirm is hidden, and CustBtn is blocked while the
		// confirm covers the menu. In customization the hidden save confirm ignores
		// CustYesSaveBtn, and once CustSaveBtn shows it, CustPGBtn beneath no longer changes the
		// face.
		Play.Start("tap TapToContinue", "tap YesQuit");
		Assert.False(Engine.quit);
		Assert.DoesNotContain("show CustomizationMenu", Play.Do("tap QuitBtn", "tap CustBtn", "wait 0.2"));
		Play.Do("tap DontQuit", "key C", "wait 0.2");
		Assert.DoesNotContain("show Intro", Play.Do("tap CustYesSaveBtn", "wait 0.2"));
		Assert.DoesNotContain("sprite CustPG", Play.Do("tap CustSaveBtn", "tap CustPGBtn"));
	}

	[Fact]
	public void SettingsAreSavedOnBackAndLoadedAtTheNextStart()
	{
		Play.Start("tap TapToContinue", "key S");
		// ReplaysBtn only shows a warning, and replays turn on when EPWarningYes confirms it.
		// Music off sets the music volume to 0 at once, but the string is saved only on
		// SettingsBackBtn.
		string o = Play.Do("tap MusicBtn", "tap DifficultyBtn", "tap LeftHandedBtn", "tap QuartersBtn", "tap QuarterTimeBtn", "tap ReplaysBtn");
		foreach (string shown in new[] { "MusicOff", "DifficultyHard", "LeftHandedOn", "Quarters1", "QuarterTime30", "EPWarning" })
			Assert.Contains("show " + shown, o);
		Assert.Equal(0f, Play.Gm.camMusic.volume);
		o = Play.Do("tap EPWarningYes", "tap SoundBtn", "tap SettingsBackBtn");
		Assert.Contains("show ReplaysOn", o);
		Assert.Contains("show SoundOff", o);
		Assert.Equal("2,0,0,1,1,0,0,1,0,0", PlayerPrefs.GetString("Settings", null));

		// After the restart the flags and quarter values come from the saved string. Key R turns
		// recording off and writes 0 into settings[3].
		Play.Restart();
		GameMaster gm = Play.Gm;
		Assert.True(gm.hardMode && gm.leftHanded && gm.globalMaster.canRecord);
		Assert.False(gm.soundMaster.soundOn);
		Assert.Equal(1, gm.quarters);
		Assert.Equal(30, gm.quarterTime);
		Play.Do("key R");
		Assert.False(gm.globalMaster.canRecord);
		Assert.Equal(0, gm.settings[3]);
	}

	[Fact]
	public void StatisticsShowMatchesMostPointsAndMostSteals()
	{
		PlayerPrefs.file = null;
		PlayerPrefs.SetString("Settings", "2,1,1,0,0,3,2,0,0,0");
		PlayerPrefs.SetString("Stats", "7,31,9");
		// Stats saved as 7,31,9 appear as matches played, most points and most steals.
		string o = Play.Restart("tap TapToContinue", "key G");
		Assert.Contains("text StatsMatchesPlayedText = 7", o);
		Assert.Contains("text StatsMostPointsText = 31", o);
		Assert.Contains("text StatsMostStealsText = 9", o);
		Assert.Contains("show IntroMainMenu", Play.Do("tap StatisticsBackBtn"));
	}

	[Fact]
	public void CustomizationStepsThroughTheTeamsWrappingAndFasterWhileHeld()
	{
		Play.Start("tap TapToContinue", "key C", "wait 0.2");
		Assert.Contains("sprite CustJersey = Jersey22", Play.Do("tap CustTeamDown"));
		string held = Play.Do("press CustTeamUp", "wait 3", "release");
		// 11 to 10 at once, then faster than one step each 0.3 s, past team 0 to 29
		Assert.True(held.Split("sound 5").Length - 1 > 11);
		Assert.Contains("sprite CustJersey = Jersey0", held);
		Assert.Contains("sprite CustJersey = Jersey58", held);
		// Holding down also passes team 0.
		Assert.Contains("sprite CustJersey = Jersey0", Play.Do("press CustTeamDown", "wait 3", "release"));
	}

	[Fact]
	public void FacesChangeOnOpenTeamsOnlyAndEachChoiceWaitsForItsConfirm()
	{
		Play.Start("tap TapToContinue", "key C", "wait 0.2");
		// Setting team 10's C head to 59 shows the wrap, since one tap takes it to Head0, while
		// the PG head steps from 20 to 21. Team 11 is locked with fresh stats, so a tap there
		// shows CustLock and ends with sound 6.
		Play.Gm.spriteMaster.teamCHead[10] = 59;
		string o = Play.Do("tap CustPGBtn", "tap CustCBtn");
		Assert.Contains("sprite CustPG = Head21", o);
		Assert.Contains("sprite CustC = Head0", o);
		o = Play.Do("tap CustTeamUp", "tap CustPGBtn");
		Assert.Contains("show CustLock", o);
		Assert.EndsWith("sound 6", o.TrimEnd());
		Play.Do("tap CustTeamDown");

		// Save asks first, and CustNoBtn only closes the confirm. A confirmed save keeps head 21
		// across a restart, discarding a later change keeps it too, and a confirmed reset puts the
		// PG head back to 20.
		Assert.Contains("show CustReallySave", Play.Do("tap CustSaveBtn"));
		Assert.Contains("hide CustConfirmParent", Play.Do("tap CustNoBtn"));
		Assert.Contains("show Intro", Play.Do("tap CustSaveBtn", "tap CustYesSaveBtn"));
		Play.Restart();
		Assert.Equal(21, Play.Gm.spriteMaster.teamPGHead[10]);

		Play.Do("tap TapToContinue", "key C", "wait 0.2", "tap CustPGBtn");
		Assert.Contains("show CustDiscardChanges", Play.Do("tap CustBackBtn"));
		Play.Do("tap CustYesDiscardBtn");
		Assert.Equal(21, Play.Gm.spriteMaster.teamPGHead[10]);

		Play.Do("key C", "wait 0.2");
		Assert.Contains("show CustResetAllTeams", Play.Do("tap CustResetBtn"));
		Assert.Contains("sprite CustPG = Head20", Play.Do("tap CustYesResetBtn"));
	}

	[Fact]
	public void TheQuickGameMenuShowsBothTeamsSwitchesJerseysAndGoesBack()
	{
		Play.Start("tap TapToContinue");
		// Default teams show jerseys 20 and 8, and each jersey button steps its side by one.
		// QGBackBtn and Escape both return to the intro.
		string o = Play.Do("key Space", "wait 0.2");
		foreach (string shown in new[] { "P1MenuJersey = Jersey20", "P1MenuPG = Head20", "P2MenuJersey = Jersey8", "P2MenuC = Head9" })
			Assert.Contains("sprite " + shown, o);
		Assert.Contains("sprite P1MenuJersey = Jersey21", Play.Do("tap P1JerseyBtn"));
		Assert.Contains("sprite P2MenuJersey = Jersey9", Play.Do("tap P2JerseyBtn"));
		Assert.Contains("show Intro", Play.Do("tap QGBackBtn"));
		Play.Do("key Space", "wait 0.2");
		Assert.Contains("show Intro", Play.Do("key Escape"));
	}

	[Fact]
	public void TheOnlineMenuShowsDashesWhileSignedOutAndGoesBack()
	{
		// Signed out, each online stat shows a dash.
		string o = Play.Start("tap TapToContinue", "key M", "wait 0.2");
		Assert.Contains("show MPMenu", o);
		foreach (string stat in new[] { "Rating", "Wins", "Losses", "Best" })
			Assert.Contains("text MP" + stat + "Text = -", o);
		Assert.Contains("show Intro", Play.Do("tap MPBackBtn"));
		Play.Do("key M", "wait 0.2");
		Assert.Contains("show Intro", Play.Do("key Escape"));
	}
}
