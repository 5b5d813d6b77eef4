/*
 * Runs a one-player game: the human jumps slot 1 by holding P1Btn, and a CPU plays slot 2 with
 * hard or easy timing chosen by hardMode. The holding finger's fingerId is kept in p1BtnTouch, so
 * a release is seen either when the touch ends on the button or when that finger is found off
 * every button. Releasing while bBallPoss is 1 or 2 calls WarnAboutShot, which in hard mode
 * hurries the CPU's next jump. The CPU uses the same wait/hold timer cycle as the all-CPU input,
 * starting once ReadyForTipOff sets cpuAlive.
 */
using UnityEngine;

public class Input1P : MonoBehaviour {
	
	//SCRIPTS
	GameMaster gm;

	//TRANSFORMS
	Transform p1Btn, menuBtn, everyplayBtn, replayResumeBtn;
	
	//HARD MODE
	public bool hardMode;
	
	//CTONROLS
	int p1BtnTouch = -1; 
	
	//CPU
	public bool cpuAlive;
	/// <summary>
	/// moveAfterShot picks the wait range after a hold; cpuWait and cpuDur are the CPU's countdowns
	/// to its jump and its release.
	/// </summary>
	bool moveAfterShot;
	float cpuWait, cpuDur;
	
	//RAYCAST HIT
	RaycastHit2D hit;
	
	void Awake () {
		gm = GetComponent<GameMaster>();
		
		p1Btn = GameObject.Find("P1Btn").transform;
		menuBtn = GameObject.Find("MenuBtn").transform;
		everyplayBtn = GameObject.Find("EveryplayBtn").transform;
		replayResumeBtn = GameObject.Find("ReplayResumeBtn").transform;
		
		// Random first wait, used until ReadyForTipOff sets a new one.
		cpuWait = Random.Range(.75f,1.25f);
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			gm.controls.PauseGame(); 
		}
		
		//UPDATE TOUCH BUTTONS
		for (int i = 0; i < Input.touches.Length; i ++) {
			hit = Physics2D.Raycast( Camera.main.ScreenToWorldPoint(Input.touches[i].position), Vector2.zero );
			
			if(hit.transform == p1Btn) {
				if(Input.GetTouch(i).phase == TouchPhase.Began) {
					// While p1BtnTimer is above zero the press is ignored entirely, and p1BtnTouch
					// stays unset, so a later slide-off will not release anything.
					if(gm.controls.p1BtnTimer <= 0) {
						p1BtnTouch = Input.GetTouch(i).fingerId;
						gm.controls.DoubleJump(1);
					} 
				}
				//RESET STATES
				else if(Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled) {
					p1BtnTouch = -1;
					gm.controls.ResetJump(1);
					// Possession values 1 and 2 are the only ones that warn the CPU.
					if(gm.controls.bBallPoss < 3 && gm.controls.bBallPoss > 0) {
						WarnAboutShot();
					}
				}
			}
			//UI
			else if(hit.transform == menuBtn) {
				if(Input.GetTouch(i).phase == TouchPhase.Began) {
					gm.controls.PauseGame();
				}
			}
			else if(hit.transform == everyplayBtn) {
				if(Input.GetTouch(i).phase == TouchPhase.Began) {
					gm.controls.OpenReplay();
				}
			}
			else if(hit.transform == replayResumeBtn) {
				if(Input.GetTouch(i).phase == TouchPhase.Began) {
					gm.controls.CloseReplay();
				}
			}
			else {
				//MOTIONS THAT ARENT ON OBJECTS
				//RESET STATES
				if(p1BtnTouch == Input.touches[i].fingerId) {
					p1BtnTouch = -1;
					gm.controls.ResetJump(1);
					//IMPT: ATTEMPPT TO FACE CAMER TO CATCH DUNK
					if(gm.controls.bBallPoss < 3 && gm.controls.bBallPoss > 0) {
						WarnAboutShot();
					}
				}
			}
			
		}
		
		
		//CPU CONTROLS
		if(cpuAlive) {
			// Hard mode keeps the CPU timings of the all-CPU input's second player; easy mode
			// lengthens them.
			if(hardMode) {
				//HARD MODE
				if(cpuWait > 0) {
					cpuWait -= Time.deltaTime;
					if(cpuWait <= 0) {
						//CPU JUMPS 
						if(gm.controls.bBallPoss == 0) {
							cpuDur = Random.Range(.4f,.8f);
						}
						else if(gm.controls.bBallPoss < 3) {
							cpuDur = Random.Range(.3f,.5f);
						}
						else if(gm.controls.curGameTime < 4 || Mathf.Abs(gm.controls.bBall.position.x) > 4) {
							cpuDur = Random.Range(.2f,.3f);
						}
						else {
							cpuDur = Random.Range(.3f,.8f);
						}
						gm.controls.DoubleJump(2); 
						
						//STOP JUMPING FOR DUNKS
						if(gm.controls.dunkApproaching) {
							cpuDur = Random.Range(.5f,.8f);
						}
					}
				}
				else if(cpuDur >0) {
					cpuDur -= Time.deltaTime;
					if(cpuDur <= 0) {
						//MOVE REVERSE AFTER SHOT
						moveAfterShot = true;
						// moveAfterShot is false only when bBallPoss is above 2 before
						// ResetJump(2) and 2 or less after it, so a possession change caused by
						// the release is what triggers the long wait.
						if(gm.controls.bBallPoss > 2) {
							moveAfterShot = false;
						}
						gm.controls.ResetJump(2);
						
						if(gm.controls.bBallPoss > 2) {
							moveAfterShot = true;
						}
						
						if(!moveAfterShot) {
							//CPU RESETS WAIT
							cpuWait = Random.Range(.8f,1.5f);
						}
						else if(gm.controls.bBallPoss < 3) {
							cpuWait = Random.Range(.3f,.5f);
						}
						else if(gm.controls.curGameTime < 4) {
							cpuWait = .3f;
						}
						else {
							cpuWait = Random.Range(.3f,.6f); 
						}
					}
					else if(gm.controls.bBallPoss > 2) {
						//CUT SHORT DUR
						if(Mathf.Abs(gm.controls.bBall.position.x) > 5.8f && cpuDur > .2f) { 
							cpuDur = .2f;
						}
					}
				}
			}
			else {
				//EASY MODE
				if(cpuWait > 0) {
					cpuWait -= Time.deltaTime;
					if(cpuWait <= 0) {
						//CPU JUMPS 
						if(gm.controls.bBallPoss == 0) {
							// Easy holds run longer, e.g. .5 to 1s with no possession against .4
							// to .8s in hard mode.
							cpuDur = Random.Range(.5f,1);
						}
						else if(gm.controls.bBallPoss < 3) {
							cpuDur = Random.Range(.4f,.7f);
						}
						else if(gm.controls.curGameTime < 4 || Mathf.Abs(gm.controls.bBall.position.x) > 4) {
							cpuDur = Random.Range(.3f,.6f);
						}
						else {
							cpuDur = Random.Range(.4f,1);
						}
						gm.controls.DoubleJump(2); 
						
						//STOP JUMPING FOR DUNKS
						if(gm.controls.dunkApproaching) {
							cpuDur = Random.Range(.5f,.8f);
						}
					}
				}
				else if(cpuDur >0) {
					cpuDur -= Time.deltaTime;
					if(cpuDur <= 0) {
						//MOVE REVERSE AFTER SHOT
						moveAfterShot = true;
						if(gm.controls.bBallPoss > 2) {
							moveAfterShot = false;
						}
						gm.controls.ResetJump(2);
						
						if(gm.controls.bBallPoss > 2) {
							moveAfterShot = true;
						}
						
						if(!moveAfterShot) {
							//CPU RESETS WAIT
							cpuWait = Random.Range(.8f,1.5f);
						}
						else if(gm.controls.bBallPoss < 3) {
							// Easy waits run longer too: .4 to 1.1s here against .3 to .5s in hard
							// mode.
							cpuWait = Random.Range(.4f,1.1f);
						}
						else if(gm.controls.curGameTime < 4) {
							cpuWait = .4f;
						}
						else {
							cpuWait = Random.Range(.4f,1); 
						}
					}
					else if(gm.controls.bBallPoss > 2) {
						//CUT SHORT DUR
						if(Mathf.Abs(gm.controls.bBall.position.x) > 5.8f && cpuDur > .3f) { 
							cpuDur = .3f;
						}
					}
				}
			}
		}
		
		
		
	}
	
	public void ResetStates() {
		// Clears the finger so a stale fingerId cannot trigger a release later.
		p1BtnTouch = -1;
		gm.controls.ResetJump(1); 
		gm.controls.ResetJump(2);
	}
	
	/// <summary>
	/// Has no player argument because only the CPU's timers exist here; a .1s hold makes it release
	/// about .1s later.
	/// </summary>
	public void ReceivedBall() {
		//CANCEL WAIT STATE OF PLAYER WITH POSSESSION (IN CURGAMETIME < 4)
		//CPU CANCELS JUMP WAIT, TO MAKE SURE HE JUMPS OUT IN AGGO GAME
		cpuWait = 0;
		cpuDur = .1f;
	}
	
	void WarnAboutShot() {
		//CPU SHOULD JUMP OUT MORE IF HUMAN JUMPS OUT TO RECEIVE A PASS
		if(cpuWait > 0 && hardMode) {
			cpuWait = Mathf.Clamp(cpuWait, 0f, .5f);
			cpuDur = Random.Range(.5f,1f);   
		}
	}
	
	public void ReadyForTipOff(int direction) {
		if(!cpuAlive ) {
			cpuAlive = true;
		}
		
		// Direction 2 always gives the CPU .2s. Direction 1 gives .3s in hard mode but .6 to 1.2s
		// in easy mode, so the easy CPU starts later.
		if(hardMode) {
			if(direction == 0) {
				cpuWait = Random.Range(.5f,2);
			}
			else if(direction == 1) {
				cpuWait = .3f; 
			}
			else if(direction == 2) {
				cpuWait = .2f;
			}
		}
		else {
			if(direction == 0) {
				cpuWait = Random.Range(.5f,2);
			}
			else if(direction == 1) {
				cpuWait = Random.Range(.6f,1.2f);
			}
			else if(direction == 2) {
				cpuWait = .2f;
			}
		}
	}
}
