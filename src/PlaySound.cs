/*
 * Plays the AudioSource at index source; an index outside the array throws.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour {

	public AudioSource[] audioSource;

	public void PlayTheSound(int source)
	{
		audioSource[source].Play();
	}
}
