/*
 * Exercises the online side: signing in and out of Google Play Games, reading and rewriting the
 * saved multiplayer stats, and rating updates. It also checks splash timing, interstitial ad
 * pacing, a paid game without ads and the purchase check. The helpers open a saved game by name
 * with automatic conflict resolution and read or commit raw bytes. This lets tests plant stats
 * before the game loads them and check what it writes back, with Saved packing the expected
 * records.
 */
using System;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	static ISavedGameClient Client { get { return PlayGamesPlatform.Instance.SavedGame; } }

	/// <summary>
	/// Reads from cache or network, keeps the copy with the longest playtime on a conflict, ignores
	/// the status and hands the metadata to then.
	/// </summary>
	static void OpenSaved(Action<ISavedGameMetadata> then, string file = "mpStats")
	{
		Client.OpenWithAutomaticConflictResolution(file, DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => then(game));
	}

	static void WriteSaved(byte[] data, string file = "mpStats")
	{
		// Commits data with an empty metadata update and ignores the result status.
		OpenSaved(game => Client.CommitUpdate(game, new SavedGameMetadataUpdate.Builder().Build(), data, (status, written) => { }), file);
	}

	static byte[] ReadSaved()
	{
		// read stays null unless the ReadBinaryData callback has run by the time OpenSaved
		// returns, so a late callback shows up as a failed comparison.
		byte[] read = null;
		OpenSaved(game => Client.ReadBinaryData(game, (status, data) => read = data));
		return read;
	}

	// rating, wins, losses and best rating as the saved game holds them
	static byte[] Saved(params ushort[] stats)
	{
		// BitConverter gives two bytes per ushort in the machine's byte order, so four stats make
		// eight bytes.
		return stats.SelectMany(BitConverter.GetBytes).ToArray();
	}

	[Fact]
	public void TheSplashFadesATenthOfASecondAfterTheLevelLoads()
	{
		// Not hidden at 0.06 s, but hidden by 0.11 s.
		Assert.DoesNotContain("hide Splash", Play.Start("wait 0.06"));
		Assert.Contains("hide Splash", Play.Do("wait 0.05"));
	}

	[Fact]
	public void GooglePlaySignsInWithOnlineStatsAndOutAgain()
	{
		string o = Play.Start("tap TapToContinue");
		Assert.Contains("sprite GooglePlayBtn = Button11", o);
		Assert.False(MultiplayerController.Instance.IsAuthenticated());

		// A first sign-in shows 1200, 0, 0, 0 and writes them as the saved game. Once signed out,
		// AchievementsBtn signs in again, as the button sprite shows.
		o = Play.Do("tap GooglePlayBtn");
		Assert.Contains("sprite GooglePlayBtn = Button10", o);
		foreach (string stat in new[] { "Rating = 1200", "Wins = 0", "Losses = 0", "Best = 0" })
			Assert.Contains("text MP" + stat.Replace(" =", "Text ="), o);
		Assert.Equal(Saved(1200, 0, 0, 0), ReadSaved());
		Assert.Contains("achievements shown", Play.Do("tap AchievementsBtn"));

		o = Play.Do("tap GooglePlayBtn");
		Assert.Contains("sprite GooglePlayBtn = Button11", o);
		Assert.Contains("text MPRatingText = -", o);
		Assert.Contains("sprite GooglePlayBtn = Button10", Play.Do("tap AchievementsBtn"));
	}

	[Fact]
	public void SavedOnlineStatsAreReadOrRewrittenAndLocalNewerOnesPushed()
	{
		Play.Start("tap TapToContinue");
		// Stats are planted while signed in through the platform, then signed out so that the
		// game's own sign-in reads them.
		PlayGamesPlatform.Instance.Authenticate(ok => { }, false);
		WriteSaved(Saved(1300, 5, 2, 1350));
		PlayGamesPlatform.Instance.SignOut();
		Play.Do("tap GooglePlayBtn");
		GlobalMaster g = Play.Global;
		Assert.Equal(new[] { 1300, 5, 2, 1350 }, g.mpStats);

		// With wins raised locally to 6, LoadMPPrefs writes the local record back. When
		// ShowSelectUI meets a three-byte saved game, it replaces it with the local stats.
		g.mpStats[1] = 6;
		g.LoadMPPrefs();
		Assert.Equal(Saved(1300, 6, 2, 1350), ReadSaved());

		WriteSaved(new byte[] { 1, 2, 3 });
		g.mpStats[0] = 1250;
		g.ShowSelectUI();
		Assert.Equal(Saved(1250, 6, 2, 1350), ReadSaved());

		// the chosen saved game is read, not the usual one
		WriteSaved(Saved(1400, 9, 3, 1400), "chosenStats");
		g.ShowSelectUI();
		Assert.Equal(new[] { 1400, 9, 3, 1400 }, g.mpStats);

		// Signed out, SaveMPPrefs(true) and LoadMPPrefs leave each stat at -1, and the saved game
		// keeps its earlier values.
		MultiplayerController.Instance.SignOut();
		g.SaveMPPrefs(true);
		g.LoadMPPrefs();
		Assert.Equal(new[] { -1, -1, -1, -1 }, g.mpStats);
		PlayGamesPlatform.Instance.Authenticate(ok => { }, false);
		Assert.Equal(Saved(1250, 6, 2, 1350), ReadSaved());
	}

	[Fact]
	public void RatingsFollowEloAndAGameCountsLostUntilItIsWon()
	{
		Play.Start("tap TapToContinue", "tap GooglePlayBtn");
		GlobalMaster g = Play.Global;
		// The pairs fit an Elo step of 32. Equal ratings expect 0.5, giving plus or minus 16.
		// Against 1300 the expectation is about 0.36, giving +20 for a win and -12 for a loss.
		Assert.Equal((1216, 1184), (g.CalculateNewRating(1200, 1200, 1), g.CalculateNewRating(1200, 1200, 0)));
		Assert.Equal((1220, 1188), (g.CalculateNewRating(1200, 1300, 1), g.CalculateNewRating(1200, 1300, 0)));

		// SetTempRating stores the game as a loss before it ends; SetFinalRating turns it into a
		// win, moving the loss to wins and raising best to 1220.
		g.SetTempRating(1300);
		Assert.Equal(Saved(1188, 0, 1, 0), ReadSaved());
		g.SetFinalRating();
		Assert.Equal(new[] { 1220, 1, 0, 1220 }, g.mpStats);
		Assert.Equal(Saved(1220, 1, 0, 1220), ReadSaved());

		// SetMyMPTeamInfo(3, 7, 9) appears as Jersey6, Head7 and Head9 in the online menu.
		g.SetMyMPTeamInfo(3, 7, 9);
		string o = Play.Do("key M", "wait 0.2");
		foreach (string shown in new[] { "MPJersey = Jersey6", "MPPG = Head7", "MPC = Head9", "MPRatingText = 1220" })
			Assert.Contains(shown, o);
	}

	[Fact]
	public void AnAdIsAskedForOncePerFifteenSecondsAndShownAtMostEveryThirty()
	{
		Play.Start();
		GlobalMaster g = Play.Global;
		// Play.Printed captures what each call prints. No show happens before 31 s, and then one
		// prints opened and closed events. Repeated requests print nothing until 16 s later, and a
		// show needs about 30 s since the last, so it fails at 16 s and succeeds at 31 s.
		Assert.Contains("HandleInterstitialLoaded", Play.Printed(g.AdRequest));
		Assert.DoesNotContain("ad shown", Play.Printed(g.AdShow));
		Play.Do("wait 31");
		string o = Play.Printed(g.AdShow);
		Assert.Contains("HandleInterstitialOpened", o);
		Assert.Contains("ad shown", o);
		Assert.Contains("HandleInterstitialClosed", o);

		Assert.DoesNotContain("HandleInterstitialLoaded", Play.Printed(() => { g.AdRequest(); g.AdRequest(); }));
		Play.Do("wait 16");
		Assert.Contains("HandleInterstitialLoaded", Play.Printed(g.AdRequest));
		Assert.DoesNotContain("ad shown", Play.Printed(g.AdShow));
		Play.Do("wait 15");
		Assert.Contains("ad shown", Play.Printed(g.AdShow));
	}

	[Fact]
	public void APaidGameShowsNoAd()
	{
		PlayerPrefs.file = null;
		PlayerPrefs.SetString("Settings", "2,1,1,0,0,0,0,0,0,0");
		Play.Restart("tap TapToContinue", "key Space", "wait 0.2");
		// paid is set after the restart but before the game starts, and the whole game to its end
		// prints no interstitial event.
		Play.Global.paid = true;
		string o = Play.Do("tap QG1PBtn", "wait 34");
		Assert.Contains("show GameOver", o);
		Assert.DoesNotContain("Interstitial", o);
		Assert.DoesNotContain("ad shown", o);
	}

	[Fact]
	public void TheInterstitialGetsThePurchaseHandlerWhichAcceptsOnlyTheTestSku()
	{
		Play.Start();
		Play.Printed(Play.Global.AdRequest);
		// Reflection reads AdMob's private interstitial and then its purchaseProcessor field to
		// check the handler type.
		BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
		object interstitial = typeof(AdMob).GetField("interstitial", flags).GetValue(Play.Global.adMob);
		Assert.IsType<GoogleMobileAdsDemoHandler>(interstitial.GetType().GetField("purchaseProcessor", flags).GetValue(interstitial));

		GoogleMobileAdsDemoHandler handler = new GoogleMobileAdsDemoHandler();
		// The match is exact and case-sensitive, and null is rejected.
		Assert.True(handler.IsValidPurchase("android.test.purchased"));
		Assert.False(handler.IsValidPurchase("android.test.Purchased"));
		Assert.False(handler.IsValidPurchase(null));
	}
}
