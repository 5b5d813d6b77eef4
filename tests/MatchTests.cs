/*
 * Plays whole matches through the Play harness and checks what they print and the live state of
 * Controls and the game master. Each test saves a settings string, restarts the scene and opens a
 * game from the quick game menu. It then sends text commands (tap, press, wait, move, push, send)
 * and looks for sprite, text, show and sound lines in the output that Play.Do returns. NewGame and
 * Shot are the shared steps. Several tests wait one second first, so the opening tip-off has ended
 * before they act.
 */
using UnityEngine;
using Xunit;

public class MatchTests
{
	// settings: one quarter of 30 s; two quarters; replays on, left-handed and hard mode
	const string OneQuarter = "2,1,1,0,0,0,0,0,0,0";
	const string TwoQuarters = "2,1,1,0,0,1,0,0,0,0";
	const string HardWithReplays = "2,1,1,1,1,3,2,1,0,0";

	/// <summary>
	/// Read on each access rather than stored, so it follows whatever Play.Controls holds after
	/// NewGame restarts the scene.
	/// </summary>
	static Controls Controls { get { return Play.Controls; } }
	/// <summary>
	/// GameObject.Find returns null for a name not in the scene, so a mistyped name fails with a
	/// NullReferenceException here or in Body rather than as an assertion.
	/// </summary>
	static Transform At(string name) { return GameObject.Find(name).transform; }
	static Rigidbody2D Body(string name) { return GameObject.Find(name).GetComponent<Rigidbody2D>(); }

	// a game started from the quick game menu by `button`, with these settings saved before the start
	static string NewGame(string settings, string button)
	{
		// Settings are stored before Play.Restart so the restarted scene starts with them. The tap
		// to continue, Space and short wait bring up the quick game menu, and only the output of
		// the final button tap is returned.
		PlayerPrefs.file = null;
		PlayerPrefs.SetString("Settings", settings);
		Play.Restart("tap TapToContinue", "key Space", "wait 0.2");
		return Play.Do("tap " + button);
	}

	static string Shot(string hoop, float y, float vy)
	{
		// Places the ball at x 0 and height y, sets its vertical speed to vy and sends the hoop's
		// trigger directly, so scoring is judged on height and direction alone. For example, y 5
		// with vy -5 scores, while a rising ball (vy 5) or a low one (y 3) does not.
		return Play.Do("move BBall 0 " + y, "push BBall 0 " + vy, "send BBall OnTriggerEnter2D " + hoop);
	}

	/// <summary>
	/// Right after the start the tip-off is on with the ball at height 4, and a tap on the player
	/// button changes nothing. By 0.9 s the tip-off has ended and the ball is rising, so a press
	/// changes the sprite and sends both P1 bodies upward. Height -10 is where the unused P2 button
	/// sits in a one-player game.
	/// </summary>
	[Fact]
	public void ANewGameTipsOffAndHumansJumpOnlyAfterTheToss()
	{
		string o = NewGame(OneQuarter, "QG1PBtn");
		Assert.Contains("show Game", o);
		Assert.Contains("hide Arena1", o);
		Assert.Contains("HandleInterstitialLoaded", o);
		Assert.Equal(-2.6f, At("P1Btn").position.y);
		Assert.Equal(-10f, At("P2Btn").position.y);
		Assert.True(Play.Gm.input1P.enabled && Play.Gm.input1P.cpuAlive);
		Assert.True(Controls.tipOff);
		Assert.Equal(4f, Controls.bBall.position.y);
		Assert.DoesNotContain("P1Btn = Button1", Play.Do("tap P1Btn", "wait 0.9"));

		Assert.False(Controls.tipOff);
		Assert.True(Body("BBall").velocity.y > 0);
		Assert.Contains("sprite P1Btn = Button1", Play.Do("press P1Btn"));
		Assert.True(Body("P1PGB").velocity.y > 0 && Body("P1CB").velocity.y > 0);
		Assert.Contains("sprite P1Btn = Button0", Play.Do("release"));
	}

	/// <summary>
	/// A side played by the computer shows its button sprites within four seconds: QG1PBtn leaves
	/// P2 to the computer, QG0PBtn both sides and QG2PBtn neither. Hard mode is also copied onto
	/// the one-player input.
	/// </summary>
	[Theory]
	[InlineData(OneQuarter, "QG1PBtn", false, true)]
	[InlineData(HardWithReplays, "QG1PBtn", false, true)]
	[InlineData(OneQuarter, "QG0PBtn", true, true)]
	[InlineData(OneQuarter, "QG2PBtn", false, false)]
	public void TheComputerPlaysTheSidesNoPersonHolds(string settings, string button, bool p1Cpu, bool p2Cpu)
	{
		NewGame(settings, button);
		Assert.Equal(Play.Gm.hardMode, Play.Gm.input1P.hardMode);
		string o = Play.Do("wait 4");
		Assert.Equal(p1Cpu, o.Contains("sprite P1Btn = Button1"));
		Assert.Equal(p2Cpu, o.Contains("sprite P2Btn = Button3") && o.Contains("sprite P2Btn = Button2"));
	}

	[Fact]
	public void TwoPlayersHaveBothButtons()
	{
		NewGame(OneQuarter, "QG2PBtn");
		Assert.Equal(-2.6f, At("P2Btn").position.y);
		// One second lets the tip-off end so both taps count.
		string o = Play.Do("wait 1", "tap P1Btn", "tap P2Btn");
		foreach (string shown in new[] { "P1Btn = Button1", "P1Btn = Button0", "P2Btn = Button3", "P2Btn = Button2" })
			Assert.Contains("sprite " + shown, o);
	}

	[Fact]
	public void PauseStopsTimeUntilResumedAndQuitGoesToTheQuickGameMenu()
	{
		NewGame(OneQuarter, "QG1PBtn");
		// Escape opens the game menu and freezes time. A second MenuBtn tap closes it just as
		// ResumeBtn does, and quitting restores normal time and disables both the controls and the
		// one-player input.
		Assert.Contains("show GameMenu", Play.Do("key Escape"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("hide GameMenu", Play.Do("tap MenuBtn"));
		Assert.Equal(1f, Time.timeScale);
		Play.Do("tap MenuBtn");
		Assert.Contains("hide GameMenu", Play.Do("tap ResumeBtn"));
		Assert.Equal(1f, Time.timeScale);
		Play.Do("key Escape");
		Assert.Contains("show MainMenuParent", Play.Do("tap QuitGameBtn"));
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Controls.enabled || Play.Gm.input1P.enabled);
	}

	[Fact]
	public void AReplayPlaysOnlyWhenReplaysAreOn()
	{
		NewGame(OneQuarter, "QG1PBtn");
		// With replays off the replay button prints nothing and time keeps running; with them on
		// it plays and holds time at 0 until ReplayResumeBtn.
		Assert.DoesNotContain("replay plays", Play.Do("tap EveryplayBtn"));
		Assert.Equal(1f, Time.timeScale);
		NewGame(HardWithReplays, "QG1PBtn");
		Assert.Contains("replay plays", Play.Do("tap EveryplayBtn"));
		Assert.Equal(0f, Time.timeScale);
		Play.Do("tap ReplayResumeBtn");
		Assert.Equal(1f, Time.timeScale);

		// pause and replay each wait for the other to end
		Play.Do("key Escape");
		// Time stays at 0 through both blocked actions, and only the resume button of whichever
		// screen is open sets it back to 1.
		Assert.DoesNotContain("replay plays", Play.Do("tap EveryplayBtn", "tap ReplayResumeBtn"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("hide GameMenu", Play.Do("tap ResumeBtn"));
		Assert.DoesNotContain("show GameMenu", Play.Do("tap EveryplayBtn", "key Escape"));
		Assert.Equal(0f, Time.timeScale);
		Play.Do("tap ReplayResumeBtn");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheClockRunsTheQuartersToTheGameOverWhichSavesTheStats()
	{
		Assert.Contains("text GameTime = 30", NewGame(TwoQuarters, "QG1PBtn"));
		// a steal for P1: a touch after P2's
		Play.Do("wait 1", "send BBall OnCollisionEnter2D P2PGB", "wait 0.1", "send BBall OnCollisionEnter2D P1CB", "wait 0.1");
		// Fifteen two-point shots take P1 to 30. Each is followed by a wait because a score starts
		// a tip-off, and a shot during a tip-off would not count.
		for (int i = 0; i < 15; i++)
			Assert.Contains("text P1Score = " + (i + 1) * 2, Shot("P2GoalControl", 5, -5) + Play.Do("wait 1"));
		// At 0 the buzzer leaves tip-off and buzzer-beater on. Two seconds later the second
		// quarter starts again at 30, and 33 more seconds run it out to the game over.
		Assert.Contains("text GameTime = 0", Play.Do("wait 30"));
		Assert.True(Controls.tipOff && Controls.buzzerBeater);
		Assert.Contains("text GameTime = 30", Play.Do("wait 2"));
		string o = Play.Do("wait 33");
		Assert.Contains("text GameOverText = 30 - 0", o);
		Assert.Contains("ad shown", o);
		// The saved stats are one match, 30 points and the one steal made above, and these new
		// stats unlock team 6.
		Assert.Equal("1,30,1", PlayerPrefs.GetString("Stats", null));
		Assert.False(Play.Gm.spriteMaster.teamLocked[6]);
		Assert.Contains("show MainMenuParent", Play.Do("tap GameOverBtn"));
	}

	[Fact]
	public void AGameQuitDuringTheBuzzerLeavesTheNextGameRunning()
	{
		NewGame(OneQuarter, "QG1PBtn");
		// Thirty-one seconds puts the single 30 s quarter into its buzzer. Quitting then must not
		// carry that ending into the new game, whose clock reads 28 after three seconds and which
		// has counted no match.
		Play.Do("wait 31", "key Escape", "tap QuitGameBtn", "wait 0.2");
		string o = Play.Do("tap QG1PBtn", "wait 3");
		Assert.DoesNotContain("show GameOver", o);
		Assert.Contains("text GameTime = 28", o);
		Assert.Equal(0, Play.Gm.stats[0]);
	}

	[Fact]
	public void AGameWithNoPlayerLeavesTheStatsAlone()
	{
		// With both sides left to the computer the game ends after 34 s but writes no Stats key.
		NewGame(OneQuarter, "QG0PBtn");
		Assert.Contains("show GameOver", Play.Do("wait 34"));
		Assert.Null(PlayerPrefs.GetString("Stats", null));
	}

	/// <summary>
	/// safeFromOwnGoal guards one hoop: 2 blocks a score through P2GoalControl, 1 blocks one
	/// through P1GoalControl and 0 blocks neither. A counted score also starts a tip-off, so tipOff
	/// is true exactly when a score is expected.
	/// </summary>
	[Theory]
	[InlineData("P2GoalControl", 5, -5, 0, "P1Score = 2")]
	[InlineData("P2GoalControl", 5, 5, 0, null)]
	[InlineData("P2GoalControl", 3, -5, 0, null)]
	[InlineData("P2GoalControl", 5, -5, 2, null)]
	[InlineData("P1GoalControl", 5, -5, 2, "P2Score = 2")]
	[InlineData("P1GoalControl", 5, -5, 1, null)]
	public void ABallScoresOnlyFallingThroughTheHoopAboveTheBoardUnguarded(string hoop, float y, float vy, int guard, string score)
	{
		NewGame(OneQuarter, "QG2PBtn");
		Play.Do("wait 1");
		Controls.safeFromOwnGoal = guard;
		string o = Shot(hoop, y, vy);
		Assert.Equal(score != null, Controls.tipOff);
		if (score != null) Assert.Contains("text " + score, o);
		else Assert.DoesNotContain("Score = 2", o);
	}

	[Fact]
	public void NoScoreDuringATipOffOrAGrabButStayingInTheHoopCounts()
	{
		NewGame(OneQuarter, "QG2PBtn");
		// Straight after the start the tip-off is still on, so this shot does not count.
		Assert.DoesNotContain("Score = 2", Shot("P2GoalControl", 5, -5));
		Play.Do("wait 1");
		Controls.bBallBeingGrabbed = true;
		Assert.DoesNotContain("Score = 2", Shot("P2GoalControl", 5, -5));
		Controls.bBallBeingGrabbed = false;
		// Once the grab flag is cleared, a stay trigger in the hoop scores just as an enter would.
		Assert.Contains("text P1Score = 2", Play.Do("send BBall OnTriggerStay2D P2GoalControl"));
	}

	// how long each computer side of a game with no player waits before it jumps
	static (float p1, float p2) CpuWaits()
	{
		// Reads the private fields cpuWait (P1) and cpuWait2 (P2) of the no-player input by
		// reflection; if a field is renamed, GetField returns null and the call throws.
		System.Func<string, float> wait = name => (float)typeof(Input0P)
			.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Play.Gm.input0P);
		return (wait("cpuWait"), wait("cpuWait2"));
	}

	[Fact]
	public void AScoreOrAnOutOfBoundsTipsOffTowardTheOtherSide()
	{
		NewGame(OneQuarter, "QG0PBtn");
		Play.Do("wait 1");
		Shot("P2GoalControl", 5, -5);
		// After P1 scores, P2's wait is the shorter. After a P2CB touch and the ball going out at
		// x 7, P1's wait is the shorter.
		Assert.True(CpuWaits().p2 < CpuWaits().p1);
		Play.Do("wait 1", "send BBall OnCollisionEnter2D P2CB", "move BBall 7 3", "wait 0.03");
		Assert.True(Controls.tipOff);
		Assert.True(CpuWaits().p1 < CpuWaits().p2);
	}

	[Fact]
	public void OutOfBoundsIsWiderOnTheSecondArenaAndFollowsTheHolder()
	{
		NewGame(OneQuarter, "QG2PBtn");
		Play.Do("wait 1");
		// Setting bg to 1 widens the bound: x 7.5 stays in and 8.5 goes out, though x 7 was
		// already out on arena 0. With bBallPoss set to 3, moving P2PGB to x -7 also starts a
		// tip-off.
		Play.Gm.bg = 1;
		Play.Do("move BBall 7.5 3", "wait 0.1");
		Assert.False(Controls.tipOff);
		Play.Do("move BBall 8.5 3", "wait 0.1");
		Assert.True(Controls.tipOff);
		Play.Do("wait 1");
		Play.Gm.bg = 0;
		Controls.bBallPoss = 3;
		Play.Do("move P2PGB -7 0", "wait 0.1");
		Assert.True(Controls.tipOff);
	}

	[Fact]
	public void ABuzzerBeaterCountsUntilTheBallLands()
	{
		NewGame(OneQuarter, "QG2PBtn");
		// After 31 s of a 30 s quarter the buzzer-beater flag is on, so a falling shot still
		// scores and the action text shows for about a second. Once the ball drops to height 1 the
		// flag clears and the same shot gives nothing.
		Play.Do("wait 31");
		Assert.True(Controls.buzzerBeater);
		string o = Shot("P1GoalControl", 5, -5);
		Assert.Contains("text P2Score = 2", o);
		Assert.Contains("text ActionText = BUZZER BEATER", o);
		Assert.Contains("renderer ActionText on", o);
		Assert.Contains("renderer ActionText off", Play.Do("wait 1"));

		NewGame(OneQuarter, "QG2PBtn");
		Play.Do("wait 31", "move BBall 0 1", "wait 0.1");
		Assert.False(Controls.buzzerBeater);
		Assert.DoesNotContain("Score", Shot("P1GoalControl", 5, -5));
	}

	[Fact]
	public void ContactsSetTheLastTouchTheExtraBankAndDampTheBall()
	{
		NewGame(OneQuarter, "QG2PBtn");
		Play.Do("wait 1");
		// The guard and both flags are set first so the contact visibly resets them, and an x
		// speed of 8 leaves the P1PGB contact at 5. The contacts then write (1, 3) for P1PGB, (4,
		// 2) for P2CB and (3, 3) for P2PGB into lastPoss and lastShot.
		Controls.safeFromOwnGoal = 1;
		Controls.p1CollDisabled = Controls.p2CollDisabled = true;
		Play.Do("move P1PGB 2 0", "push BBall 8 0", "send BBall OnCollisionEnter2D P1PGB");
		Assert.Equal((1, 3, 0, 5f), (Controls.lastPoss, Controls.lastShot, Controls.safeFromOwnGoal, Body("BBall").velocity.x));
		Assert.False(Controls.p1CollDisabled || Controls.p2CollDisabled);
		Assert.True(At("P1CB").GetComponent<Collider2D>().enabled);
		Play.Do("move P2CB 2 0", "send BBall OnCollisionEnter2D P2CB");
		Assert.Equal((4, 2), (Controls.lastPoss, Controls.lastShot));
		Play.Do("move P2PGB -2 0", "send BBall OnCollisionEnter2D P2PGB");
		Assert.Equal((3, 3), (Controls.lastPoss, Controls.lastShot));
	}

	[Fact]
	public void RimBouncesSoundAtLowerSpeedsThanOtherSurfaces()
	{
		NewGame(OneQuarter, "QG2PBtn");
		// Sound 3 plays for a rim hit at speed 5 but not at 4, while on the floor it plays at
		// speed 6.
		Assert.Contains("sound 3", Play.Do("push BBall 5 0", "send BBall OnCollisionEnter2D P1Rim"));
		Assert.DoesNotContain("sound 3", Play.Do("send BBall OnCollisionEnter2D Floor", "push BBall 4 0", "send BBall OnCollisionEnter2D P2Rim"));
		Assert.Contains("sound 3", Play.Do("push BBall 6 0", "send BBall OnCollisionEnter2D Floor"));
	}

	/// <summary>
	/// x grows with width over height: 1024x768 (1.33) gives 5, 1200x800 (1.5) gives 5.8, 1280x800
	/// (1.6) gives 6.2 and 1280x720 (1.78) gives 7, and P2's button mirrors it. The screen size is
	/// set inside the callback handed to Play.Load.
	/// </summary>
	[Theory]
	[InlineData(1280, 720, 7f)]
	[InlineData(1280, 800, 6.2f)]
	[InlineData(1200, 800, 5.8f)]
	[InlineData(1024, 768, 5f)]
	public void ButtonsArePlacedByAspectRatio(int width, int height, float x)
	{
		PlayerPrefs.file = null;
		Play.Load(() => { Screen.width = width; Screen.height = height; });
		Assert.Equal(x, At("P1Btn").position.x);
		Assert.Equal(-x, At("P2Btn").position.x);
	}

	[Fact]
	public void LeftHandedPutsTheOnePlayerButtonOnTheLeft()
	{
		NewGame(HardWithReplays, "QG1PBtn");
		// Left-handed puts P1's button at x -7, the mirror of the default 7, and ButtonsVisible(0)
		// sends both buttons to height -10.
		Assert.Equal((-7f, -2.6f), (At("P1Btn").position.x, At("P1Btn").position.y));
		Assert.Equal(-10f, At("P2Btn").position.y);
		Play.Gm.ButtonsVisible(0);
		Assert.Equal((-10f, -10f), (At("P1Btn").position.y, At("P2Btn").position.y));
	}

	[Fact]
	public void TheScreenShakesAndSettlesAndTheArenaCanChange()
	{
		Play.Start();
		Play.Gm.ScreenShake();
		// The shake tilts the cameras 0.6 degrees at once; after 0.3 s the rotation is back to 0
		// and the height is 2.
		Assert.Equal(0.6f, At("Cameras").rotation.eulerAngles.z);
		Play.Do("wait 0.3");
		Assert.Equal((0f, 2f), (At("Cameras").rotation.eulerAngles.z, At("Cameras").position.y));
		Play.Gm.bg = 1;
		// SetBG reads bg, activates only the matching arena and takes the reflection camera's
		// background from reflectionCamColor at that index.
		Play.Gm.SetBG();
		Assert.False(At("Arena0").gameObject.activeSelf);
		Assert.True(At("Arena1").gameObject.activeSelf);
		Assert.Equal(Play.Gm.reflectionCamColor[1].r, Play.Gm.reflectionCam.backgroundColor.r);
	}
}
