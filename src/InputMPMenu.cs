/*
 * Runs the multiplayer menu. Escape, or a touch that begins on the back button, returns to the
 * intro screen. SetMPStats copies GlobalMaster's mpStats into the four texts in rating, wins,
 * losses, best order.
 */
using UnityEngine;

public class InputMPMenu : MonoBehaviour {
	
	//SCRIPTS
	GameMaster gm;
	
	//TRANSFORMS
	Transform mpBackBtn;
	
	//UI: RATING, WINS, LOSSES, BEST RATING
	TextMesh[] statTexts;
	
	//RAYCAST HIT
	RaycastHit2D hit;
	
	void Awake () {
		gm = GetComponent<GameMaster>();
		
		mpBackBtn = GameObject.Find("MPBackBtn").transform;
		statTexts = new TextMesh[] {
			GameObject.Find("MPRatingText").GetComponent<TextMesh>(),
			GameObject.Find("MPWinsText").GetComponent<TextMesh>(),
			GameObject.Find("MPLossesText").GetComponent<TextMesh>(),
			GameObject.Find("MPBestText").GetComponent<TextMesh>()
		};
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			BackToIntro();
		}
		
		for (int i = 0; i < Input.touches.Length; i ++) {
			hit = Physics2D.Raycast( Camera.main.ScreenToWorldPoint(Input.touches[i].position), Vector2.zero );
			
			if(Input.GetTouch(i).phase == TouchPhase.Began && hit.transform == mpBackBtn) {
				BackToIntro();
			}
		}
	}
	
	public void SetMPStats() {
		//A STAT BELOW 0 IS NOT KNOWN (SIGNED OUT)
		for (int i = 0; i < statTexts.Length; i ++) {
			if(gm.globalMaster.mpStats[i] < 0) {
				statTexts[i].text = "-";
			}
			else {
				statTexts[i].text = string.Empty + gm.globalMaster.mpStats[i];
			}
		}
	}
	
	void BackToIntro() {
		gm.soundMaster.PlaySoundEffect(6);
		gm.ScreenTransition("Intro");
	}
}
