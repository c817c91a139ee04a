/*
 * Raises the pitch on each of the first three calls, using 0.25, 0.35 and then 0.4. Every later
 * call keeps 0.4 while soundsPlayed keeps counting up.
 */
using UnityEngine;

public class SoundSplashManager : MonoBehaviour
{

	private int soundsPlayed;

	public void PlaySound(AudioClip myClip)
	{
		if (soundsPlayed == 0)
		{
			GetComponent<AudioSource>().pitch = 0.25f;
		}
		if (soundsPlayed == 1)
		{
			GetComponent<AudioSource>().pitch = 0.35f;
		}
		if (soundsPlayed == 2)
		{
			GetComponent<AudioSource>().pitch = 0.4f;
		}
		this.soundsPlayed++;
		GetComponent<AudioSource>().clip = myClip;
		GetComponent<AudioSource>().Play();
	}
}
