/*
 * Keeps settings, ad pacing and online ranking stats in an object that survives scene loads. Start
 * configures Google Play Games with saved games and tries a silent sign-in. mpStats[0] holds the
 * rating and mpStats[3] the best rating reached. Saving and loading share one asynchronous path: a
 * flag set by SaveMPPrefs or LoadMPPrefs decides whether OpenSavedGame's callback writes or reads
 * the 8-byte record.
 */
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using System;
using System.Collections.Generic;

public partial class GlobalMaster : MonoBehaviour{
	
	public AdMob adMob;
	public bool paid;
	/// <summary>
	/// Ad pacing counter, capped at 2, that AdRequest raises at most once per 15 seconds.
	/// </summary>
	public int adCount;
	private bool adLoaded;
	/// <summary>
	/// Name of the single saved game used for both reading and writing stats.
	/// </summary>
	private string mpSave = "mpStats";
	private float lastAdCountTime;
	private float lastAdShowTime;
	public float musicVolume;
	public bool soundOn;
	public bool comingFromMP;
	/// <summary>
	/// Pre-game rating kept so SetFinalRating computes from it rather than from the provisional
	/// loss rating.
	/// </summary>
	private int originalRating;
	private int oppRating;
	public int[] mpStats;
	
	/// <summary>
	/// savingStats selects write or read in OnSavedGameOpened. reloadStats selects whether a
	/// successful write is followed by a read.
	/// </summary>
	private bool savingStats;
	private bool reloadStats;
	private float saveMultiplier = 1.5f;
	/// <summary>
	/// Capacity 8 matches the record: four UInt16 values.
	/// </summary>
	private List<byte> saveBytes;
	public int[] myMPTeamInfo;
	
	public bool canRecord;
	
	void Awake()
	{
		adMob = GetComponent<AdMob>();
		DontDestroyOnLoad(this);
		saveBytes = new List<byte>(8);
	}
	
	//Google Play Game Connect::::::::::::::::::::::::::::::::::::::::::::::::::::
	
	void Start() {
		// With lastAdCountTime at -15, the first AdRequest after launch finds more than 15 s
		// elapsed, raises adCount from 1 to 2 and requests an interstitial.
		if(!paid)
		{
			lastAdShowTime = 0;
			lastAdCountTime = -15;
			adCount = 1;
		}
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
		MultiplayerController.Instance.TrySilentSignIn();
		Everyplay.SetLowMemoryDevice(true);
		Everyplay.SetMaxRecordingMinutesLength(1);
	}
	
	public void AdRequest(){
		if(Time.time - lastAdCountTime > 15)
		{
			adCount++;
			lastAdCountTime = Time.time;
		}
		
		// Once adCount reaches 2 it stays there, and adLoaded limits it to one request until
		// AdShow clears it.
		if(adCount >= 2)
		{
			adCount = 2;
			if(!adLoaded)
			{
				adMob.RequestInterstitial();
				adLoaded = true;
			}
		}
	}
	
	public void AdShow(){
		// Shows only when a request is pending and at least 30 s have passed since the last show.
		// Resetting adCount to 0 then requires two more spaced AdRequest calls.
		if(adCount >= 2 && Time.time - lastAdShowTime > 30)
		{
			adCount = 0;
			adLoaded = false;
			lastAdShowTime = Time.time;
			adMob.ShowInterstitial();	
		}
	}
	
	//King of the Hill ranking methods
	public void SetTempRating(int opponentRating){
		// booked as a loss until SetFinalRating, so a game left unfinished counts lost
		originalRating = mpStats[0];
		oppRating = opponentRating;
		mpStats[0] = CalculateNewRating(originalRating, oppRating, 0);
		// mpStats[2] goes up here and back down in SetFinalRating, so it stays raised only for a
		// game that never finishes.
		mpStats[2]++;
		SaveMPPrefs(false);
	}
	
	public void SetFinalRating(){
		mpStats[0] = CalculateNewRating(originalRating, oppRating, 1);
		mpStats[1]++;
		mpStats[2]--;
		// mpStats[3] tracks the highest rating reached.
		if(mpStats[3] < mpStats[0])
		{
			mpStats[3] = mpStats[0];
		}
		SaveMPPrefs(true);
	}
	
	// Elo, K 32: winOrLoss 1 a win, 0 a loss
	public int CalculateNewRating(int rating1, int rating2, int winOrLoss){
		// Example: 1200 against 1200 gives an expected score of 0.5, so a win yields 1216 and a
		// loss 1184.
		float expected = 1f / (1f + Mathf.Pow(10f, (rating2 - rating1) / 400f));
		return Mathf.RoundToInt(rating1 + 32 * (winOrLoss - expected));
	}
	
	public void SetMyMPTeamInfo(int team, int pgFace, int cFace)
	{
		myMPTeamInfo[0] = team;
		myMPTeamInfo[1] = pgFace;
		myMPTeamInfo[2] = cFace;
	}
	
	public void SaveMPPrefs(bool finalSave)
	{
		savingStats = true;
		// Provisional saves (false) are re-read after writing; the final save is not.
		reloadStats = !finalSave;
		OpenSavedGame(mpSave);
	}
	
	public void LoadMPPrefs()
	{
		savingStats = false;
		OpenSavedGame(mpSave);
	}
	
	public void SaveAndReloadMPPrefs()
	{
		SaveMPPrefs(false);
	}
	
	public void ShowSelectUI()
	{
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.ShowSelectSavedGameUI("Online Statistics",
		                                      1,
		                                      false,
		                                      true,
		                                      OnSavedGameSelected);
	}
	
	public void OnSavedGameSelected(SelectUIStatus status, ISavedGameMetadata game)
	{
		if(status == SelectUIStatus.SavedGameSelected)
		{
			savingStats = false;
			OpenSavedGame(game.Filename);
		}
	}
	
	public void OpenSavedGame(string filename)
	{
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		// Conflicts keep the copy with the longest played time. SaveGame sets that time from
		// mpStats[1], so the copy with the larger mpStats[1] wins.
		savedGameClient.OpenWithAutomaticConflictResolution(filename,
		                                                    DataSource.ReadCacheOrNetwork,
		                                                    ConflictResolutionStrategy.UseLongestPlaytime,
		                                                    OnSavedGameOpened);
	}
	
	public void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if(status == SavedGameRequestStatus.Success)
		{
			if(savingStats)
			{
				saveBytes.Clear();
				// A negative rating, such as -1 after signing out, is saved as 1200. Each field is
				// clamped to 0 through 65535 and written as two bytes in BitConverter's order, the
				// same order SavedGameLoaded reads.
				if(mpStats[0] < 0)
				{
					saveBytes.AddRange(BitConverter.GetBytes((UInt16)1200));
				}
				else
				{
					saveBytes.AddRange(BitConverter.GetBytes((UInt16)Mathf.Clamp(mpStats[0],0,65535)));
				}
				saveBytes.AddRange(BitConverter.GetBytes((UInt16)Mathf.Clamp(mpStats[1],0,65535)));
				saveBytes.AddRange(BitConverter.GetBytes((UInt16)Mathf.Clamp(mpStats[2],0,65535)));
				saveBytes.AddRange(BitConverter.GetBytes((UInt16)Mathf.Clamp(mpStats[3],0,65535)));
				
				byte[] data = saveBytes.ToArray();
				// Played time is (mpStats[1] + 1.5) × 2 seconds, rounded: 10 gives 23 s.
				SaveGame(game, data, TimeSpan.FromSeconds( Mathf.Clamp(Mathf.RoundToInt((mpStats[1] + saveMultiplier) * 2),0,Mathf.Infinity) ));
			}
			else
			{
				LoadGameData(game);
			}
		}
		else
		{
			// handle error
		}
	}
	
	private void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime)
	{
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		
		SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
		builder = builder
			.WithUpdatedPlayedTime(totalPlaytime)
			.WithUpdatedDescription("Saved: " + DateTime.Now);
		SavedGameMetadataUpdate updatedMetadata = builder.Build();
		
		savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
	}
	
	private void LoadGameData(ISavedGameMetadata game)
	{
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.ReadBinaryData(game, SavedGameLoaded);
	}
	
	public void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if(status == SavedGameRequestStatus.Success)
		{
			if(reloadStats)
			{
				LoadMPPrefs();
			}
		}
		else
		{
			// handle error
		}
	}
	
	public void SavedGameLoaded(SavedGameRequestStatus status, byte[] data)
	{
		if(status == SavedGameRequestStatus.Success)
		{
			// Any other length, such as an empty new save, writes the current stats and then reads
			// them back.
			if(data.Length == 8)
			{
				// If local mpStats[1] or mpStats[2] exceeds the stored value, the local stats are
				// written instead of loaded. SetMPStats below then shows the local values.
				if(mpStats[1] > BitConverter.ToUInt16(data,2) || mpStats[2] > BitConverter.ToUInt16(data,4))
				{
					SaveMPPrefs(true);
				}
				else
				{
					mpStats[0] = BitConverter.ToUInt16(data,0);
					mpStats[1] = BitConverter.ToUInt16(data,2);
					mpStats[2] = BitConverter.ToUInt16(data,4);
					mpStats[3] = BitConverter.ToUInt16(data,6);
				}
				MultiplayerController.Instance.gmListener.SetMPStats();
			}		
			else
			{
				SaveAndReloadMPPrefs();
			}
		}
		else
		{
			// handle error
		}
	}
}
