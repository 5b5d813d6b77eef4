/*
 * Runs a two-player game: each human holds their own button to jump their player, and the UI
 * buttons pause the game or open and close the replay. The finger that started each jump is kept
 * by fingerId, so the jump is released when that touch ends on the button or when the same finger
 * is found away from every button. No CPU runs here.
 */
using UnityEngine;

public class Input2P : MonoBehaviour {
	
	//SCRIPTS
	GameMaster gm;

	//TRANSFORMS
	Transform p1Btn, p2Btn, menuBtn, everyplayBtn, replayResumeBtn;
	
	//CONTROLS
	int p1BtnTouch = -1, p2BtnTouch = -1; 
	
	//RAYCAST HIT
	RaycastHit2D hit;
	
	void Awake () {
		gm = GetComponent<GameMaster>();
		
		p1Btn = GameObject.Find("P1Btn").transform;
		p2Btn = GameObject.Find("P2Btn").transform;
		menuBtn = GameObject.Find("MenuBtn").transform;
		everyplayBtn = GameObject.Find("EveryplayBtn").transform;
		replayResumeBtn = GameObject.Find("ReplayResumeBtn").transform;
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			gm.controls.PauseGame(); 
		}
		
		//UPDATE TOUCH BUTTONS
		for (int i = 0; i < Input.touches.Length; i ++) {
			hit = Physics2D.Raycast( Camera.main.ScreenToWorldPoint(Input.touches[i].position), Vector2.zero );
			
			if(hit.transform == p1Btn) {
				//IF CAN JUMP
				if(Input.GetTouch(i).phase == TouchPhase.Began) {
					// A press is ignored while p1BtnTimer is above zero, and no finger is recorded
					// for it.
					if(gm.controls.p1BtnTimer <= 0) {
						p1BtnTouch = Input.GetTouch(i).fingerId;
						gm.controls.DoubleJump(1);
					} 
				}
				//RESET STATES
				else if(Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled) {
					p1BtnTouch = -1;
					gm.controls.ResetJump(1);
				}
			}
			else if(hit.transform == p2Btn) {
				//IF CAN JUMP
				if(Input.GetTouch(i).phase == TouchPhase.Began) {
					// Same gate for player 2, using p2BtnTimer.
					if(gm.controls.p2BtnTimer <= 0) { 
						p2BtnTouch = Input.GetTouch(i).fingerId;
						gm.controls.DoubleJump(2); 
					} 
				}
				//RESET STATES
				else if(Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled) {
					p2BtnTouch = -1;
					gm.controls.ResetJump(2);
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
				}
				else if(p2BtnTouch == Input.touches[i].fingerId) {
					p2BtnTouch = -1;
					gm.controls.ResetJump(2);
				}
			}
			
		}
		
		
	}
	
	/// <summary>
	/// Clears both fingers as well as both jumps, so no stale fingerId can release a jump after the
	/// reset.
	/// </summary>
	public void ResetStates() {
		p1BtnTouch = -1;
		gm.controls.ResetJump(1); 
		p2BtnTouch = -1;
		gm.controls.ResetJump(2);
	}
}
