/*
 * Drives the title screen of a Unity scene: a tap-to-continue gate, a main menu, a settings panel,
 * a statistics panel, a quit confirmation and a replay-recording warning. Awake caches scene
 * objects by name, Start hides every panel, and Update reads keys and touches each frame, routing
 * hits to panel switches or settings toggles. Each toggle updates three things together: the
 * on/off indicator objects, a flag on the sibling GameMaster or its globalMaster, and a slot in
 * gm.settings. ToSettingsMenu later rebuilds the indicators from that settings array.
 */
using UnityEngine;
using System.Collections;

public class Intro : MonoBehaviour {
	/// <summary>
	/// GameMaster on the same GameObject; it owns the menu roots, the settings and stats arrays,
	/// and the sound, sprite and global masters this script writes to.
	/// </summary>
	GameMaster gm;
	Transform quickGameBtn, custBtn, mpMenuBtn, settingsBtn, settingsBackBtn,
			  statisticsBtn, statisticsBackBtn, achievementsBtn, googlePlayBtn,
			  facebookBtn, twitterBtn, quitBtn, yesQuit, dontQuit, epWarningYes,
			  quartersBtn, quarterTimeBtn, difficultyBtn, leftHandedBtn,
			  soundBtn, musicBtn, replaysBtn;
	GameObject reallyQuit, soundOn, soundOff, musicOn, musicOff,
		       replaysOn, replaysOff, leftHandedOn, leftHandedOff,
		       difficultyEasy, difficultyHard;
	public GameObject epWarning;
	/// <summary>
	/// Indicator objects for the quarter count, where element i is shown when gm.quarters equals i
	/// + 1, so the scene is expected to supply four.
	/// </summary>
	public GameObject[] quarters;
	/// <summary>
	/// Indicator objects for quarter length, where element i is shown when gm.settings[6] equals i;
	/// slots 0 to 2 are used.
	/// </summary>
	public GameObject[] quarterTime;
	TextMesh matchesPlayedText, mostPointsText, mostStealsText;
	/// <summary>
	/// True from Start until BackToIntroMainMenu runs; while true, the main-menu shortcut keys are
	/// ignored and Space or an unmatched touch leaves the intro.
	/// </summary>
	bool tapToContinue;
	
	GameObject tapToContinueIntro;
	
	RaycastHit2D hit;

	void Awake() {
		// GameObject.Find only returns active objects, so these lookups must run here, before
		// Start deactivates the panels and indicators.
		gm = GetComponent<GameMaster>();

		quickGameBtn = GameObject.Find("QuickGameBtn").transform;
		custBtn = GameObject.Find("CustBtn").transform;
		mpMenuBtn = GameObject.Find("MPMenuBtn").transform;
		settingsBtn = GameObject.Find("SettingsBtn").transform;
		settingsBackBtn = GameObject.Find("SettingsBackBtn").transform;
		statisticsBtn = GameObject.Find("StatisticsBtn").transform;
		statisticsBackBtn = GameObject.Find("StatisticsBackBtn").transform;
		achievementsBtn = GameObject.Find("AchievementsBtn").transform;
		googlePlayBtn = GameObject.Find("GooglePlayBtn").transform;
		facebookBtn = GameObject.Find("Facebook").transform;
		twitterBtn = GameObject.Find("Twitter").transform;
		quitBtn = GameObject.Find("QuitBtn").transform;
		reallyQuit = GameObject.Find("ReallyQuit");
		yesQuit = GameObject.Find("YesQuit").transform;
		dontQuit = GameObject.Find("DontQuit").transform;
		// Overwrites any Inspector value of the public epWarning field with the scene object of
		// this name.
		epWarning = GameObject.Find("EPWarning");
		epWarningYes = GameObject.Find("EPWarningYes").transform;
		soundBtn = GameObject.Find("SoundBtn").transform;
		musicBtn = GameObject.Find("MusicBtn").transform;
		replaysBtn = GameObject.Find("ReplaysBtn").transform;
		leftHandedBtn = GameObject.Find("LeftHandedBtn").transform;
		quartersBtn = GameObject.Find("QuartersBtn").transform;
		quarterTimeBtn = GameObject.Find("QuarterTimeBtn").transform;
		difficultyBtn = GameObject.Find("DifficultyBtn").transform;

		soundOn = GameObject.Find("SoundOn");
		soundOff = GameObject.Find("SoundOff");
		musicOn = GameObject.Find("MusicOn");
		musicOff = GameObject.Find("MusicOff");
		replaysOn = GameObject.Find("ReplaysOn");
		replaysOff = GameObject.Find("ReplaysOff");
		leftHandedOn = GameObject.Find("LeftHandedOn");
		leftHandedOff = GameObject.Find("LeftHandedOff");
		difficultyEasy = GameObject.Find("DifficultyEasy");
		difficultyHard = GameObject.Find("DifficultyHard");
		matchesPlayedText = GameObject.Find("StatsMatchesPlayedText").GetComponent<TextMesh>();
		mostPointsText = GameObject.Find("StatsMostPointsText").GetComponent<TextMesh>();
		mostStealsText = GameObject.Find("StatsMostStealsText").GetComponent<TextMesh>();

		tapToContinueIntro = GameObject.Find("TapToContinue");
	}

	void Start() {
		// Hides one state of each toggle pair as a starting display; ToSettingsMenu resets each
		// pair from gm.settings whenever the panel opens.
		soundOff.SetActive(false);
		musicOff.SetActive(false);
		replaysOff.SetActive(false);
		leftHandedOn.SetActive(false);
		difficultyHard.SetActive(false);
		reallyQuit.SetActive(false);
		gm.statisticsMenu.SetActive(false);
		gm.settingsMenu.SetActive(false);
		epWarning.SetActive(false);
	
		// The main menu stays hidden until the tap-to-continue step is passed.
		gm.introMainMenu.SetActive(false);
		
		tapToContinue = true;
	}
	
	void Update() {
	   // Space plays two roles: it leaves the intro screen, and once the main menu is up it starts
	   // a quick game.
	   if(Input.GetKeyDown(KeyCode.Space)) {
			if(tapToContinue) {
				BackToIntroMainMenu();
			}
			else {
				StartCoroutine(ToQuickSPGameMenu());
			}
		}
		if(Input.GetKeyDown(KeyCode.C) && !tapToContinue) {
			StartCoroutine(ToCustMenu());
		}
		if(Input.GetKeyDown(KeyCode.M) && !tapToContinue) {
			StartCoroutine(ToMPMenu());
		}
		if(Input.GetKeyDown(KeyCode.S) && !tapToContinue) {
			ToSettingsMenu();
		}
		if(Input.GetKeyDown(KeyCode.G) && !tapToContinue) {
			ToStatisticsMenu();
		}
		// Unlike the replays button, the R key turns recording on at once without showing the
		// epWarning panel, and it is read whether or not the intro gate is passed.
		if(Input.GetKeyDown(KeyCode.R)) {
			if(gm.globalMaster.canRecord) {
				replaysOn.SetActive(false);
				replaysOff.SetActive(true);
				gm.globalMaster.canRecord = false;
				gm.settings[3] = 0;
				gm.soundMaster.PlaySoundEffect(6);
			}
			else {
				if(Everyplay.IsSupported() && Everyplay.IsRecordingSupported()) {
					replaysOn.SetActive(true);
					replaysOff.SetActive(false);
					gm.globalMaster.canRecord = true;
					gm.settings[3] = 1;
					gm.soundMaster.PlaySoundEffect(5);
				}
				else {
					gm.soundMaster.PlaySoundEffect(6);
				}
		
			}
		}

	   for(int i=0; i<Input.touches.Length; i++) {
			// A zero direction makes the cast a point test at the touch's world position,
			// returning the collider under the finger, if any.
			hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.touches[i].position), Vector2.zero);

			// Only the first frame of a touch counts, so holding a finger on a button fires it
			// once.
			if(Input.GetTouch(i).phase == TouchPhase.Began) {
				if(hit.transform == quickGameBtn) {
					StartCoroutine(ToQuickSPGameMenu());
				}
				else if(hit.transform == custBtn) {
					StartCoroutine(ToCustMenu());
				}
				else if(hit.transform == mpMenuBtn) {
					StartCoroutine(ToMPMenu());
				}
				else if(hit.transform == settingsBtn) {
					ToSettingsMenu();
				}
				else if(hit.transform == statisticsBtn) {			
					ToStatisticsMenu();
				}
				else if(hit.transform == settingsBackBtn) {
					gm.soundMaster.PlaySoundEffect(5);
					// Settings changes are saved only when leaving through this back button.
					gm.SavePrefs(2);	
					BackToIntroMainMenu();
				}
				else if(hit.transform == statisticsBackBtn) {
					gm.soundMaster.PlaySoundEffect(6);
					BackToIntroMainMenu();
				}
				else if(hit.transform == soundBtn) {
					if(gm.soundMaster.soundOn) {
						soundOn.SetActive(false);
						soundOff.SetActive(true);
						gm.settings[1] = 0;
						gm.soundMaster.PlaySoundEffect(6);
						gm.globalMaster.soundOn = false;
						gm.soundMaster.soundOn = false;
					}
					else {
						soundOn.SetActive(true);
						soundOff.SetActive(false);
						gm.settings[1] = 1;
						gm.globalMaster.soundOn = true;
						gm.soundMaster.soundOn = true;
						gm.soundMaster.PlaySoundEffect(5);
					}
				}
				else if(hit.transform == musicBtn) {
					// Music counts as on when the camera volume is above 0.1; turning it on sets
					// 0.5, so each tap flips between 0 and 0.5.
					if(gm.camMusic.volume > 0.1f) {
						musicOn.SetActive(false);
						musicOff.SetActive(true);
						gm.settings[2] = 0;
						gm.globalMaster.musicVolume = 0.0f;
						gm.camMusic.volume = 0.0f;
						gm.soundMaster.PlaySoundEffect(6);
					}
					else {
						musicOn.SetActive(true);
						musicOff.SetActive(false);
						gm.settings[2] = 1;
						gm.globalMaster.musicVolume = 0.5f;
						gm.camMusic.volume = 0.5f;
						gm.soundMaster.PlaySoundEffect(5);
					}
				}
				else if(hit.transform == difficultyBtn) {
					if(gm.hardMode) {
						difficultyHard.SetActive(false);
						difficultyEasy.SetActive(true);
						gm.hardMode = false;
						gm.settings[7] = 0;
						gm.soundMaster.PlaySoundEffect(5);
					}
					else {
						difficultyHard.SetActive(true);
						difficultyEasy.SetActive(false);
						gm.hardMode = true;
						gm.settings[7] = 1;
						gm.soundMaster.PlaySoundEffect(5);
					}
				}
				else if(hit.transform == leftHandedBtn) {
					if(gm.leftHanded) {
						leftHandedOn.SetActive(false);
						leftHandedOff.SetActive(true);
						gm.leftHanded = false;
						gm.settings[4] = 0;
						gm.soundMaster.PlaySoundEffect(6);
					}
					else {
						leftHandedOn.SetActive(true);
						leftHandedOff.SetActive(false);
						gm.leftHanded = true;
						gm.settings[4] = 1;
						gm.soundMaster.PlaySoundEffect(5);
					}
				}
				else if(hit.transform == quartersBtn) {
					// Cycles 1, 2, 3, 4, 1; for example 4 becomes 5 and is wrapped to 1.
					gm.quarters++;
					
					if(gm.quarters > 4) {
						gm.quarters = 1;
					}
					
					// Uses i0 because i is the outer touch index.
					for(int i0 = 0; i0<quarters.Length; i0++) {
						if(i0+1 == gm.quarters) {
							quarters[i0].SetActive(true);
						} 
						else {
							quarters[i0].SetActive(false);
						}
					}
					
					// Stores the count zero-based, so 1 to 4 quarters are saved as 0 to 3.
					gm.settings[5] = gm.quarters - 1;
					gm.soundMaster.PlaySoundEffect(5);
				}
				else if(hit.transform == quarterTimeBtn) {
					// Cycles 0, 1, 2, 0; each index selects 30, 60 or 90 below, so index 1 sets
					// gm.quarterTime to 60.
					gm.settings[6]++;
					
					if(gm.settings[6] > 2) {
						gm.settings[6] = 0;
					}
					
					for(int i0 = 0; i0<quarterTime.Length; i0++) {
						if(i0 == gm.settings[6]) {
							quarterTime[i0].SetActive(true);
							if(i0 == 0) {
								gm.quarterTime = 30;
							}
							else if(i0 == 1) {
								gm.quarterTime = 60;
							}
							else if(i0 == 2) {
								gm.quarterTime = 90;
							}
						} 
						else {
							quarterTime[i0].SetActive(false);
						}
					}
					
					gm.soundMaster.PlaySoundEffect(5);
				}
				else if(hit.transform == replaysBtn) {
					if(gm.globalMaster.canRecord) {
						replaysOn.SetActive(false);
						replaysOff.SetActive(true);
						gm.globalMaster.canRecord = false;
						gm.settings[3] = 0;
						gm.soundMaster.PlaySoundEffect(6);
					}
					else {
						// Turning recording on goes through the epWarning panel; canRecord and
						// settings[3] change only when epWarningYes is tapped.
						if(Everyplay.IsSupported() && Everyplay.IsRecordingSupported()) {
							gm.settingsMenu.SetActive(false);
							epWarning.SetActive(true);
							gm.soundMaster.PlaySoundEffect(5);
						}
						else {
							gm.soundMaster.PlaySoundEffect(6);
						}
			
					}
				}
				// Starts a second if/else chain checked after the first one for the same hit, so a
				// hit on any button in the first chain still falls through to these tests.
				if(hit.transform == epWarningYes) {
					epWarning.SetActive(false);
					gm.settingsMenu.SetActive(true);
					replaysOn.SetActive(true);
					replaysOff.SetActive(false);
					gm.globalMaster.canRecord = true;
					gm.settings[3] = 1;
					gm.soundMaster.PlaySoundEffect(5);
				}
				else if(hit.transform == quitBtn) {
					gm.introMainMenu.SetActive(false);
					reallyQuit.SetActive(true);
					gm.soundMaster.PlaySoundEffect(6);
				}
				else if(hit.transform == yesQuit) {
					gm.soundMaster.PlaySoundEffect(5);
					CustomApplicationQuit();
				}
				else if(hit.transform == dontQuit) {
					reallyQuit.SetActive(false);
					gm.introMainMenu.SetActive(true);
					gm.soundMaster.PlaySoundEffect(6);
				}
				else if(hit.transform == achievementsBtn) {
				    gm.soundMaster.PlaySoundEffect(5);
				    
					// If the player is not signed in, the tap starts sign-in instead of opening
					// the achievements view.
					if(MultiplayerController.Instance.IsAuthenticated()) {
						Social.ShowAchievementsUI();	
					}
					else {
						MultiplayerController.Instance.SignIn();		
					}
				}
				else if(hit.transform == googlePlayBtn) {
					if(MultiplayerController.Instance.IsAuthenticated()) {
						MultiplayerController.Instance.SignOut();
						gm.soundMaster.PlaySoundEffect(6);
					}
					else {
						MultiplayerController.Instance.SignIn();
						gm.soundMaster.PlaySoundEffect(5);
					}
				
				}
				else if(hit.transform == facebookBtn) {
					gm.soundMaster.PlaySoundEffect(5);
					Application.OpenURL("http://facebook.com/SollerexStudios");
				}
				else if(hit.transform == twitterBtn) {
					gm.soundMaster.PlaySoundEffect(5);
					Application.OpenURL("http://twitter.com/SollerexStudios");
				}
				else if(tapToContinue) {
					gm.soundMaster.PlaySoundEffect(5);
					BackToIntroMainMenu();
				}
			}
		}
	}
	
	/// <summary>
	/// Plays the sound, waits 0.1 seconds, then asks GameMaster to switch to the named screen; the
	/// two coroutines below follow the same steps.
	/// </summary>
	IEnumerator ToQuickSPGameMenu() {
		gm.soundMaster.PlaySoundEffect(5);	
		yield return new WaitForSeconds(0.1f);
		gm.ScreenTransition("QGMenu");	
	}
	
	IEnumerator ToMPMenu() {
		gm.soundMaster.PlaySoundEffect(5);
		yield return new WaitForSeconds(0.1f);
		gm.ScreenTransition("MPMenu");
	}
	
	IEnumerator ToCustMenu() {
		gm.soundMaster.PlaySoundEffect(5);		
		yield return new WaitForSeconds(0.1f);
		gm.ScreenTransition("CustMenu");
	}
	
	/// <summary>
	/// Opens the settings panel and rebuilds every indicator from gm.settings and gm.quarters, so
	/// the display matches the stored values even if it was changed elsewhere.
	/// </summary>
	void ToSettingsMenu() {
		gm.soundMaster.PlaySoundEffect(5);
		gm.spriteMaster.blackOut.Play(0);
		gm.settingsMenu.SetActive(true);	
		gm.introMainMenu.SetActive(false);
		
		if(gm.settings[1] == 1) {
			soundOn.SetActive(true);
			soundOff.SetActive(false);
		}
		else {
			soundOn.SetActive(false);
			soundOff.SetActive(true);
		}
		
		if(gm.settings[2] == 1) {
			musicOn.SetActive(true);
			musicOff.SetActive(false);
		}
		else {
			musicOn.SetActive(false);
			musicOff.SetActive(true);
		}

		// Recording shows as on only when the setting is 1 and Everyplay can record. When
		// Everyplay cannot record, the replays button is hidden and the back button is centred at
		// x 0 instead of x -2.8.
		if(gm.settings[3] == 1 && Everyplay.IsSupported() && Everyplay.IsRecordingSupported()) {
			replaysOn.SetActive(true);
			replaysOff.SetActive(false);
			settingsBackBtn.localPosition = new Vector2(-2.8f, -3.5f);
		}
		else {
			if(Everyplay.IsSupported() && Everyplay.IsRecordingSupported()) {
				replaysOn.SetActive(false);
				replaysOff.SetActive(true);
				settingsBackBtn.localPosition = new Vector2(-2.8f, -3.5f);
			}
			else {
				replaysBtn.gameObject.SetActive(false);
				settingsBackBtn.localPosition = new Vector2(0.0f, -3.5f);		
			}
		}
		
		if(gm.settings[4] == 1) {
			leftHandedOn.SetActive(true);
			leftHandedOff.SetActive(false);
		}
		else {
			leftHandedOn.SetActive(false);
			leftHandedOff.SetActive(true);
		}
		
		if(gm.settings[7] == 1) {
			difficultyHard.SetActive(true);
			difficultyEasy.SetActive(false);
		}	
		else {
			difficultyHard.SetActive(false);
			difficultyEasy.SetActive(true);
		}	
		
		// Same mapping as the quarters toggle: quarters[i] is shown when gm.quarters equals i + 1.
		for(int i=0; i<quarters.Length; i++) {
			if(i+1 == gm.quarters) {
				quarters[i].SetActive(true);
			}
			else {
				quarters[i].SetActive(false);
			}
		}
		
		for(int i=0; i<quarterTime.Length; i++) {
			if(i == gm.settings[6]) {
				quarterTime[i].SetActive(true);
			}
			else {
				quarterTime[i].SetActive(false);
			}
		}
	}
	
	void ToStatisticsMenu() {
		gm.soundMaster.PlaySoundEffect(5);
		gm.spriteMaster.blackOut.Play(0);
		gm.statisticsMenu.SetActive(true);
		gm.introMainMenu.SetActive(false);
		// Reads stats slots 0, 1 and 2 as matches played, most points and most steals;
		// concatenating with string.Empty turns each value into text.
		matchesPlayedText.text = string.Empty + gm.stats[0];
		mostPointsText.text = string.Empty + gm.stats[1];
		mostStealsText.text = string.Empty + gm.stats[2];
	}
	
	/// <summary>
	/// Public so other scripts can return here; it also ends the tap-to-continue state, which turns
	/// on the keyboard shortcuts.
	/// </summary>
	public void BackToIntroMainMenu() {
		gm.spriteMaster.blackOut.Play(0);
		gm.introMainMenu.SetActive(true);
		gm.statisticsMenu.SetActive(false);
		gm.settingsMenu.SetActive(false);
		tapToContinueIntro.SetActive(false);
		tapToContinue = false;

		// Refreshes the sign-in button sprite from the current login flag each time the main menu
		// is shown.
		SetIntroGPLogin(gm.gpLoggedIn);
	}

	/// <summary>
	/// Picks sprite 10 for the logged-in state and sprite 11 for logged out, shown on button slot 6
	/// of the sprite master.
	/// </summary>
	public void SetIntroGPLogin(bool login) {
		if(login) {						
			gm.spriteMaster.button[6].sprite = gm.spriteMaster.buttonSprites[10];		
		}
		else {
			gm.spriteMaster.button[6].sprite = gm.spriteMaster.buttonSprites[11];
		}
	}
	
	/// <summary>
	/// Called after the yes-quit tap has played its sound; Application.Quit has no effect in the
	/// editor.
	/// </summary>
	void CustomApplicationQuit() {
		Application.Quit();
	}
}
