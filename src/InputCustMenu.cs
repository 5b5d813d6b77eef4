/*
 * Handles touches on the team customisation menu. Save, back and reset open a confirmation panel,
 * and its yes buttons save, reload or reset before changing screen. The PG and C buttons switch
 * faces only for unlocked teams. The up and down buttons step through team indexes 0 to 29 with
 * wraparound, and holding either repeats the step faster and faster. One button's finger blocks
 * the other button until it lifts.
 */
using UnityEngine;

public class InputCustMenu : MonoBehaviour {
	
	//SCRIPTS
	GameMaster gm;
	
	//TRANSFORMS
	Transform custSaveBtn, custResetBtn, custBackBtn, changePG, changeC, teamUp, teamDown, yesSaveBtn, yesResetBtn, yesDiscardBtn, noBtn;
	
	//GAMEOBJECTS
	GameObject custMenu, confirmParent, reallySave, resetAllTeams, discardChanges;
	
	//FINGER ID
	int teamUpFingerID = -1, teamDownFingerID = -1;
	
	//UI
	int team;
	/// <summary>
	/// Each timer counts held time since the last step; each target is the delay before the next
	/// repeat.
	/// </summary>
	float teamUpTimer, teamUpTarget, teamDownTimer, teamDownTarget;
	
	//RAYCAST HIT
	RaycastHit2D hit;
	
	void Awake () {
		gm = GetComponent<GameMaster>();
		
		// GameObject.Find only returns active objects, so everything must be active at Awake;
		// Start hides the confirmation panel afterwards.
		custMenu = GameObject.Find("CustMenu");
		custSaveBtn = GameObject.Find("CustSaveBtn").transform;
		custBackBtn = GameObject.Find("CustBackBtn").transform;
		custResetBtn = GameObject.Find("CustResetBtn").transform;
		
		changePG = GameObject.Find("CustPGBtn").transform;
		changeC = GameObject.Find("CustCBtn").transform;
		teamUp = GameObject.Find("CustTeamUp").transform;
		teamDown = GameObject.Find("CustTeamDown").transform;
		
		confirmParent = GameObject.Find("CustConfirmParent");
		
		reallySave = GameObject.Find("CustReallySave");
		resetAllTeams = GameObject.Find("CustResetAllTeams");
		discardChanges = GameObject.Find("CustDiscardChanges");
		
		yesSaveBtn = GameObject.Find("CustYesSaveBtn").transform;
		yesResetBtn = GameObject.Find("CustYesResetBtn").transform;
		yesDiscardBtn = GameObject.Find("CustYesDiscardBtn").transform;
		noBtn = GameObject.Find("CustNoBtn").transform;
	}
	
	void Start () {
		// Starting team index, within the 0 to 29 range used by the arrows.
		team = 10;
		
		reallySave.SetActive(false);
		resetAllTeams.SetActive(false);
		discardChanges.SetActive(false);
		//last
		confirmParent.SetActive(false);
	}
	
	void Update () {
		for (int i = 0; i < Input.touches.Length; i ++) {
			hit = Physics2D.Raycast( Camera.main.ScreenToWorldPoint(Input.touches[i].position), Vector2.zero );
			
			if(Input.GetTouch(i).phase == TouchPhase.Began) {
				if(hit.transform == custSaveBtn) {
					gm.soundMaster.PlaySoundEffect(5);
					// 0 opens the save prompt, 1 the discard prompt and any other value the reset
					// prompt.
					ConfirmAction(0);
				}
				else if(hit.transform == custBackBtn) {
					gm.soundMaster.PlaySoundEffect(6);
					ConfirmAction(1); 
				}
				if(hit.transform == custResetBtn) {
					gm.soundMaster.PlaySoundEffect(5);
					ConfirmAction(2);
				}
				//CONFIRMACTIONS PARENt
				else if(hit.transform == yesSaveBtn) {
					gm.soundMaster.PlaySoundEffect(5);
					gm.SavePrefs(1);
					BackToCustMenu();
					gm.ScreenTransition("Intro");
				}
				else if(hit.transform == yesDiscardBtn) {
					// Reloads stored prefs with LoadPrefs(1), so unsaved edits are dropped before
					// returning to the intro.
					gm.LoadPrefs(1); 
					gm.soundMaster.PlaySoundEffect(5);
					BackToCustMenu();
					gm.ScreenTransition("Intro");
				}
				else if(hit.transform == yesResetBtn) {
					gm.soundMaster.PlaySoundEffect(5); 
					BackToCustMenu();
					// Reloads the CustMenu screen after resetting, rather than going to the intro.
					gm.spriteMaster.ResetCustPlayers();
					gm.ScreenTransition("CustMenu");
				}
				else if(hit.transform == noBtn) {
					gm.soundMaster.PlaySoundEffect(6);
					BackToCustMenu();
				}
				
				
				//TEAM CUSTOMIZATION RELATED
				else if(hit.transform == changePG) {
					// Locked teams cannot change face and get sound 6 instead.
					if(!gm.spriteMaster.teamLocked[team]) {
						gm.spriteMaster.CustFaceSwitch(0, team);
						gm.soundMaster.PlaySoundEffect(5);
					}
					else {
						//NONE/ERROR SOUND
						gm.soundMaster.PlaySoundEffect(6);
					}
				}
				else if(hit.transform == changeC) {
					if(!gm.spriteMaster.teamLocked[team]) {
						gm.spriteMaster.CustFaceSwitch(1, team);
						gm.soundMaster.PlaySoundEffect(5);
					}
					else {
						//NONE/ERROR SOUND
						gm.soundMaster.PlaySoundEffect(6);
					}
				}
				else if(hit.transform == teamUp) {
					// A press on up is ignored while a down finger is held, so only one arrow
					// steps at a time.
					if(teamDownFingerID == -1) {
						teamUpFingerID = Input.GetTouch(i).fingerId;
						teamUpTimer = 0; teamUpTarget = .3f; 
						team --;
						// Stepping below 0 wraps to 29: e.g. team 0 becomes 29.
						if(team < 0) {
							team = 29;
						}
						gm.spriteMaster.CustTeamInfoSwitch(team);
						gm.soundMaster.PlaySoundEffect(5);
					}
				}
				else if(hit.transform == teamDown) {
					if(teamUpFingerID == -1) {
						teamDownFingerID = Input.GetTouch(i).fingerId;
						teamDownTimer = 0; teamDownTarget = .3f;
						team ++;
						if(team > 29) {
							team = 0;
						}
						gm.spriteMaster.CustTeamInfoSwitch(team);
						gm.soundMaster.PlaySoundEffect(5);
					}
				}
			}
			else if(Input.GetTouch(i).phase == TouchPhase.Canceled || Input.GetTouch(i).phase == TouchPhase.Ended) {
				// Matches by fingerId wherever the touch ends, so lifting off the button still
				// clears the hold.
				if(Input.GetTouch(i).fingerId == teamUpFingerID) {
					teamUpFingerID = -1;
				} 
				else if(Input.GetTouch(i).fingerId == teamDownFingerID) {
					teamDownFingerID = -1;
				}
			}
			
			
			//HOLD
			else if(hit.transform == teamUp) {
				// Time only accumulates on frames the finger is over the button. After each step
				// the delay shrinks by .05 until it is no longer above .15, so repeats speed up
				// from .3s to about .15s.
				if(Input.GetTouch(i).fingerId == teamUpFingerID) {
					if(teamUpTimer >= teamUpTarget) {
						teamUpTimer = 0;
						if(teamUpTarget > .15f) {
							teamUpTarget -= .05f;
						}
						
						team --;
						if(team < 0) {
							team = 29;
						}
						gm.spriteMaster.CustTeamInfoSwitch(team);
						gm.soundMaster.PlaySoundEffect(5);
					}
					else {
						teamUpTimer += Time.deltaTime;
					}
				}
			}
			else if(hit.transform == teamDown) {
				if(Input.GetTouch(i).fingerId == teamDownFingerID) {
					if(teamDownTimer >= teamDownTarget) {
						teamDownTimer = 0;
						if(teamDownTarget > .15f) {
							teamDownTarget -= .05f;
						}
						
						team ++;
						// Stepping past 29 wraps to 0.
						if(team > 29) {
							team = 0;
						}
						gm.spriteMaster.CustTeamInfoSwitch(team);
						gm.soundMaster.PlaySoundEffect(5);
					}
					else {
						teamDownTimer += Time.deltaTime;
					}
				}
			}
			
		}
		
	}
	
	void ConfirmAction(int type) {
		// Hides the main menu so its buttons are out of reach while a prompt is shown.
		custMenu.SetActive(false);
		confirmParent.SetActive(true);
		
		if(type == 0) {
			reallySave.SetActive(true);
		}
		else if(type == 1) {
			discardChanges.SetActive(true);
		}
		else {
			resetAllTeams.SetActive(true); 
		}
	}
	
	/// <summary>
	/// Hides all three prompts whichever one was open, then restores the main menu.
	/// </summary>
	void BackToCustMenu() {
		reallySave.SetActive(false);
		resetAllTeams.SetActive(false);
		discardChanges.SetActive(false);
		
		confirmParent.SetActive(false);
		custMenu.SetActive(true);
	}
	
}
