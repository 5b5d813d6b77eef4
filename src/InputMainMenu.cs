/*
 * Runs the quick-game menu, where each touch that begins on a button acts once. The jersey buttons
 * switch a side between home and road jerseys and redraw it. The three mode buttons start a game
 * with 0, 1 or 2 human players. The back button or Escape returns to the intro.
 */
using UnityEngine;

public class InputMainMenu : MonoBehaviour {
	
	//SCRIPTS
	GameMaster gm;
	
	//TRANSFORMS
	Transform p1JerseyBtn, p2JerseyBtn, qg0PBtn, qg1PBtn, qg2PBtn, qgBackBtn;
	
	//JERSEYS
	public bool p1RoadJersey, p2RoadJersey;
	
	//RAYCAST HIT
	RaycastHit2D hit;
	
	void Awake () {
		gm = GetComponent<GameMaster>();
		
		p1JerseyBtn = GameObject.Find("P1JerseyBtn").transform;
		p2JerseyBtn = GameObject.Find("P2JerseyBtn").transform;
		qg0PBtn = GameObject.Find("QG0PBtn").transform;
		qg1PBtn = GameObject.Find("QG1PBtn").transform;
		qg2PBtn = GameObject.Find("QG2PBtn").transform;
		qgBackBtn = GameObject.Find("QGBackBtn").transform;
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			BackToIntro();
		}
		
		for (int i = 0; i < Input.touches.Length; i ++) {
			hit = Physics2D.Raycast( Camera.main.ScreenToWorldPoint(Input.touches[i].position), Vector2.zero );
			
			if(Input.GetTouch(i).phase == TouchPhase.Began) {
				if(hit.transform == p1JerseyBtn) {
					p1RoadJersey = !p1RoadJersey;
					// A team of -1 keeps the team already shown, and road picks the odd jersey:
					// team 4 on the road is jerseys[9].
					gm.spriteMaster.SetMenuTeamSprites(-1, 0, p1RoadJersey);
					gm.soundMaster.PlaySoundEffect(5);
				}
				else if(hit.transform == p2JerseyBtn) {
					p2RoadJersey = !p2RoadJersey;
					gm.spriteMaster.SetMenuTeamSprites(-1, 1, p2RoadJersey);
					gm.soundMaster.PlaySoundEffect(5);
				}
				else if(hit.transform == qg0PBtn) {
					StartGame(0);
				}
				else if(hit.transform == qg1PBtn) {
					StartGame(1);
				}
				else if(hit.transform == qg2PBtn) {
					StartGame(2);
				}
				else if(hit.transform == qgBackBtn) {
					BackToIntro();
				}
			}
		}
	}
	
	void StartGame(int players) {
		gm.soundMaster.PlaySoundEffect(5);
		// The screen changes first; NewGame then enables the input script for this player count
		// and starts the tip-off.
		gm.ScreenTransition("QG");
		gm.controls.NewGame(players);
	}
	
	void BackToIntro() {
		gm.soundMaster.PlaySoundEffect(6);
		gm.ScreenTransition("Intro");
	}
}
