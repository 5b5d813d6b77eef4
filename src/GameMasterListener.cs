/// <summary>
/// Receiver for sign-in results from MultiplayerController and for refreshing multiplayer stats.
/// </summary>
public interface GameMasterListener
{
	void SetMPStats();
	void GPLoggedIn(bool loggedIn);
}
