using UnityEngine;

/// <summary>
/// A tier's level music and completion sound, played through the AudioSource beside it. One prefab per tier.
/// </summary>
public class TierSoundBank : MonoBehaviour
{
	public AudioClip levelMusic;
	public AudioClip levelCompleted;

	public void LevelStarted()
	{
		audio.clip = levelMusic;
		audio.Play();
	}

	public void LevelCompleted()
	{
		audio.Stop();
		audio.PlayOneShot(levelCompleted);
	}
}
