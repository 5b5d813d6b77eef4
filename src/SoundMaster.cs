/*
 * Plays a clip by index from soundEffects through this object's AudioSource, and only while
 * soundOn is true.
 */
using UnityEngine;

public class SoundMaster : MonoBehaviour
{
	public bool soundOn;
	public AudioClip[] soundEffects;
	private AudioSource source;

	void Awake()
	{
		source = GetComponent<AudioSource>();
	}

	public void PlaySoundEffect(int effect)
	{
		if(soundOn)
		{
			source.PlayOneShot(soundEffects[effect]);
		}
	}
}
