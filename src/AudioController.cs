/*
 * Starts the room's looping sounds at the saved effects volume, and plays one-shot effects through
 * a static instance set on Awake, the most recent one.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

	[Tooltip("0 click; 1 done; 13 wrong")]
	public AudioClip[] defaultEffects;
	[Tooltip("0 force field")]
	public AudioSource[] roomEffects;

	static AudioController instance;
	AudioSource effectsSource;

	void Awake ()
	{
		instance = this;
		effectsSource = GetComponent<AudioSource> ();
	}

	void Start ()
	{
		foreach (AudioSource roomEffect in roomEffects) {
			roomEffect.volume = Config.VolumeEffects;
			roomEffect.Play ();
		}
	}

	public static void PlayDefaultEffect (int id)
	{
		// The volume is read on each call, so a changed setting applies to the next effect.
		instance.effectsSource.PlayOneShot (instance.defaultEffects [id], Config.VolumeEffects);
	}

	public static void StopRoomEffect (int id)
	{
		instance.roomEffects [id].Stop ();
	}
}
