/*
 * Sets up one stage entry in a travel list and uses its sibling index as the stage number. A stage
 * unlocks if it is the first one, or if the previous stage's entries in passedLevelsStars yield at
 * least reqCups cups. Once the stage is unlocked, the go button either closes the bottom window
 * for the current stage or switches stage and loads the Home scene. Bars and labels then show the
 * cups and stars earned in this stage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TravelItem : MonoBehaviour {

	public Button goButton;

	public Scrollbar cupsBar;
	public Scrollbar starsBar;
	public Text cupsText;
	public Text starsText;

	public GameObject content;
	public GameObject contentLocked;

	public BotWindowScript botWindow;
	public LevelLoader lvlLoader;

	int currentCups;
	public int reqCups;
	int currentStars;

	bool unlocked = false;

	// Use this for initialization
	void Start () {
		int stageNumber = transform.GetSiblingIndex();
		Debug.Log (DataSaver.instance.passedLevelsStars.Count - 1 +"GEEST");
		if (stageNumber == 0) {
			UnlockThisOne ();
		}
		// The Count check makes sure entry stageNumber - 1 exists before it is read.
		if (stageNumber > 0 && DataSaver.instance.passedLevelsStars.Count >= stageNumber) {
			// Integer division turns levels into whole cups; index 0 is a placeholder. Example: 37
			// entries (36 levels) of the previous stage give 3 cups.
			int tmpCups = (DataSaver.instance.passedLevelsStars [stageNumber - 1].Count - 1) / 12;
			Debug.Log ("PreviousStars:" + tmpCups);
			if (tmpCups >= reqCups) {
				UnlockThisOne ();
			}
		}
		if (unlocked) {
			if (stageNumber == DataSaver.instance.currentStage) {
				// Each lambda captures this call's own stageNumber, so every button acts on its
				// own stage.
				goButton.onClick.AddListener (() => {
					botWindow.closeWindow ();
				});
			} else {
				goButton.onClick.AddListener (() => {
					GoToStage(stageNumber);
				});
			}

			// The integer division happens before the float cast, so only whole cups count, and
			// reqCups must be nonzero.
			cupsBar.size = (float)((DataSaver.instance.passedLevelsStars [stageNumber].Count-1) / 12) / reqCups;
			cupsText.text = ((DataSaver.instance.passedLevelsStars [stageNumber].Count-1) / 12).ToString () + "/" + reqCups.ToString ();

			float tmpStar = 0f;
			// Sums entries from index 1 to Count-1, skipping the placeholder at index 0.
			for (int j = 1; j < DataSaver.instance.passedLevelsStars [stageNumber].Count; j++) {
				tmpStar += DataSaver.instance.passedLevelsStars [stageNumber] [j];
			}
			// The star maximum is reqCups times 12 levels times 3 stars. Example: reqCups 2 gives
			// 72.
			starsText.text = tmpStar.ToString () + "/" + reqCups * 12 * 3;
			starsBar.size = tmpStar / (reqCups * 12 * 3);
		}
		
	}

	void UnlockThisOne (){
		// When this stage is the next one missing from the list, empty star and skill lists are
		// appended so that passedLevelsStars[stageNumber] exists when Start reads it.
		if (DataSaver.instance.passedLevelsStars.Count == transform.GetSiblingIndex()) {
			DataSaver.instance.passedLevelsStars.Add (new List<int> (0));
			DataSaver.instance.passedLevelsSkillLevel.Add (new List<int> (0));
		}
		goButton.interactable = true;
		contentLocked.SetActive (false);
		content.SetActive (true);
		unlocked = true;
	}
	
	public void GoToStage(int stageNumber) {
		DataSaver.instance.currentStage = stageNumber;
		lvlLoader.LoadMyLevel ("Home");
	}
}
