/*
 * Checks each physics step whether the ball, or the player holding it, has left the court, and
 * tells gm.controls when it has. The check uses the ball's own position when bBallPoss is 0, or
 * the holder's transform when it is 1 to 4, against a half-width of 6.8, widened to 8 when gm.bg
 * is 1. Hoop triggers call ScorePoint when a loose, falling ball is above 3.4 and is neither
 * grabbed nor shielded by safeFromOwnGoal. Player contacts record lastPoss and lastShot and slow
 * the ball, and hard hits play a sound.
 */
using UnityEngine;

public class BasketBall : MonoBehaviour {

	/// <summary>
	/// Found by the name "GameMaster" in Awake; if no such object exists, the GetComponent call
	/// there throws, and every later handler depends on gm.controls.
	/// </summary>
	private GameMaster gm;

	private Transform tr;
	private Rigidbody2D rb;

	private Transform p1Rim;
	private Transform p2Rim;
	/// <summary>
	/// The four player transforms are compared with the parent of whatever the ball collides with,
	/// so each player's colliders must be direct children of these objects.
	/// </summary>
	private Transform p1PG;
	private Transform p1C;
	private Transform p2PG;
	private Transform p2C;

	/// <summary>
	/// Compared by reference with the trigger collider in OnTriggerEnter2D and OnTriggerStay2D to
	/// tell which hoop was entered.
	/// </summary>
	private CircleCollider2D p1GoalControl;
	private CircleCollider2D p2GoalControl;

	void Awake()
	{
		gm = GameObject.Find("GameMaster").GetComponent<GameMaster>();

		tr = transform;
		rb = GetComponent<Rigidbody2D>();

		p1Rim = GameObject.Find ("P1Rim").transform;
		p2Rim = GameObject.Find ("P2Rim").transform;
		p1PG = GameObject.Find("P1PG").transform;
		p1C = GameObject.Find("P1C").transform;
		p2PG = GameObject.Find("P2PG").transform;
		p2C = GameObject.Find("P2C").transform;

		p1GoalControl = GameObject.Find("P1GoalControl").GetComponent<CircleCollider2D>();
		p2GoalControl = GameObject.Find("P2GoalControl").GetComponent<CircleCollider2D>();
	}

	/// <summary>
	/// Any bBallPoss value other than 0 to 4 skips the bounds check. OutOfBounds is called on every
	/// fixed step for as long as the tested position stays outside the limits.
	/// </summary>
	void FixedUpdate()
	{
		if(!gm.controls.tipOff)
		{
			if (gm.controls.bBallPoss == 0)
			{
				// Example: a loose ball at x = 7.0 is out (7.0 > 6.8) unless gm.bg is 1, where it
				// stays in bounds because 7.0 < 8.
				if(gm.bg != 1)
				{
					if(tr.position.x < -6.8f || tr.position.x > 6.8f)
					{
						gm.controls.OutOfBounds();
					}
				}
				else
				{
					if(tr.position.x < -8f || tr.position.x > 8f)
					{
						gm.controls.OutOfBounds();
					}
				}
			}
			else if (gm.controls.bBallPoss == 1)
			{
				if(gm.bg != 1)
				{
					if(gm.controls.trP1pgB.position.x < -6.8f || gm.controls.trP1pgB.position.x > 6.8f)
					{
						gm.controls.OutOfBounds();
					}
				}
				else
				{
					if(gm.controls.trP1pgB.position.x < -8f || gm.controls.trP1pgB.position.x > 8f)
					{
						gm.controls.OutOfBounds();
					}
				}
			}
			else if (gm.controls.bBallPoss == 2)
			{
				if(gm.bg != 1)
				{
					if(gm.controls.trP1cB.position.x < -6.8f || gm.controls.trP1cB.position.x > 6.8f)
					{
						gm.controls.OutOfBounds();
					}
				}
				else
				{
					if(gm.controls.trP1cB.position.x < -8f || gm.controls.trP1cB.position.x > 8f)
					{
						gm.controls.OutOfBounds();
					}
				}
			}
			else if (gm.controls.bBallPoss == 3)
			{
				if(gm.bg != 1)
				{
					if(gm.controls.trP2pgB.position.x < -6.8f || gm.controls.trP2pgB.position.x > 6.8f)
					{
						gm.controls.OutOfBounds();
					}
				}
				else
				{
					if(gm.controls.trP2pgB.position.x < -8f || gm.controls.trP2pgB.position.x > 8f)
					{
						gm.controls.OutOfBounds();
					}
				}
			}
			else if (gm.controls.bBallPoss == 4)
			{
				if(gm.bg != 1)
				{
					if(gm.controls.trP2cB.position.x < -6.8f || gm.controls.trP2cB.position.x > 6.8f)
					{
						gm.controls.OutOfBounds();
					}
				}
				else
				{
					if(gm.controls.trP2cB.position.x < -8f || gm.controls.trP2cB.position.x > 8f)
					{
						gm.controls.OutOfBounds();
					}
				}
			}
		}
		else // tipOff
		{
			// During a tip-off no out-of-bounds call is made. A pending buzzer beater is only
			// cancelled once the ball passes ±6.8, whatever gm.bg is, or drops below y = 2.
			if(gm.controls.buzzerBeater)
			{
				if(tr.position.x < -6.8f || tr.position.x > 6.8f)
				{
					gm.controls.buzzerBeater = false;
				}
				// If bball hits ground, can no longer be buzzer beater
				else if(tr.position.y < 2f)
				{
					gm.controls.buzzerBeater = false;
				}
			}
		}

	}

	/// <summary>
	/// Entering P1's goal trigger credits ScorePoint with 2, and entering P2's credits it with 1.
	/// The Stay handler repeats these checks, so a ball that entered while still rising can score
	/// once it starts to fall inside the trigger.
	/// </summary>
	void OnTriggerEnter2D(Collider2D coll)
	{
		// P1's Hoop
		if (coll == p1GoalControl)
		{
			// Scoring is blocked during a tip-off unless a buzzer beater is pending. In that case
			// ScorePoint gets true as its second argument and the flag is cleared, so the bonus
			// applies to one basket.
			if(!gm.controls.tipOff || gm.controls.buzzerBeater)
			{
				if(gm.controls.bBallPoss == 0)
				{
					// check bball velocity is moving downward
					if(rb.velocity.y < 0f)
					{
						// A safeFromOwnGoal value of 1 blocks this hoop and 2 blocks P2's; any
						// player touch resets it to 0 in OnCollisionEnter2D.
						if(gm.controls.safeFromOwnGoal != 1)
						{
							if(!gm.controls.bBallBeingGrabbed)
							{
								// if bball haven't cleared bottom of backboard:
								if(tr.position.y > 3.4f)
								{
									if(gm.controls.buzzerBeater)
									{
										gm.controls.ScorePoint(2,true,false);
										gm.controls.buzzerBeater = false;
									}
									else
									{
										gm.controls.ScorePoint(2,false,false);
									}
									// Example: a velocity of (0, -6) becomes (0, -0.2).
									rb.velocity /= 30f; // slow bball to simulate dropping through net
								}
							}
						}
					}
				}
			}
		}
		// P2's Hoop
		else if (coll == p2GoalControl)
		{
			if(!gm.controls.tipOff || gm.controls.buzzerBeater)
			{
				if(gm.controls.bBallPoss == 0)
				{
					// check bball velocity is moving downward
					if(rb.velocity.y < 0f)
					{
						if(gm.controls.safeFromOwnGoal != 2)
						{
							if(!gm.controls.bBallBeingGrabbed)
							{
								// if bball haven't cleared bottom of backboard:
								if(tr.position.y > 3.4f)
								{
									if(gm.controls.buzzerBeater)
									{
										gm.controls.ScorePoint(1,true,false);
										gm.controls.buzzerBeater = false;
									}
									else
									{
										gm.controls.ScorePoint(1,false,false);
									}
									rb.velocity /= 30f; // slow bball to simulate dropping through net
								}
							}
						}
					}
				}
			}
		}
	}

	void OnTriggerStay2D(Collider2D coll)
	{	
		// P1's Hoop
		if (coll == p1GoalControl)
		{
			// Same conditions and effects as the P1 branch of OnTriggerEnter2D, evaluated on every
			// step the ball stays inside the trigger.
			if(!gm.controls.tipOff || gm.controls.buzzerBeater)
			{
				if(gm.controls.bBallPoss == 0)
				{
					// check bball velocity is moving downward
					if(rb.velocity.y < 0f)
					{
						if(gm.controls.safeFromOwnGoal != 1)
						{
							if(!gm.controls.bBallBeingGrabbed)
							{
								// if bball haven't cleared bottom of backboard:
								if(tr.position.y > 3.4f)
								{
									if(gm.controls.buzzerBeater)
									{
										gm.controls.ScorePoint(2,true,false);
										gm.controls.buzzerBeater = false;
									}
									else
									{
										gm.controls.ScorePoint(2,false,false);
									}
									rb.velocity /= 30f; // slow bball to simulate dropping through net
								}
							}
						}
					}
				}
			}
		}
		// P2's Hoop
		else if (coll == p2GoalControl)
		{
			if(!gm.controls.tipOff || gm.controls.buzzerBeater)
			{
				if(gm.controls.bBallPoss == 0)
				{
					// check bball velocity is moving downward
					if(rb.velocity.y < 0f)
					{
						if(gm.controls.safeFromOwnGoal != 2)
						{
							if(!gm.controls.bBallBeingGrabbed)
							{
								// if bball haven't cleared bottom of backboard:
								if(tr.position.y > 3.4f)
								{
									if(gm.controls.buzzerBeater)
									{
										gm.controls.ScorePoint(1,true,false);
										gm.controls.buzzerBeater = false;
									}
									else
									{
										gm.controls.ScorePoint(1,false,false);
									}
									rb.velocity /= 30f; // slow bball to simulate dropping through net
								}
							}
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// Any collision, with a player or with scenery, first re-enables whichever player's collisions
	/// are disabled through ToggleColl(true, n).
	/// </summary>
	void OnCollisionEnter2D(Collision2D coll)
	{
		if(gm.controls.p1CollDisabled)
		{
			gm.controls.ToggleColl(true,1);
		}

		if(gm.controls.p2CollDisabled)
		{
			gm.controls.ToggleColl(true,2);
		}

		// If Bball Hits P1's Point Guard
		if (coll.transform.parent == p1PG)
		{
			if(gm.controls.safeFromOwnGoal != 0)
			{
				gm.controls.safeFromOwnGoal = 0;
			}

			// Check if shooting over backboard; Extra Bank
			if(gm.controls.trP1pgB.position.x > 0 && gm.controls.flipSides > 0 ||
			   gm.controls.trP1pgB.position.x < 0 && gm.controls.flipSides < 0)
				gm.controls.lastShot = 3;
			else
				gm.controls.lastShot = 2;

			// lastShot becomes 3 when a P1 player is at x > 0 with flipSides > 0, or at x < 0 with
			// flipSides < 0; otherwise it is 2, and the P2 branches use mirrored signs. Dividing
			// by 1.6 cuts a speed of 8 to 5. lastPoss uses the same 1 to 4 numbering as bBallPoss.
			rb.velocity /= 1.6f;

			gm.controls.lastPoss = 1;
		}
		// If Bball Hits P1's Center
		else if(coll.transform.parent == p1C)
		{
			if(gm.controls.safeFromOwnGoal != 0)
			{
				gm.controls.safeFromOwnGoal = 0;
			}
			
			// Check if shooting over backboard; Extra Bank
			if(gm.controls.trP1cB.position.x > 0 && gm.controls.flipSides > 0 ||
			   gm.controls.trP1cB.position.x < 0 && gm.controls.flipSides < 0)
				gm.controls.lastShot = 3;
			else
				gm.controls.lastShot = 2;

			rb.velocity /= 1.6f;

			gm.controls.lastPoss = 2;
		}
		// If Bball Hits P2's Point Guard
		else if (coll.transform.parent == p2PG)
		{
			if(gm.controls.safeFromOwnGoal != 0)
			{
				gm.controls.safeFromOwnGoal = 0;
			}
			
			// Check if shooting over backboard; Extra Bank
			if(gm.controls.trP2pgB.position.x < 0 && gm.controls.flipSides > 0 ||
			   gm.controls.trP2pgB.position.x > 0 && gm.controls.flipSides < 0)
				gm.controls.lastShot = 3;
			else
				gm.controls.lastShot = 2;

			rb.velocity /= 1.6f;

			gm.controls.lastPoss = 3;
		}
		// If Bball Hits P2's Center
		else if(coll.transform.parent == p2C)
		{
			if(gm.controls.safeFromOwnGoal != 0)
			{
				gm.controls.safeFromOwnGoal = 0;
			}
			
			// Check if shooting over backboard; Extra Bank
			if(gm.controls.trP2cB.position.x < 0 && gm.controls.flipSides > 0 ||
			   gm.controls.trP2cB.position.x > 0 && gm.controls.flipSides < 0)
				gm.controls.lastShot = 3;
			else
				gm.controls.lastShot = 2;

			rb.velocity /= 1.6f;

			gm.controls.lastPoss = 4;
		}
		// Bball Bounceoff Rim
		else if(coll.transform == p1Rim || coll.transform == p2Rim)
		{
			// A squared relative speed above 20 means a speed above about 4.47. Other surfaces
			// need more than 30, about 5.48, before sound effect 3 plays.
			if(coll.relativeVelocity.sqrMagnitude > 20)
			{
				gm.soundMaster.PlaySoundEffect(3);
			}
		}
		// DEFAULT
		else
		{
			if(coll.relativeVelocity.sqrMagnitude > 30)
			{
				gm.soundMaster.PlaySoundEffect(3);
			}
		}
	}
}
