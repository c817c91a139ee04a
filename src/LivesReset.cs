using UnityEngine;
using System.Collections.Generic;

public class LivesReset : MonoBehaviour {
	public LevelSystem lvlSys;
	public List<int> LevelsToReset;
	public int checkPointint;
	public UnityEngine.UI.Text livesText;

	/// <summary>
	/// Only stores the levels and checkpoint; nothing is reset or saved until Confirmed runs.
	/// </summary>
	public void ResetLives(List<int> LevelsToResetReciver, int checkpointInt)
	{
		LevelsToReset = LevelsToResetReciver;
		checkPointint = checkpointInt;
	}

	public void Confirmed()
	{
		// Each pass repeats the same checkpoint rollback, heart refill and refresh; only the star
		// clearing depends on i, and levels not played yet have no stars to clear.
		for (int i=0; i<LevelsToReset.Count; i++) {
			DataSaver.instance.completedLevels = (checkPointint - 1);
			if (LevelsToReset[i] < DataSaver.instance.passedLevelsStars[DataSaver.instance.currentStage].Count)
				DataSaver.instance.passedLevelsStars[DataSaver.instance.currentStage][LevelsToReset[i]] = 0;
			if (DataSaver.instance.hearts < DataSaver.instance.maxHearts) {
				Debug.Log ("MAx hearts");
				DataSaver.instance.hearts = DataSaver.instance.maxHearts;
			} 
			lvlSys.Start();
			TopBarControl.UpdateTopBar ();
		}
		DataSaver.instance.energy.SetEnergy ((int)DataSaver.instance.hearts, (int)DataSaver.instance.maxHearts);
		DataSaver.instance.SaveData ();
		
		if (FacebookManager.Instance.IsUserLogged()) {
			DataBaseManager.Instance.UpdateUserData(false);
			DataBaseManager.Instance.UpdateUserLevels();
		}
		// Runs after SaveData, so the reloaded scene starts from the stored reset values.
		Application.LoadLevel (Application.loadedLevel);
	}
}
