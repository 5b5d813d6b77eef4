/*
 * Persists across scene loads and, once playFadeOut is set, plays its Animator on the next loaded
 * level and deactivates itself 0.1 seconds later; the flag then resets.
 */
using UnityEngine;
using System.Collections;

public class SplashFadeOut : MonoBehaviour {

	public bool playFadeOut;
	private Animator anim;

	void Awake()
	{
		DontDestroyOnLoad(this);
		anim = GetComponent<Animator>();
	}

	void OnLevelWasLoaded(int level)
	{
		if(playFadeOut)
		{
			StartCoroutine(PlayFadeOut());
			playFadeOut = false;
		}
	}

	IEnumerator PlayFadeOut()
	{
		anim.Play(0);
		yield return new WaitForSeconds(0.1f);
		gameObject.SetActive(false);
	}
}
