/*
 * Reads touches on the pause and replay buttons and drives both players as CPUs, so there is no
 * jump button to handle. Each CPU is a two-phase timer: it counts down cpuWait, calls DoubleJump
 * and picks a hold time cpuDur, then counts that down, calls ResetJump and picks the next wait.
 * Hold and wait lengths depend on gm.controls.bBallPoss, curGameTime, the ball's x position and
 * dunkApproaching. Nothing runs until ReadyForTipOff sets cpuAlive. ReceivedBall and WarnAboutShot
 * reshape the timers from outside Update.
 */
using UnityEngine;

public class Input0P : MonoBehaviour {
	
	//SCRIPTS
	GameMaster gm;
	
	//TRANSFORMS
	Transform menuBtn, everyplayBtn, replayResumeBtn;
	
	//CPU
	public bool cpuAlive;
	/// <summary>
	/// cpuWait counts down to the first CPU's next jump; cpuDur counts down how long that jump is
	/// held.
	/// </summary>
	float cpuWait, cpuDur;
	bool moveAfterShot;
	
	/// <summary>
	/// Same timers for the second CPU, which uses slot 2 in gm.controls.
	/// </summary>
	float cpuWait2, cpuDur2;
	bool moveAfterShot2;
	
	//RAYCAST HIT
	RaycastHit2D hit;
	
	void Awake () {
		gm = GetComponent<GameMaster>();
		
		menuBtn = GameObject.Find("MenuBtn").transform;
		everyplayBtn = GameObject.Find("EveryplayBtn").transform;
		replayResumeBtn = GameObject.Find("ReplayResumeBtn").transform;
		
		// Random starting waits, so the two CPUs do not jump on the same frame.
		cpuWait = Random.Range(.75f,1.25f);
		cpuWait2 = Random.Range(.75f,1.25f);
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			gm.controls.PauseGame(); 
		}
		
		for (int i = 0; i < Input.touches.Length; i ++) {
			// A ray with zero direction returns the 2D collider under the touch point;
			// hit.transform is null when nothing is there.
			hit = Physics2D.Raycast( Camera.main.ScreenToWorldPoint(Input.touches[i].position), Vector2.zero );
			
			
			//UI
			if(hit.transform == menuBtn) {
				// Only the Began phase acts, so a held finger opens the menu once, not every
				// frame.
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
			
		}
		
		
		//CPU CONTROLS
		if(cpuAlive) {
			// Wait is checked before hold, so a CPU is never waiting and holding at once. When the
			// hold ends, a wait of at least .3s is always set, which keeps the cycle going.
			if(cpuWait > 0) {
				cpuWait -= Time.deltaTime;
				if(cpuWait <= 0) {
					//CPU JUMPS 
					if(gm.controls.bBallPoss == 0) {
						cpuDur = Random.Range(.4f,.8f);
					}
					else if(gm.controls.bBallPoss > 2) {
						//CPU IS ON DEF
						cpuDur = Random.Range(.3f,.5f);
					}
					else if(gm.controls.curGameTime < 4 || Mathf.Abs(gm.controls.bBall.position.x) > 4) {
						// With possession 1 or 2, early in the game or with the ball beyond 4
						// units either side, the hold is short: .2 to .3s.
						cpuDur = Random.Range(.2f,.3f);
					}
					else {
						cpuDur = Random.Range(.3f,.8f);
					}
					// cpuDur is chosen before DoubleJump, but dunkApproaching is read after it, so
					// the dunk range replaces whatever was picked.
					gm.controls.DoubleJump(1); 
					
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
					// moveAfterShot ends up false only when bBallPoss is below 3 before
					// ResetJump(1) and 3 or more after it. The re-read after the call is what
					// catches a possession change made by ResetJump.
					if(gm.controls.bBallPoss < 3) {
						moveAfterShot = false;
					}
					gm.controls.ResetJump(1);
					
					if(gm.controls.bBallPoss < 3) {
						moveAfterShot = true;
					}
					
					if(!moveAfterShot) {
						//CPU RESETS WAIT
						cpuWait = Random.Range(.8f,1.5f);
					}
					else if(gm.controls.bBallPoss > 2) {
						cpuWait = Random.Range(.3f,.5f);
					}
					else if(gm.controls.curGameTime < 4) {
						cpuWait = .3f;
					}
					else {
						cpuWait = Random.Range(.3f,.6f); 
					}
				}
				else if(gm.controls.bBallPoss < 3) {
					//CUT SHORT DUR
					if(Mathf.Abs(gm.controls.bBall.position.x) > 5.8f && cpuDur > .2f) { 
						cpuDur = .2f;
					}
				}
			}
			
			
			// Mirrors the first CPU with the possession tests flipped: here values above 2 play
			// the role that 1 and 2 play above.
			if(cpuWait2 > 0) {
				cpuWait2 -= Time.deltaTime;
				if(cpuWait2 <= 0) {
					//CPU JUMPS 
					if(gm.controls.bBallPoss == 0) {
						cpuDur2 = Random.Range(.4f,.8f);
					}
					else if(gm.controls.bBallPoss < 3) {
						cpuDur2 = Random.Range(.3f,.5f);
					}
					else if(gm.controls.curGameTime < 4 || Mathf.Abs(gm.controls.bBall.position.x) > 4) {
						cpuDur2 = Random.Range(.2f,.3f);
					}
					else {
						cpuDur2 = Random.Range(.3f,.8f);
					}
					gm.controls.DoubleJump(2); 
					
					//STOP JUMPING FOR DUNKS
					if(gm.controls.dunkApproaching) {
						cpuDur2 = Random.Range(.5f,.8f);
					}
				}
			}
			else if(cpuDur2 >0) {
				cpuDur2 -= Time.deltaTime;
				if(cpuDur2 <= 0) {
					//MOVE REVERSE AFTER SHOT 
					moveAfterShot2 = true;
					if(gm.controls.bBallPoss > 2) {
						moveAfterShot2 = false;
					} 
					gm.controls.ResetJump(2);
					
					if(gm.controls.bBallPoss > 2) {
						moveAfterShot2 = true;
					}
					
					if(!moveAfterShot2) {
						//CPU RESETS WAIT
						cpuWait2 = Random.Range(.8f,1.5f);
					}
					else if(gm.controls.bBallPoss < 3) {
						cpuWait2 = Random.Range(.3f,.5f);
					}
					else if(gm.controls.curGameTime < 4) {
						cpuWait2 = .3f; 
					}
					else {
						cpuWait2 = Random.Range(.3f,.6f); 
					}
				}
				else if(gm.controls.bBallPoss > 2) {
					//CUT SHORT DUR
					if(Mathf.Abs(gm.controls.bBall.position.x) > 5.8f && cpuDur2 > .2f) { 
						cpuDur2 = .2f;
					}
				}
			}
			
		}
		
	}
	
	/// <summary>
	/// Releases both jumps but leaves the timers running.
	/// </summary>
	public void ResetStates() {
		gm.controls.ResetJump(1); 
		gm.controls.ResetJump(2);
	}
	
	/// <summary>
	/// Player 0 selects the first CPU and any other value the second. A zero wait with a .1s hold
	/// sends the next frame straight into the hold branch, so ResetJump comes about .1s later with
	/// no new DoubleJump.
	/// </summary>
	public void ReceivedBall(int player) {
		//CANCEL WAIT STATE OF PLAYER WITH POSSESSION (IN CURGAMETIME < 4)
		if(player == 0) {
			cpuWait = 0;
			cpuDur = .1f;
		}
		else {
			cpuWait2 = 0;
			cpuDur2 = .1f;
		}
		
	}
	
	/// <summary>
	/// Only acts while the CPU is still waiting: a 1.2s wait becomes .5s, while a .3s wait is left
	/// alone.
	/// </summary>
	void WarnAboutShot(int player) {
		//CPU SHOULD JUMP OUT MORE IF HUMAN JUMPS OUT TO RECEIVE A PASS
		if(player == 0) {
			if(cpuWait > 0) {
				cpuWait = Mathf.Clamp(cpuWait, 0f, .5f);
				cpuDur = Random.Range(.5f,1f);
			}
		}
		else {
			if(cpuWait2 > 0) {
				cpuWait2 = Mathf.Clamp(cpuWait2, 0f, .5f);
				cpuDur2 = Random.Range(.5f,1f); 
			}
		}
	}
	
	/// <summary>
	/// Direction 1 gives the first CPU .2s against .3s for the second, and 2 reverses it. Any other
	/// value leaves both waits as they were but still enables the CPUs.
	/// </summary>
	public void ReadyForTipOff(int direction) {
		if(!cpuAlive ) {
			cpuAlive = true;
		}
		
		if(direction == 0) {
			cpuWait = Random.Range(.5f,2);
			cpuWait2 = Random.Range(.5f,2);
		}
		else if(direction == 1) {
			cpuWait = .2f; 
			cpuWait2 = .3f;
		}
		else if(direction == 2) {
			cpuWait = .3f; 
			cpuWait2 = .2f;
		}
	}
	
}
