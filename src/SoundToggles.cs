using UnityEngine;

/// <summary>
/// The settings window's toggles: index 0 is music and 1 is sounds, as in DataSaver.audioBools.
/// Each tap flips the saved switch, saves it and re-applies the mixer snapshot.
/// </summary>
public class SoundToggles : MonoBehaviour {
	public AudioDisabler audioDisabler;

	public void Toggle (int index) {
		DataSaver.instance.audioBools [index] = !DataSaver.instance.audioBools [index];
		DataSaver.instance.SaveData ();
		audioDisabler.CheckAgain ();
	}
}
