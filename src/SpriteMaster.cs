/*
 * Picks the sprites shown for teams and buttons. Jerseys come two per team (home at team*2, road
 * at team*2+1), and teamPGHead and teamCHead choose each team's heads. ShowTeam writes these to
 * objects named by a prefix plus Jersey, PG or C. The class also works out locked teams from
 * GameMaster's teamSkill and stats. It remembers the team last shown in each menu, so -1 redraws
 * that team.
 */
using UnityEngine;

public class SpriteMaster : MonoBehaviour
{
	private GameMaster gm;
	public int[] teamPGHead = new int[30];
	public int[] teamCHead = new int[30];
	public bool[] teamLocked = new bool[30];
	public Animator blackOut;
	public MeshRenderer actionText;
	public SpriteRenderer[] button;
	public Sprite[] buttonSprites;
	public Sprite[] heads;
	public Sprite[] jerseys;
	private int[] menuTeam = {10, 4};
	private int custTeam = 10;
	// most points or most steals that open the teams of skill 4, 5 and 6
	private int[] unlockPoints = {30, 60, 80};
	private int[] unlockSteals = {6, 12, 20};

	void Awake()
	{
		gm = GetComponent<GameMaster>();
		blackOut = GameObject.Find("BlackOut").GetComponent<Animator>();
		actionText = GameObject.Find("ActionText").GetComponent<MeshRenderer>();
		ResetCustPlayers();
	}

	public void ResetCustPlayers()
	{
		for(int i = 0;i<teamPGHead.Length;i++)
		{
			// Team i starts with heads 2i and 2i+1, so team 10 has heads 20 and 21.
			teamPGHead[i] = i*2;
			teamCHead[i] = i*2 + 1;
		}
	}

	public void DetermineIfTeamsAreLocked()
	{
		for(int i = 0;i<teamLocked.Length;i++)
		{
			// A skill of 5 gives level 1, so the team stays locked while the best points are below
			// 60 and the best steals below 12; reaching either limit unlocks it. A skill below 4
			// is never locked.
			int level = gm.teamSkill[i] - 4;
			teamLocked[i] = level >= 0 && gm.stats[1] < unlockPoints[level] && gm.stats[2] < unlockSteals[level];
		}
	}

	public void CheckIfLocked(int team, int player)
	{
		GameObject.Find(player == 0 ? "P1MenuLock" : "P2MenuLock").SetActive(teamLocked[team]);
	}

	public void CheckIfLockedCust(int team)
	{
		GameObject.Find("CustLock").SetActive(teamLocked[team]);
	}

	public void ButtonSwitch(int b, int s)
	{
		button[b].sprite = buttonSprites[s];
	}

	// a team of -1 is the one shown now
	public void SetMenuTeamSprites(int team, int player, bool road)
	{
		if(team == -1)
		{
			team = menuTeam[player];
		}
		menuTeam[player] = team;
		ShowTeam(player == 0 ? "P1Menu" : "P2Menu", jerseys[team*2 + (road ? 1 : 0)], teamPGHead[team], teamCHead[team]);
		CheckIfLocked(team, player);
	}

	public void SetCustTeamSprites(int team)
	{
		if(team == -1)
		{
			team = custTeam;
		}
		custTeam = team;
		ShowTeam("Cust", jerseys[team*2], teamPGHead[team], teamCHead[team]);
		CheckIfLockedCust(team);
	}

	public void SetMPTeamSprites(int team)
	{
		int[] info = gm.globalMaster.myMPTeamInfo;
		if(team == -1)
		{
			team = info[0];
		}
		// info[0] is the team, and info[1] and info[2] are the PG and C head indexes.
		ShowTeam("MP", jerseys[team*2], info[1], info[2]);
	}

	public void RandomIntro()
	{
		SetSprite("IntroP1Jersey", jerseys[Random.Range(0,30)*2]);
		SetSprite("IntroP2Jersey", jerseys[Random.Range(0,30)*2]);
	}

	// type 0 is the PG, 1 the C
	public void CustFaceSwitch(int type, int team)
	{
		if(type == 0)
		{
			// The head index wraps around: with 60 heads, 59 goes to 0.
			teamPGHead[team] = (teamPGHead[team] + 1) % heads.Length;
		}
		else
		{
			teamCHead[team] = (teamCHead[team] + 1) % heads.Length;
		}
		SetCustTeamSprites(team);
	}

	public void CustTeamInfoSwitch(int team)
	{
		SetCustTeamSprites(team);
	}

	private void ShowTeam(string prefix, Sprite jersey, int pgHead, int cHead)
	{
		SetSprite(prefix + "Jersey", jersey);
		SetSprite(prefix + "PG", heads[pgHead]);
		SetSprite(prefix + "C", heads[cHead]);
	}

	private void SetSprite(string objectName, Sprite sprite)
	{
		GameObject.Find(objectName).GetComponent<SpriteRenderer>().sprite = sprite;
	}
}
