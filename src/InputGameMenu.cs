/*
 * Handles taps on the pause menu and the game-over screen. Each frame it raycasts every touch and
 * acts only on touches that just began. Resume calls Controls.PauseGame, which toggles the pause
 * off. Quitting from either screen sets time scale 1 before changing screen, because the game may
 * be paused.
 */
using UnityEngine;

public class InputGameMenu : MonoBehaviour {
	
	//SCRIPTS
	GameMaster gm;
	
	//TRANSFORMS
	Transform resumeBtn, quitGameBtn, gameOverBtn;
	
	//RAYCAST HIT
	RaycastHit2D hit;
	
	void Awake () {
		gm = GetComponent<GameMaster>();
		
		resumeBtn = GameObject.Find("ResumeBtn").transform;
		quitGameBtn = GameObject.Find("QuitGameBtn").transform;
		gameOverBtn = GameObject.Find("GameOverBtn").transform;
	}
	
	void Update () {
		for (int i = 0; i < Input.touches.Length; i ++) {
			hit = Physics2D.Raycast( Camera.main.ScreenToWorldPoint(Input.touches[i].position), Vector2.zero );
			
			if(Input.GetTouch(i).phase == TouchPhase.Began) {
				// hit.transform is null when nothing active is under the touch, so no button
				// matches.
				if(hit.transform == resumeBtn) {
					gm.soundMaster.PlaySoundEffect(5);
					gm.controls.PauseGame();
				}
				else if(hit.transform == quitGameBtn || hit.transform == gameOverBtn) {
					//BACK TO THE QUICK GAME MENU WITH TIME RUNNING AGAIN
					gm.soundMaster.PlaySoundEffect(6);
					Time.timeScale = 1;
					gm.ScreenTransition("QGMenu");
				}
			}
		}
	}
	
	public void HideMenu() {
		gm.gameMenu.SetActive(false);
	}
	
	public void HideGameOver() {
		gm.gameOver.SetActive(false);
	}
}
