/*
 * Runs a match. NewGame resets score and clock and enables the input script for the player count.
 * TipOff puts the ball at centre with a one-second wait before the toss. Each Update runs the
 * tip-off wait, the two-second buzzer pause or the game clock, and counts a steal when the last
 * toucher changes sides. Other scripts report baskets, out-of-bounds, jumps and pauses through the
 * public methods. GameOver stops this script and, when a human played, updates stats and calls
 * SavePrefs.
 */
using UnityEngine;
using System.Collections;

public class Controls : MonoBehaviour
{
	private GameMaster gm;

	public bool tipOff;
	// 0 a loose ball, 1 to 4 the holder: P1's PG and C, then P2's PG and C
	public int bBallPoss;
	public Transform bBall;
	public Transform trP1pgB;
	public Transform trP1cB;
	public Transform trP2pgB;
	public Transform trP2cB;
	public bool buzzerBeater;
	public int safeFromOwnGoal;
	public bool bBallBeingGrabbed;
	public bool p1CollDisabled;
	public bool p2CollDisabled;
	public int flipSides = 1;
	/// <summary>
	/// Points the next basket adds to the scorer; TipOff sets it back to 2.
	/// </summary>
	public int lastShot = 2;
	public int lastPoss;
	public float curGameTime;
	public bool dunkApproaching;
	public float p1BtnTimer;
	public float p2BtnTimer;

	private Rigidbody2D bBallRb;
	private TextMesh gameTimeText;
	private TextMesh[] scoreText;
	private TextMesh gameOverText;
	private int players;
	private int quarter;
	// indexed by player, 1 or 2
	private int[] score = new int[3];
	private int[] steals = new int[3];
	private int prevPoss;
	private float tipOffTimer;
	private float buzzerTimer;
	private bool replayOpen;
	private float jumpSpeed = 8f;
	private float tossSpeed = 10f;

	void Awake()
	{
		gm = GetComponent<GameMaster>();
		bBall = GameObject.Find("BBall").transform;
		bBallRb = bBall.GetComponent<Rigidbody2D>();
		trP1pgB = GameObject.Find("P1PGB").transform;
		trP1cB = GameObject.Find("P1CB").transform;
		trP2pgB = GameObject.Find("P2PGB").transform;
		trP2cB = GameObject.Find("P2CB").transform;
		gameTimeText = GameObject.Find("GameTime").GetComponent<TextMesh>();
		// Slot 0 stays empty, so score, steals and these texts are all indexed by player 1 or 2.
		scoreText = new TextMesh[] { null, GameObject.Find("P1Score").GetComponent<TextMesh>(), GameObject.Find("P2Score").GetComponent<TextMesh>() };
		gameOverText = GameObject.Find("GameOverText").GetComponent<TextMesh>();
	}

	public void NewGame(int players)
	{
		this.players = players;
		quarter = 1;
		curGameTime = gm.quarterTime;
		buzzerTimer = 0;
		for(int i = 1;i<3;i++)
		{
			score[i] = 0;
			steals[i] = 0;
			scoreText[i].text = "0";
		}
		gm.ButtonsVisible(players);
		gm.SetBG();
		if(players == 0)
		{
			gm.input0P.enabled = true;
		}
		else if(players == 1)
		{
			gm.input1P.hardMode = gm.hardMode;
			gm.input1P.enabled = true;
		}
		else
		{
			gm.input2P.enabled = true;
		}
		if(gm.globalMaster.canRecord)
		{
			Everyplay.StartRecording();
		}
		if(!gm.globalMaster.paid)
		{
			gm.globalMaster.AdRequest();
		}
		TipOff(0);
	}

	// direction 0 is the centre, 1 or 2 toward that player's side
	private void TipOff(int direction)
	{
		tipOff = true;
		buzzerBeater = false;
		bBall.position = new Vector2(0, 4);
		bBallRb.velocity = Vector2.zero;
		bBallPoss = 0;
		lastPoss = 0;
		lastShot = 2;
		// no human jump before the toss
		p1BtnTimer = 1;
		p2BtnTimer = 1;
		tipOffTimer = 1;
		if(players == 0)
		{
			gm.input0P.ReadyForTipOff(direction);
		}
		else if(players == 1)
		{
			gm.input1P.ReadyForTipOff(direction);
		}
	}

	void Update()
	{
		p1BtnTimer -= Time.deltaTime;
		p2BtnTimer -= Time.deltaTime;

		// Only one countdown runs per frame: the tip-off wait, else the buzzer pause, else the
		// game clock, which stands still while tipOff is set.
		if(tipOffTimer > 0)
		{
			tipOffTimer -= Time.deltaTime;
			if(tipOffTimer <= 0)
			{
				// toss the ball straight up
				bBallRb.velocity = new Vector2(0, tossSpeed);
				tipOff = false;
			}
		}
		else if(buzzerTimer > 0)
		{
			buzzerTimer -= Time.deltaTime;
			if(buzzerTimer <= 0)
			{
				// With gm.quarters at 4, the buzzer that ends quarter 4 leads to GameOver instead
				// of a fifth quarter.
				if(quarter < gm.quarters)
				{
					quarter++;
					curGameTime = gm.quarterTime;
					TipOff(0);
				}
				else
				{
					GameOver();
				}
			}
		}
		else if(!tipOff)
		{
			curGameTime -= Time.deltaTime;
			if(curGameTime <= 0)
			{
				// buzzer: a shot already in the air can still count
				curGameTime = 0;
				tipOff = true;
				buzzerBeater = true;
				buzzerTimer = 2;
			}
		}
		// The time is rounded up, so 0.2 s left shows 1, and the text reads 0 only once the clock
		// is at 0.
		gameTimeText.text = string.Empty + Mathf.CeilToInt(curGameTime);

		// a touch by one side after the other's is a steal
		if(lastPoss != prevPoss)
		{
			// Holders 1 and 2 belong to player 1, and 3 and 4 to player 2. A change from 3 to 2
			// adds a steal for player 1, while a change to or from 0 adds none and only updates
			// prevPoss.
			if(lastPoss != 0 && prevPoss != 0 && (lastPoss < 3) != (prevPoss < 3))
			{
				steals[lastPoss < 3 ? 1 : 2]++;
			}
			prevPoss = lastPoss;
		}
	}

	public void ScorePoint(int player, bool buzzerBeater, bool dunk)
	{
		score[player] += lastShot;
		scoreText[player].text = string.Empty + score[player];
		if(buzzerBeater)
		{
			StartCoroutine(ShowActionText("BUZZER BEATER"));
		}
		if(dunk)
		{
			gm.ScreenShake();
		}
		// After the buzzer curGameTime is 0, so no tip-off starts here and the buzzer pause
		// decides what follows.
		if(curGameTime > 0)
		{
			// A basket by player 1 tips off with direction 2.
			TipOff(player == 1 ? 2 : 1);
		}
	}

	private IEnumerator ShowActionText(string words)
	{
		gm.spriteMaster.actionText.GetComponent<TextMesh>().text = words;
		gm.spriteMaster.actionText.enabled = true;
		yield return new WaitForSeconds(1);
		gm.spriteMaster.actionText.enabled = false;
	}

	public void OutOfBounds()
	{
		// toward the side that did not touch last
		if(lastPoss == 0)
		{
			TipOff(0);
		}
		else
		{
			TipOff(lastPoss < 3 ? 2 : 1);
		}
	}

	public void DoubleJump(int player)
	{
		if(player == 1)
		{
			Jump(trP1pgB);
			Jump(trP1cB);
		}
		else
		{
			Jump(trP2pgB);
			Jump(trP2cB);
		}
		// For player 2 this sets button 1 to sprite 3, and ResetJump sets it back to sprite 2.
		gm.spriteMaster.ButtonSwitch(player - 1, player*2 - 1);
	}

	private void Jump(Transform body)
	{
		Rigidbody2D rb = body.GetComponent<Rigidbody2D>();
		rb.velocity = new Vector2(rb.velocity.x, jumpSpeed);
	}

	public void ResetJump(int player)
	{
		gm.spriteMaster.ButtonSwitch(player - 1, player*2 - 2);
	}

	public void ToggleColl(bool on, int player)
	{
		if(player == 1)
		{
			trP1pgB.GetComponent<Collider2D>().enabled = on;
			trP1cB.GetComponent<Collider2D>().enabled = on;
			p1CollDisabled = !on;
		}
		else
		{
			trP2pgB.GetComponent<Collider2D>().enabled = on;
			trP2cB.GetComponent<Collider2D>().enabled = on;
			p2CollDisabled = !on;
		}
	}

	public void PauseGame()
	{
		// the replay has stopped time and gives it back itself
		if(replayOpen)
		{
			return;
		}
		// A time scale of 0 is the paused state; this call toggles it and shows or hides the game
		// menu to match.
		if(Time.timeScale > 0)
		{
			Time.timeScale = 0;
			gm.gameMenu.SetActive(true);
			gm.inputGameMenu.enabled = true;
		}
		else
		{
			gm.inputGameMenu.HideMenu();
			gm.inputGameMenu.enabled = false;
			Time.timeScale = 1;
		}
	}

	public void OpenReplay()
	{
		// A replay opens only while the game is not paused. replayOpen then makes PauseGame ignore
		// calls until CloseReplay restores time and restarts recording.
		if(gm.globalMaster.canRecord && Time.timeScale > 0)
		{
			replayOpen = true;
			Time.timeScale = 0;
			Everyplay.StopRecording();
			Everyplay.PlayLastRecording();
		}
	}

	public void CloseReplay()
	{
		if(replayOpen)
		{
			replayOpen = false;
			Time.timeScale = 1;
			Everyplay.StartRecording();
		}
	}

	private void GameOver()
	{
		tipOff = true;
		gm.input0P.enabled = false;
		gm.input1P.enabled = false;
		gm.input2P.enabled = false;
		// With this script disabled, Update stops, so neither the clock nor the buzzer counts down
		// after the match.
		enabled = false;
		Everyplay.StopRecording();
		if(players > 0)
		{
			// stats[0] counts games, and stats[1] and stats[2] keep player 1's best score and best
			// steals. They are updated before DetermineIfTeamsAreLocked, which reads them.
			gm.stats[0]++;
			if(score[1] > gm.stats[1])
			{
				gm.stats[1] = score[1];
			}
			if(steals[1] > gm.stats[2])
			{
				gm.stats[2] = steals[1];
			}
			gm.spriteMaster.DetermineIfTeamsAreLocked();
			gm.SavePrefs(0);
		}
		gm.gameOver.SetActive(true);
		gameOverText.text = score[1] + " - " + score[2];
		gm.inputGameMenu.enabled = true;
		if(!gm.globalMaster.paid)
		{
			gm.globalMaster.AdShow();
		}
	}
}
