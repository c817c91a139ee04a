/*
 * Applies the saved audio choice to the mixer by picking one of four snapshots from the two flags
 * in DataSaver.instance.audioBools. Flag 0 picks the music half of the snapshot name and flag 1
 * picks the sounds half, with false meaning On. Start does this once, then plays the main camera's
 * AudioSource. CheckAgain repeats only the snapshot choice.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioDisabler : MonoBehaviour {
	private AudioSource MyAudio;
	public AudioMixerGroup MusicGroup;
	public AudioMixerSnapshot MusicOnAndSoundsOn;
	public AudioMixerSnapshot MusicOnAndSoundsOff;
	public AudioMixerSnapshot MusicOffAndSoundsOn;
	public AudioMixerSnapshot MusicOffAndSoundsOff;

	void Start () {
		Time.timeScale = 1;
		if (DataSaver.instance.audioBools != null) {

			
			
				if (DataSaver.instance.audioBools [0] == false && DataSaver.instance.audioBools [1] == false) {
					// A transition time of zero switches the mixer to the snapshot at once.
					MusicOnAndSoundsOn.TransitionTo (0.0f); 
				}
				if (DataSaver.instance.audioBools [0] == false && DataSaver.instance.audioBools [1] == true) {
					MusicOnAndSoundsOff.TransitionTo (0.0f);
				}
				if (DataSaver.instance.audioBools [0] == true && DataSaver.instance.audioBools [1] == false) {
					MusicOffAndSoundsOn.TransitionTo (0.0f);
				}
				if (DataSaver.instance.audioBools [0] == true && DataSaver.instance.audioBools [1] == true) {
					MusicOffAndSoundsOff.TransitionTo (0.0f);
				}
			Camera.main.GetComponent<AudioSource> ().Play ();
		}
	}

	/// <summary>
	/// Unlike Start, this indexes audioBools without a null check and does not play the camera's
	/// audio again.
	/// </summary>
	public void CheckAgain () {
		if (DataSaver.instance.audioBools [0] == false && DataSaver.instance.audioBools [1] == false) {
			MusicOnAndSoundsOn.TransitionTo (0.0f); 
		}
		if (DataSaver.instance.audioBools [0] == false && DataSaver.instance.audioBools [1] == true) {
			MusicOnAndSoundsOff.TransitionTo (0.0f);
		}
		if (DataSaver.instance.audioBools [0] == true && DataSaver.instance.audioBools [1] == false) {
			MusicOffAndSoundsOn.TransitionTo (0.0f);
		}
		if (DataSaver.instance.audioBools [0] == true && DataSaver.instance.audioBools [1] == true) {
			MusicOffAndSoundsOff.TransitionTo (0.0f);
		}
	}
}
