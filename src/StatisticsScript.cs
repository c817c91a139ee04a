/*
 * Fills a statistics panel from the DataSaver singleton each time the object is enabled. It first
 * adjusts the stored counters so that goals never exceed shots and never fall below top-corner
 * goals. It then writes raw counts to Texts, counts fully unlocked equipment and writes rounded
 * percentages to Percents. Both arrays are read by fixed slots, so each needs at least ten entries
 * in an order that matches these indices.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatisticsScript : MonoBehaviour {

	public Text[] Texts;
	public Text[] Percents;

	public int TotalMissions;
	public int TotalLevels;
	public int TotalItems;

	public int unlockedItems = 0;

	public void OnEnable () {
		// Order matters: goals are capped at shots, then raised to top-corner goals, and the last
		// line raises shots again so shots stay at least equal to goals. Example: shots 5, goals 7
		// and corner 9 give goals 5, then 9, then shots 9.
		if (DataSaver.instance.totalGoals > DataSaver.instance.totalShoots) DataSaver.instance.totalGoals = DataSaver.instance.totalShoots;
		if (DataSaver.instance.totalGoals < DataSaver.instance.topCornerGoals) DataSaver.instance.totalGoals = DataSaver.instance.topCornerGoals;
		if (DataSaver.instance.totalShoots < DataSaver.instance.totalGoals) DataSaver.instance.totalShoots = DataSaver.instance.totalGoals;


		Texts [0].text = DataSaver.instance.totalShoots.ToString ();
		Texts [1].text = DataSaver.instance.totalGoals.ToString ();
		Texts [2].text = DataSaver.instance.topCornerGoals.ToString ();
		Texts [3].text = DataSaver.instance.poleHits.ToString ();
		Texts [4].text = DataSaver.instance.bestGoalStreak.ToString ();
		Texts [5].text = DataSaver.instance.maxDistGoal + " m";
		Texts [6].text = DataSaver.instance.superShotsDone.ToString ();
		// One is subtracted from currMission before it is shown as a count against TotalMissions.
		Texts [7].text = (DataSaver.instance.currMission - 1) + "/" + TotalMissions;
		Texts [9].text = DataSaver.instance.completedLevels + "/" + TotalLevels;

		unlockedItems = 0;
		// Scans an 8 by 5 grid of equipment states, and only state 2 is counted as unlocked.
		for (int j = 0; j < 8; j++){
			for (int i = 0; i < 5; i++){
				if (DataSaver.instance.equipments[j][i] == 2){
					unlockedItems++;
				}
			}
		}

		// A zero count shows a blank instead of 0%. The float multiply avoids integer division.
		// Example: 3 goals out of 7 shots gives 42.86, rounded to 43%.
		if (DataSaver.instance.totalGoals != 0) Percents [1].text = (Mathf.RoundToInt (((DataSaver.instance.totalGoals * 1.00f) / DataSaver.instance.totalShoots * 100.00f))) + "%";
		else Percents [1].text = string.Empty;

		if (DataSaver.instance.topCornerGoals != 0) Percents [2].text = (Mathf.RoundToInt (((DataSaver.instance.topCornerGoals * 1.00f) / DataSaver.instance.totalShoots * 100.00f))) + "%";
		else Percents [2].text = string.Empty;

		if (DataSaver.instance.poleHits != 0) Percents [3].text = (Mathf.RoundToInt (((DataSaver.instance.poleHits * 1.00f) / DataSaver.instance.totalShoots * 100.00f))) + "%";
		else Percents [3].text = string.Empty;

		// These ratios have no zero check, so TotalMissions, TotalItems and TotalLevels need to be
		// above zero to give a real percentage.
		Percents [7].text = (Mathf.RoundToInt ((((DataSaver.instance.currMission - 1) * 1.00f) / TotalMissions) * 100.00f)) + "%";
		Percents [8].text = (Mathf.RoundToInt (((unlockedItems * 1.00f) / TotalItems) * 100.00f)) + "%";
		Percents [9].text = (Mathf.RoundToInt (((DataSaver.instance.completedLevels * 1.00f) / TotalLevels) * 100.00f)) + "%";
		Texts [8].text = unlockedItems + "/" + TotalItems;

	}
}
