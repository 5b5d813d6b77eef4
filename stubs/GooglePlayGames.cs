// Stand-in for the Google Play Games plugin (sign-in and saved games), not the plugin itself:
// a sign-in that asks succeeds, a silent one only after one did, and sign-out ends both. Saved games
// are kept in memory by file name; callbacks are called at once.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames() { return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}

	public enum DataSource { ReadCacheOrNetwork }

	public enum ConflictResolutionStrategy { UseLongestPlaytime }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success, AuthenticationError }

	public enum SelectUIStatus { SavedGameSelected, UserClosedUI, AuthenticationError }

	public interface ISavedGameMetadata
	{
		string Filename { get; }
	}

	public class SavedGameMetadataUpdate
	{
		public class Builder
		{
			public Builder WithUpdatedPlayedTime(TimeSpan playedTime) { return this; }
			public Builder WithUpdatedDescription(string description) { return this; }
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
		}
	}

	public interface ISavedGameClient
	{
		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI,
			bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
		void OpenWithAutomaticConflictResolution(string filename, DataSource source,
			ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;
		bool authenticated, remembered;
		readonly SavedGames savedGames;

		PlayGamesPlatform() { savedGames = new SavedGames(this); }

		public static PlayGamesPlatform Instance { get { return instance ??= new PlayGamesPlatform(); } }

		/// <summary>
		/// The configuration is ignored, so saved games work here whether or not EnableSavedGames
		/// was called; the plugin applies the configuration.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

		/// <summary>
		/// This Activate only returns the instance; the plugin's Activate also sets the platform as
		/// Social.Active.
		/// </summary>
		public static PlayGamesPlatform Activate() { return Instance; }

		internal static void Reset() { instance = null; }

		public void Authenticate(Action<bool> callback, bool silent)
		{
			authenticated = !silent || remembered;
			remembered = authenticated;
			callback(authenticated);
		}

		public bool IsAuthenticated() { return authenticated; }

		public void SignOut() { authenticated = remembered = false; }

		public ISavedGameClient SavedGame { get { return savedGames; } }

		class Metadata : ISavedGameMetadata
		{
			public string Filename { get; set; }
		}

		class SavedGames : ISavedGameClient
		{
			readonly PlayGamesPlatform platform;
			readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
			string lastWritten;

			public SavedGames(PlayGamesPlatform platform) { this.platform = platform; }

			// Picks the saved game last written.
			public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI,
				bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
			{
				if (!platform.authenticated) callback(SelectUIStatus.AuthenticationError, null);
				else if (lastWritten == null) callback(SelectUIStatus.UserClosedUI, null);
				else callback(SelectUIStatus.SavedGameSelected, new Metadata { Filename = lastWritten });
			}

			public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
				ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				if (!platform.authenticated)
				{
					callback(SavedGameRequestStatus.AuthenticationError, null);
					return;
				}
				if (!files.ContainsKey(filename)) files[filename] = new byte[0];
				callback(SavedGameRequestStatus.Success, new Metadata { Filename = filename });
			}

			public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
			{
				if (!platform.authenticated) completedCallback(SavedGameRequestStatus.AuthenticationError, null);
				else completedCallback(SavedGameRequestStatus.Success, (byte[])files[metadata.Filename].Clone());
			}

			public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
				Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				if (!platform.authenticated)
				{
					callback(SavedGameRequestStatus.AuthenticationError, null);
					return;
				}
				files[metadata.Filename] = (byte[])updatedBinaryData.Clone();
				lastWritten = metadata.Filename;
				callback(SavedGameRequestStatus.Success, metadata);
			}
		}
	}
}
