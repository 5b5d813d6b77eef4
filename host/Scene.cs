/*
 * Builds the starting scene by hand. It adds the game's scripts to Splash, GlobalMaster,
 * GameMaster and the ball, and fills the arrays and references an editor would have set. Objects
 * that are named here but not created come into being through GameObject.Find. Parenting them
 * under panels and players matters because activeInHierarchy and Transform.position both follow
 * the parent. The Step at the end runs Awake, and Start on enabled scripts, before the splash gets
 * OnLevelWasLoaded.
 */
using System;
using UnityEngine;

// The scene as Unity would load it: the objects that hold the game's scripts, with what the editor
// would have set on them. Every other object is made when a script first looks it up.
public static class Scene
{
	public static void Load()
	{
		GameObject splash = new GameObject("Splash");
		splash.AddComponent<Animator>();
		splash.AddComponent<SplashFadeOut>().playFadeOut = true;

		GameObject global = new GameObject("GlobalMaster");
		GlobalMaster globalMaster = global.AddComponent<GlobalMaster>();
		globalMaster.mpStats = new int[4];
		globalMaster.myMPTeamInfo = new int[3];
		global.AddComponent<AdMob>();

		GameObject master = new GameObject("GameMaster");
		GameMaster gm = master.AddComponent<GameMaster>();
		gm.teamSkill = new int[30];
		gm.stats = new int[3];
		gm.settings = new int[10];
		gm.bgArena = Find("Arena0", "Arena1");
		gm.reflectionCamColor = new[] { new Color(0.1f, 0.1f, 0.2f), new Color(0.2f, 0.1f, 0.1f) };
		// The clips are named "0" to "16", so a played sound prints its index: PlaySoundEffect(5)
		// prints "sound 5".
		master.AddComponent<SoundMaster>().soundEffects = Blank<AudioClip>("", 17);
		SpriteMaster spriteMaster = master.AddComponent<SpriteMaster>();
		// This order gives ButtonSwitch its first index: 0 is P1Btn and 1 is P2Btn, so a jump by
		// player 2 changes button 1.
		spriteMaster.button = Array.ConvertAll(Find("P1Btn", "P2Btn", "MenuBtn", "EveryplayBtn", "ReplayResumeBtn", "QuitBtn", "GooglePlayBtn"),
			o => o.GetComponent<SpriteRenderer>());
		spriteMaster.buttonSprites = Blank<Sprite>("Button", 12);
		// There are two per team for 30 teams: jerseys[team*2] is home and jerseys[team*2+1] is
		// road, so team 29 road uses index 59.
		spriteMaster.heads = Blank<Sprite>("Head", 60);
		spriteMaster.jerseys = Blank<Sprite>("Jersey", 60);
		master.AddComponent<Controls>();
		master.AddComponent<InputGameMenu>();
		Intro intro = master.AddComponent<Intro>();
		intro.quarters = Find("Quarters1", "Quarters2", "Quarters3", "Quarters4");
		intro.quarterTime = Find("QuarterTime30", "QuarterTime60", "QuarterTime90");
		master.AddComponent<InputMainMenu>();
		master.AddComponent<InputCustMenu>();
		master.AddComponent<InputMPMenu>();
		master.AddComponent<Input0P>();
		master.AddComponent<Input1P>();
		master.AddComponent<Input2P>();

		// The ball sits under Game, so its position is added to Game's, and it is inactive
		// whenever Game is.
		GameObject ball = GameObject.Find("BBall");
		ball.transform.parent = GameObject.Find("Game").transform;
		ball.AddComponent<Rigidbody2D>();
		ball.AddComponent<BasketBall>();
		foreach (string player in new[] { "P1PG", "P1C", "P2PG", "P2C" })
			GameObject.Find(player + "B").transform.parent = GameObject.Find(player).transform;
		// each button under the panel that holds it, so a hidden panel's buttons can't be tapped
		string[][] panels =
		{
			new[] { "IntroMainMenu", "QuickGameBtn", "CustBtn", "MPMenuBtn", "SettingsBtn", "StatisticsBtn", "AchievementsBtn",
				"GooglePlayBtn", "Facebook", "Twitter", "QuitBtn" },
			new[] { "SettingsMenu", "SettingsBackBtn", "SoundBtn", "MusicBtn", "ReplaysBtn", "LeftHandedBtn", "QuartersBtn",
				"QuarterTimeBtn", "DifficultyBtn" },
			new[] { "StatisticsMenu", "StatisticsBackBtn" },
			new[] { "ReallyQuit", "YesQuit", "DontQuit" },
			new[] { "EPWarning", "EPWarningYes" },
			new[] { "CustMenu", "CustSaveBtn", "CustBackBtn", "CustResetBtn", "CustPGBtn", "CustCBtn", "CustTeamUp", "CustTeamDown" },
			new[] { "CustConfirmParent", "CustNoBtn", "CustReallySave", "CustResetAllTeams", "CustDiscardChanges" },
			new[] { "CustReallySave", "CustYesSaveBtn" },
			new[] { "CustResetAllTeams", "CustYesResetBtn" },
			new[] { "CustDiscardChanges", "CustYesDiscardBtn" },
			new[] { "GameMenu", "ResumeBtn", "QuitGameBtn" },
			new[] { "GameOver", "GameOverBtn" },
		};
		// Index 0 of each array is the parent. A name in two arrays, such as CustReallySave, is a
		// child in one and a parent in the next, which nests the panels.
		foreach (string[] panel in panels)
			for (int i = 1; i < panel.Length; i++)
				GameObject.Find(panel[i]).transform.parent = GameObject.Find(panel[0]).transform;

		// Awake must have run before the splash gets its message, because SendMessage calls the
		// method whether or not the script has awoken.
		Engine.Step(Program.FrameTime);
		splash.SendMessage("OnLevelWasLoaded", 1);
	}

	static GameObject[] Find(params string[] names)
	{
		return Array.ConvertAll(names, GameObject.Find);
	}

	// Art and sound are not here: blank ones, named by what they stand for.
	static T[] Blank<T>(string prefix, int count) where T : UnityEngine.Object, new()
	{
		T[] items = new T[count];
		for (int i = 0; i < count; i++)
			items[i] = new T { name = prefix + i };
		return items;
	}
}
