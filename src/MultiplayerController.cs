/*
 * A lazily created singleton that wraps Google Play Games sign-in and passes each result to
 * gmListener when one is set. SignOut reports false to the listener, just as a failed sign-in
 * does.
 */
using GooglePlayGames;

public class MultiplayerController
{
	private static MultiplayerController instance;
	public GameMasterListener gmListener;

	public static MultiplayerController Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new MultiplayerController();
			}
			return instance;
		}
	}

	public bool IsAuthenticated()
	{
		return PlayGamesPlatform.Instance.IsAuthenticated();
	}

	public void TrySilentSignIn()
	{
		PlayGamesPlatform.Instance.Authenticate(SignedIn, true);
	}

	public void SignIn()
	{
		PlayGamesPlatform.Instance.Authenticate(SignedIn, false);
	}

	public void SignOut()
	{
		PlayGamesPlatform.Instance.SignOut();
		SignedIn(false);
	}

	private void SignedIn(bool success)
	{
		if(gmListener != null)
		{
			gmListener.GPLoggedIn(success);
		}
	}
}
