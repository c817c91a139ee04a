using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ball: a swipe ends with the finger lifted (OnMouseUp), which kicks it, spending a shot and,
/// when armed, a super shot; the kick's circle hits count again from 0.
/// </summary>
public class Shoot : MonoBehaviour {

	public bool superShoot;
	public GameObject superShotEffect;
	public Text superShotsText;

	/// <summary>Arms the next kick as a super shot, when one is owned.</summary>
	public void EnableSuperShoot () {
		if (DataSaver.instance.superShots > 0)
			superShoot = true;
	}

	void OnMouseUp () {
		if (LevelManager.gameDone || LevelManager.currShoots <= 0)
			return;
		// In a timer level currShoots counts seconds, so a kick does not spend it.
		if (!LevelManager.Timer)
			LevelManager.currShoots--;
		DataSaver.instance.totalShoots++;
		circleScript.multiplicator = 0;
		if (superShoot) {
			DataSaver.instance.superShots -= 1;
			DataSaver.instance.superShotsDone++;
			superShoot = false;
			if (superShotEffect != null)
				superShotEffect.SetActive(false);
			if (superShotsText != null)
				superShotsText.text = DataSaver.instance.superShots.ToString();
		}
	}
}
