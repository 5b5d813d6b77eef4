/*
 * Sets up and drives one game scene. Awake finds scene objects by name and places the two player
 * buttons to suit the screen's aspect ratio. In single-player, Start positions the screens, seeds
 * team data, loads three preference groups from PlayerPrefs and opens the first screen.
 * ScreenTransition disables every input component and hides every screen, then enables only the
 * one requested. SavePrefs and LoadPrefs share group numbers (0 stats, 1 team customizations, 2
 * settings) and store each group as a comma-separated integer string.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Implements GameMasterListener: Start registers this instance as
/// MultiplayerController.Instance.gmListener, and GlobalMaster calls SetMPStats through that
/// reference after loading online stats.
/// </summary>
public class GameMaster : MonoBehaviour 
	, GameMasterListener
{ 

	private float width;
	private float height;
	private Transform p1Btn;
	private Transform p2Btn;
	/// <summary>
	/// Working copies of the button positions. Awake fixes their x by aspect ratio, and
	/// ButtonsVisible changes only y: -10 parks a button and -2.6 shows it.
	/// </summary>
	private Vector3 p1BtnPos;
	private Vector3 p2BtnPos;
	public bool gpLoggedIn;
	/// <summary>
	/// Comma-separated list of every teamPGHead value followed by every teamCHead value. Start
	/// builds it before LoadPrefs(1), which uses it as the default when no TeamCust key is saved.
	/// </summary>
	private string teamCust;
	/// <summary>
	/// Ten persisted integers, written by SavePrefs(2) and read by LoadPrefs(2) in index order, so
	/// the array needs at least ten elements. Index 0 is used as a data version marker.
	/// </summary>
	public int[] settings;
	public bool leftHanded;
	/// <summary>
	/// Both defaults are overwritten by LoadPrefs(2): quarters from settings[5] and quarterTime
	/// from settings[6].
	/// </summary>
	public int quarters = 4;
	public int quarterTime = 60;
	/// <summary>
	/// Resting camera position. The Vector2 converts to a Vector3 with z 0 when assigned, and
	/// ScreenShake offsets from it and returns to it.
	/// </summary>
	private Vector2 camPos = new Vector2(0,2);
	/// <summary>
	/// Only z is changed, by ScreenShake, to tilt the camera.
	/// </summary>
	private Vector3 camRot = Vector2.zero;
	private Vector3 commonPos = new Vector3(0,2,0);
 
	public GlobalMaster globalMaster;
	public SoundMaster soundMaster;
	public SpriteMaster spriteMaster;
	public Intro intro;
	public InputMainMenu inputMainMenu;
	public InputCustMenu inputCustMenu;
	public InputMPMenu inputMPMenu;
	public Controls controls;
	public Input0P input0P;
	public Input1P input1P;
	public Input2P input2P;
	public InputGameMenu inputGameMenu;
	public MPGameController mpGameController;
	public bool isMultiplayer;
	public bool hardMode;
	public Camera reflectionCam;
	public Color[] reflectionCamColor;
	public int bg;
	public GameObject introScreen;	
	public GameObject introMainMenu;
	public GameObject statisticsMenu;
	public GameObject settingsMenu;
	public GameObject mainMenuParent;
	public GameObject custMenu;
	public GameObject mpMenu;	
	public GameObject gameScreen;
	public GameObject gameMenu;
	public GameObject gameOver;
	public Transform cam;
	public AudioSource camMusic;
	public Animator bgDark;
	public GameObject[] bgArena;
	public int[] stats;
	/// <summary>
	/// Start writes indices 0 through 29, so this array needs at least 30 elements.
	/// </summary>
	public int[] teamSkill;

	/// <summary>
	/// GameObject.Find only returns active objects, so every object named here must be active when
	/// the scene loads. isMultiplayer must already be set in the inspector, because it is read here
	/// before Start.
	/// </summary>
	void Awake () {
		globalMaster = GameObject.Find("GlobalMaster").GetComponent<GlobalMaster>();
		soundMaster = GetComponent<SoundMaster>();
		spriteMaster = GetComponent<SpriteMaster>();
		controls = GetComponent<Controls>();
		inputGameMenu = GetComponent<InputGameMenu>();
		cam = GameObject.Find("Cameras").transform;
		camMusic = GameObject.Find("Main Camera").GetComponent<AudioSource>();
		reflectionCam = GameObject.Find("Reflection Camera").GetComponent<Camera>();
		bgDark = GameObject.Find("BGDark").GetComponent<Animator>();
		p1Btn = GameObject.Find("P1Btn").transform;
		p2Btn = GameObject.Find("P2Btn").transform;
		gameMenu = GameObject.Find("GameMenu");
		gameOver = GameObject.Find("GameOver");
		
		if(!isMultiplayer)
		{			
			intro = GetComponent<Intro>();
			inputMainMenu = GetComponent<InputMainMenu>();
			inputCustMenu = GetComponent<InputCustMenu>();
			inputMPMenu = GetComponent<InputMPMenu>();
			input0P = GetComponent<Input0P>();
			input1P = GetComponent<Input1P>();
			input2P = GetComponent<Input2P>();
			
			introScreen = GameObject.Find("Intro");
			introMainMenu = GameObject.Find("IntroMainMenu");
			statisticsMenu = GameObject.Find("StatisticsMenu");
			settingsMenu = GameObject.Find("SettingsMenu");
			mainMenuParent = GameObject.Find("MainMenuParent");
			custMenu = GameObject.Find("CustomizationMenu");
			mpMenu = GameObject.Find("MPMenu");
			gameScreen = GameObject.Find("Game");
		}
		else
		{
			// A multiplayer scene gets only this screen and the MPGameController. The menu and
			// input references stay as set in the inspector.
			gameScreen = GameObject.Find("Universal");
			mpGameController = GetComponent<MPGameController>();
		}				
		
		width = Screen.width;
		height = Screen.height;
		
		// width and height are floats, so this is a true ratio. Examples: 1920x1080 gives 1.78, so
		// buttons sit at x ±7; 1280x800 gives 1.6, so ±6.2; 1024x768 gives 1.33, so ±5. Player 1's
		// button is always on the positive x side here.
		if(width/height > 1.7f)
		{
			p1BtnPos = new Vector3(7f,-2.6f,-2);
			p2BtnPos = new Vector3(-7f,-2.6f,-2);
			p1Btn.position = p1BtnPos;
			p2Btn.position = p2BtnPos;
		}
		else if(width/height > 1.55f)
		{
			p1BtnPos = new Vector3(6.2f,-2.6f,-2);
			p2BtnPos = new Vector3(-6.2f,-2.6f,-2);
			p1Btn.position = p1BtnPos;
			p2Btn.position = p2BtnPos;
		}
		else if(width/height > 1.4f)
		{
			p1BtnPos = new Vector3(5.8f,-2.6f,-2);
			p2BtnPos = new Vector3(-5.8f,-2.6f,-2);
			p1Btn.position = p1BtnPos;
			p2Btn.position = p2BtnPos;
		}
		else
		{
			p1BtnPos = new Vector3(5f,-2.6f,-2);
			p2BtnPos = new Vector3(-5f,-2.6f,-2);
			p1Btn.position = p1BtnPos;
			p2Btn.position = p2BtnPos;			
		}
	}
	
	// Use this for initialization
	void Start () {
		
		if(!isMultiplayer)
		{			
			// The camera and all menu screens share commonPos, while the game screen stays at the
			// origin.
			spriteMaster.blackOut.transform.position = commonPos;
			cam.position = commonPos;
			introScreen.transform.position = commonPos;
			mainMenuParent.transform.position = commonPos;
			custMenu.transform.position = commonPos;
			mpMenu.transform.position = commonPos;
			gameScreen.transform.position = Vector3.zero;
			
			// These values are written on every Start, so inspector values for indices 0 through
			// 29 are not kept.
			teamSkill[0] = 5;
			teamSkill[1] = 5;
			teamSkill[2] = 1;
			teamSkill[3] = 3;
			teamSkill[4] = 3;
			teamSkill[5] = 6;
			teamSkill[6] = 4;
			teamSkill[7] = 3;
			teamSkill[8] = 4;
			teamSkill[9] = 6;
			teamSkill[10] = 3;
			teamSkill[11] = 4;
			teamSkill[12] = 5;
			teamSkill[13] = 1;
			teamSkill[14] = 5;
			teamSkill[15] = 5;
			teamSkill[16] = 1;
			teamSkill[17] = 2;
			teamSkill[18] = 2;
			teamSkill[19] = 2;
			teamSkill[20] = 6;
			teamSkill[21] = 2;
			teamSkill[22] = 1;
			teamSkill[23] = 1;
			teamSkill[24] = 4;
			teamSkill[25] = 3;
			teamSkill[26] = 6;
			teamSkill[27] = 6;
			teamSkill[28] = 4;
			teamSkill[29] = 2;
			
			// teamCust starts null, and C# treats a null string as empty in concatenation. A comma
			// is left off only at teamCHead index 29, the last element when the array has 30
			// entries, so 30 plus 30 heads give 60 numbers and 59 commas.
			for(int i = 0;i<spriteMaster.teamPGHead.Length;i++)
			{
				teamCust += spriteMaster.teamPGHead[i] + ",";
			}
			for(int i = 0;i<spriteMaster.teamCHead.Length;i++)
			{
				if(i == 29)
				{
					teamCust += spriteMaster.teamCHead[i];
				}
				else
				{
					teamCust += spriteMaster.teamCHead[i] + ",";
				}
			}
			
			// Order matters. Stats load before settings because the settings migration in
			// LoadPrefs(2) rewrites stats[1] and stats[2]. Team data loads after teamCust is
			// built, which supplies its default.
			LoadPrefs(0);
			LoadPrefs(1);
			LoadPrefs(2);
			spriteMaster.DetermineIfTeamsAreLocked();
			spriteMaster.DetermineIfTeamsAreLocked(); //2 of these due to the way spriteMaster.DetermineIfTeamsAreLocked(); orders get calculated			
			spriteMaster.CheckIfLocked(10,0);
			spriteMaster.CheckIfLocked(4,1);
			spriteMaster.CheckIfLockedCust(10);
			inputGameMenu.HideMenu();
			inputGameMenu.HideGameOver();
			
			// Returning from multiplayer takes priority over the first-run check.
			if(globalMaster.comingFromMP)
			{
				ScreenTransition("MPMenu");
			}
			else if(settings[0] == 0)
			{
				soundMaster.PlaySoundEffect(16);	
				ScreenTransition("FirstTime");
			}
			else
			{
				soundMaster.PlaySoundEffect(16);
				ScreenTransition("Intro");
			}			
			bg = 0;		
		}
		
		// This runs in both modes. camMusic's volume comes from globalMaster, which LoadPrefs(2)
		// set in single-player.
		camMusic.volume = globalMaster.musicVolume;
		spriteMaster.actionText.enabled = false;
		// Registers this instance before the initial GPLoggedIn call, so later sign-in changes
		// from MultiplayerController also arrive here.
		MultiplayerController.Instance.gmListener = this;
		GPLoggedIn(MultiplayerController.Instance.IsAuthenticated());
	}
	
	/// <summary>
	/// Any save value other than 0, 1 or 2 writes nothing. Example: settings {2,1,1,0,0,3,2,0,0,0}
	/// are stored as "2,1,1,0,0,3,2,0,0,0".
	/// </summary>
	public void SavePrefs(int save)
	{	
		if(save == 0)
		{
			//save Stats
			PlayerPrefs.SetString("Stats",string.Empty + stats[0] + "," + stats[1] + "," + stats[2]);
		}
		else if(save == 1)
		{
			//save Team Customizations
			teamCust = string.Empty;
			// Rebuilt from spriteMaster's current arrays in the same layout Start uses, so
			// LoadPrefs(1) can split it back at index 30.
			for(int i = 0;i<spriteMaster.teamPGHead.Length;i++)
			{
				teamCust += spriteMaster.teamPGHead[i] + ",";
			}
			for(int i = 0;i<spriteMaster.teamCHead.Length;i++)
			{
				if(i == 29)
				{
					teamCust += spriteMaster.teamCHead[i];
				}
				else
				{
					teamCust += spriteMaster.teamCHead[i] + ",";
				}
			}
			PlayerPrefs.SetString("TeamCust",teamCust);
		}
		
		if(save == 2)
		{
			//save Settings
			PlayerPrefs.SetString("Settings",string.Empty + settings[0] + "," + settings[1] + "," + settings[2] + "," + settings[3] + "," + settings[4] + "," + settings[5] + "," + settings[6] + "," + settings[7] + "," + settings[8] + "," + settings[9]);
		}
	}
	
	/// <summary>
	/// Mirrors SavePrefs's group numbers. int.Parse throws on a non-numeric piece, and a stored
	/// string with too few pieces throws on indexing.
	/// </summary>
	public void LoadPrefs(int load)
	{		
		if(load == 0)
		{
			//load Stats
			string[] statArr = PlayerPrefs.GetString("Stats","0,0,0").Split(',');
			// A missing key yields "0,0,0", so stats start at zero.
			stats[0] = int.Parse(statArr[0]);
			stats[1] = int.Parse(statArr[1]);
			stats[2] = int.Parse(statArr[2]);
		}
		else if(load == 1)
		{
			//load TeamCust	
			string[] teamArr = PlayerPrefs.GetString("TeamCust",teamCust).Split(',');
			// The first 30 pieces fill teamPGHead and the rest fill teamCHead, shifted by 30:
			// piece 31 goes to teamCHead[1]. This matches the save layout only when teamPGHead has
			// 30 entries.
			for(int i = 0;i<teamArr.Length;i++)
			{
				if(i < 30)
				{
					spriteMaster.teamPGHead[i] = int.Parse(teamArr[i]);
				}
				else
				{
					spriteMaster.teamCHead[i-30] = int.Parse(teamArr[i]);
				}
			}
		}
		else if(load == 2)
		{
			//load Settings	
			string[] setArr = PlayerPrefs.GetString("Settings","0,1,1,0,0,3,2,0,0,0").Split(',');
			
			//Update Settings When Version Changes :::::::::::::::::::::::::::::::::::::::::::::::::::::
			
			settings[0] = int.Parse(setArr[0]);
			// Runs only on data whose marker is 0. stats[1] is remapped by range: 35 becomes 80,
			// 27 becomes 70, 22 becomes 60, 17 becomes 45 and 12 becomes 30, while values below 10
			// or at 80 and above stay. stats[2]: 15 becomes 20, 7 becomes 12 and 4 becomes 6.
			if(settings[0] == 0)
			{
				if(stats[1] > 29 && stats[1] < 80)
				{
					stats[1] = 80;
				}
				else if(stats[1] > 24 && stats[1] < 30)
				{
					stats[1] = 70;
				}
				else if(stats[1] > 19 && stats[1] < 25)
				{
					stats[1] = 60;
				}
				else if(stats[1] > 14 && stats[1] < 20)
				{
					stats[1] = 45;
				}
				else if(stats[1] > 9 && stats[1] < 15)
				{
					stats[1] = 30;
				}
				
				if(stats[2] > 9 && stats[2] < 20)
				{
					stats[2] = 20;
				}
				else if(stats[2] > 5 && stats[2] < 10)
				{
					stats[2] = 12;
				}
				else if(stats[2] > 2 && stats[2] < 6)
				{
					stats[2] = 6;
				}
			}
		
			//:::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
			
			settings[1] = int.Parse(setArr[1]);
			// Only "1" turns sound on; any other value turns it off in both globalMaster and
			// soundMaster.
			if(settings[1] == 1)
			{
				globalMaster.soundOn = true;
				soundMaster.soundOn = true;
			}
			else
			{
				globalMaster.soundOn = false;
				soundMaster.soundOn = false;
			}
			settings[2] = int.Parse(setArr[2]);
			if(settings[2] == 1)
			{
				// Music on means a fixed volume of 0.5.
				globalMaster.musicVolume = 0.5f;
				camMusic.volume = 0.5f;
			}
			else
			{
				globalMaster.musicVolume = 0.0f;
				camMusic.volume = 0.0f;
			}
			settings[3] = int.Parse(setArr[3]);
			if(settings[3] == 1)
			{
				globalMaster.canRecord = true;
			}
			else
			{
				globalMaster.canRecord = false;
			}
			settings[4] = int.Parse(setArr[4]);
			if(settings[4] == 1)
			{
				leftHanded = true;
			}
			else
			{
				leftHanded = false;
			}
			settings[5] = int.Parse(setArr[5]);
			// Stored as an offset: the default 3 gives 4 quarters.
			quarters = settings[5] + 1;
			settings[6] = int.Parse(setArr[6]);
			// 0, 1 and 2 map to 30, 60 and 90 seconds. Any other value keeps the previous
			// quarterTime, initially 60.
			if(settings[6] == 0)
			{
				quarterTime = 30;
			}
			else if(settings[6] == 1)
			{
				quarterTime = 60;
			}
			else if(settings[6] == 2)
			{
				quarterTime = 90;
			}
			settings[7] = int.Parse(setArr[7]);
			// Values other than 0 and 1 leave hardMode as it was.
			if(settings[7] == 0)
			{
				hardMode = false;
			}
			else if(settings[7] == 1)
			{
				hardMode = true;
			}
			settings[8] = int.Parse(setArr[8]);
			settings[9] = int.Parse(setArr[9]);
			// One-time upgrade. The marker is raised to 2, settings[3] is forced to 0 so recording
			// is off, and both settings and the remapped stats are saved. The next load skips the
			// stats remap because the marker is no longer 0.
			if(settings[0] < 2)
			{
				settings[0] = 2;
				settings[3] = 0;
				globalMaster.canRecord = false;
				SavePrefs(2);
				SavePrefs(0);
			}
		}
	}
	
	/// <summary>
	/// bVis 0 parks both buttons, 1 shows one and any other value shows both. With bVis 1 the p1Btn
	/// transform is always the one shown, because the left-handed swap below moves it to the p2
	/// side (x -7 on a 16:9 screen).
	/// </summary>
	public void ButtonsVisible(int bVis)
	{			
		if(bVis == 0)
		{
			p1BtnPos.y = -10;
			p2BtnPos.y = -10;
			
		}
		else if(bVis == 1)
		{
			if(leftHanded)
			{
				p1BtnPos.y = -10;
				p2BtnPos.y = -2.6f;
			}
			else
			{
				p1BtnPos.y = -2.6f;
				p2BtnPos.y = -10;
			}
		}
		else
		{
			p1BtnPos.y = -2.6f;
			p2BtnPos.y = -2.6f;
		}
		spriteMaster.ButtonSwitch(0,0);
		spriteMaster.ButtonSwitch(1,2);
		
		// Left-handed play mirrors the buttons by swapping which stored position each transform
		// takes.
		if(leftHanded)
		{
			p1Btn.position = p2BtnPos;
			p2Btn.position = p1BtnPos;
		}
		else
		{
			p1Btn.position = p1BtnPos;
			p2Btn.position = p2BtnPos;			
		}
	}
	
	//screen trasition methods
	public void ScreenTransition(string screenName)
	{
		
		// Everything is reset first, so exactly one screen and its input end up enabled. A name
		// matching no branch leaves all screens hidden and all inputs off.
		spriteMaster.blackOut.Play(0);	
		intro.enabled = false;
		inputMainMenu.enabled = false;
		inputCustMenu.enabled = false;
		inputMPMenu.enabled = false;
		inputGameMenu.enabled = false;
		controls.enabled = false;
		input0P.enabled = false;
		input1P.enabled = false;
		input2P.enabled = false;		
		introScreen.SetActive(false);
		mainMenuParent.SetActive(false);
		custMenu.SetActive(false);
		mpMenu.SetActive(false);
		gameScreen.SetActive(false);
		gameMenu.SetActive(false);
		gameOver.SetActive(false);
		
		if (screenName == "Intro")
		{
			introScreen.SetActive(true);
			intro.enabled = true;
			intro.SetIntroGPLogin(gpLoggedIn);
			spriteMaster.RandomIntro();
			// The flag is cleared so the jump to the intro main menu happens once, and in that
			// case the camera is not reset.
			if(globalMaster.comingFromMP)
			{
				globalMaster.comingFromMP = false;
				intro.BackToIntroMainMenu();
			}
			else
			{
				cam.position = camPos;
				cam.rotation = Quaternion.identity;
			}
		}
		else if(screenName == "QGMenu")
		{
			mainMenuParent.SetActive(true);
			inputMainMenu.enabled = true;
			spriteMaster.SetMenuTeamSprites(-1,0,inputMainMenu.p1RoadJersey);
			spriteMaster.SetMenuTeamSprites(-1,1,inputMainMenu.p2RoadJersey);
		}
		else if (screenName == "MPMenu")
		{
			mpMenu.SetActive(true);
			inputMPMenu.enabled = true;
			inputMPMenu.SetMPStats();
			spriteMaster.SetMPTeamSprites(-1);
			// Also starts an asynchronous reload of online stats, whose completion calls
			// SetMPStats again.
			globalMaster.LoadMPPrefs();
		}
		else if(screenName == "CustMenu")
		{
			custMenu.SetActive(true);
			inputCustMenu.enabled = true;
			spriteMaster.SetCustTeamSprites(-1);
		}
		else if(screenName == "QG")
		{
			gameScreen.SetActive(true);
			controls.enabled = true;
		}
	}
	
	/// <summary>
	/// Signing out marks all four online stats -1. Signing in starts an asynchronous load, so
	/// SetMPStats shows the current values now and again when GlobalMaster finishes loading.
	/// </summary>
	public void GPLoggedIn(bool loggedIn)
	{
		gpLoggedIn = loggedIn;
		if(loggedIn)
		{
			globalMaster.LoadMPPrefs();
		}
		else
		{
			globalMaster.mpStats[0] = -1;
			globalMaster.mpStats[1] = -1;
			globalMaster.mpStats[2] = -1;
			globalMaster.mpStats[3] = -1;
		}
		SetMPStats();
		if(intro.enabled)
		{
			intro.SetIntroGPLogin(loggedIn);
		}
	}
	
	public void SetMPStats()
	{
		inputMPMenu.SetMPStats();
	}
	
	public void ScreenShake()
	{
		StartCoroutine(ScreenShakeEnum());
	}
	
	/// <summary>
	/// Four 0.05 s steps of about 0.2 s in total, alternating ±0.05 on y and ±0.6 degrees of z
	/// tilt, then returning to camPos with no rotation.
	/// </summary>
	private IEnumerator ScreenShakeEnum()
	{
		cam.position = camPos + Vector2.up*0.05f;
		camRot.z = 0.6f;
		cam.rotation = Quaternion.Euler(camRot);
		yield return new WaitForSeconds(0.05f);
		cam.position = camPos + Vector2.up*-0.05f;
		camRot.z = -0.6f;
		cam.rotation = Quaternion.Euler(camRot);
		yield return new WaitForSeconds(0.05f);
		cam.position = camPos + Vector2.up*0.05f;
		camRot.z = 0.6f;
		cam.rotation = Quaternion.Euler(camRot);
		yield return new WaitForSeconds(0.05f);
		cam.position = camPos + Vector2.up*-0.05f;
		camRot.z = -0.6f;
		cam.rotation = Quaternion.Euler(camRot);
		yield return new WaitForSeconds(0.05f);
		cam.position = camPos;
		cam.rotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Activates only the arena at index bg and takes the reflection color from the same index. If
	/// bg is outside bgArena, every arena is disabled and the color is left unchanged.
	/// </summary>
	public void SetBG()
	{
		for(int i = 0;i<bgArena.Length;i++)
		{
			if(i == bg)
			{
				bgArena[i].SetActive(true);
				reflectionCam.backgroundColor = reflectionCamColor[bg];
			}
			else
			{
				bgArena[i].SetActive(false);
			}
		}
	}
}
