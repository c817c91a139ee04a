using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs a level: reads the chosen level's rules, counts the shots (or, in a timer level, the
/// seconds) left and, when they run out, awards the stars, offers a continue or opens the results.
/// </summary>
public class LevelManager : MonoBehaviour {

	/// <summary>Same order as LevelSystem.GameMode, so LevelData.SelectedGameMode casts straight.</summary>
	public enum GameMode { FreeKick, Penalty, Tournament, Palo, DianaStatic, BoxTakeDown, Circles, GoalSpot, DianaMobile }

	/// <summary>Static so the level's other scripts can read the rules in their Start.</summary>
	public static int LevelInt;
	public static int totalGoals;
	public static bool Timer;
	/// <summary>Shots left, or seconds left in a timer level.</summary>
	public static int currShoots;
	public static bool gameDone;
	public static int multiplicador = 1;
	public static GameMode LevelGameMode;

	public int cost;
	public int trophyInt;
	public int Req1, Req2, Req3;
	public int Rew1, Rew2, Rew3;

	public Text superShotsText;
	public Text shotsText;
	public Text scoreText;
	public GameObject superShotEffect;

	public AfterGameScript afterGame;
	public ContinueTimer continueTimer;
	public LevelLoader loader;
	public DebugLevel debugLevel;
	public TutorialScript tutorial;

	/// <summary>Time left for the last ball to reach the goal before the result is taken.</summary>
	const float lastBallTime = 2f;

	float secondsCounter;

	void Awake () {
		// The level map leaves its choice on the kept "LevelData"; a DebugLevel set to debug wins, and
		// is also used when the scene is played on its own (nothing kept).
		LevelData data = null;
		GameObject kept = GameObject.Find("LevelData");
		if (debugLevel != null && (debugLevel._isDebug || kept == null))
			data = debugLevel.GetDebugLevelData();
		else if (kept != null)
			data = kept.GetComponent<LevelData>();

		LevelInt = data.LevelInt;
		Timer = data.IsTimer;
		currShoots = data.MaxShots;
		cost = data.Cost;
		Req1 = data.BronzeReq;
		Req2 = data.SilverReq;
		Req3 = data.GoldReq;
		Rew1 = data.BronzeRew;
		Rew2 = data.SilverRew;
		Rew3 = data.GoldRew;
		LevelGameMode = (GameMode)data.SelectedGameMode;
		totalGoals = 0;
		gameDone = false;
		multiplicador = 1;
	}

	void Start () {
		if (superShotsText != null)
			superShotsText.text = DataSaver.instance.superShots.ToString();
		if (tutorial != null && LevelInt >= 1 && LevelInt - 1 < tutorial.phases.Length)
			tutorial.EnableTut(LevelInt - 1);
	}

	void Update () {
		if (!gameDone) {
			if (Timer && currShoots > 0) {
				secondsCounter += Time.deltaTime;
				while (secondsCounter >= 1f && currShoots > 0) {
					secondsCounter -= 1f;
					currShoots--;
				}
			}
			if (currShoots <= 0) {
				gameDone = true;
				StartCoroutine(GameOver());
			}
		}
		if (shotsText != null)
			shotsText.text = currShoots.ToString();
		if (scoreText != null)
			scoreText.text = totalGoals.ToString();
	}

	IEnumerator GameOver () {
		yield return new WaitForSeconds(lastBallTime);
		trophyInt = 0;
		if (totalGoals >= Req1) trophyInt++;
		if (totalGoals >= Req2) trophyInt++;
		if (totalGoals >= Req3) trophyInt++;
		if (trophyInt == 0)
			continueTimer.gameObject.SetActive(true);
		else
			EndLevel();
	}

	/// <summary>The continue offer's No button (also pressed for the player when its time runs out).</summary>
	public void DeclineContinue () {
		continueTimer.gameObject.SetActive(false);
		EndLevel();
	}

	void EndLevel () {
		// Index 0 of the stage's list is a placeholder, so level n is at index n; a new level is added
		// (a lost one with 0 stars), a better result is kept and a worse one never lowers it.
		List<int> stars = DataSaver.instance.passedLevelsStars[DataSaver.instance.currentStage];
		int best = 0;
		if (LevelInt < stars.Count) {
			best = stars[LevelInt];
			if (trophyInt > best)
				stars[LevelInt] = trophyInt;
		} else if (LevelInt == stars.Count) {
			stars.Add(trophyInt);
		}
		ChestRewardController.currentStars = trophyInt;
		if (trophyInt > best)
			DataSaver.instance.currMissionCounter += trophyInt - best;
		DataSaver.instance.SaveData();
		if (FacebookManager.Instance.IsUserLogged()) {
			DataBaseManager.Instance.UpdateUserData(false);
			DataBaseManager.Instance.UpdateUserLevels();
		}
		// The window reads trophyInt in its Start, so it is only switched on now.
		afterGame.gameObject.SetActive(true);
		afterGame.OpenWindow();
	}

	public void LoadHome () {
		loader.LoadMyLevel("Home");
	}

	public void ReloadLevel (bool again) {
		loader.LoadMyLevel("Level1");
	}

	public void EnableSuperShootEffects () {
		superShotEffect.SetActive(true);
		superShotsText.text = DataSaver.instance.superShots.ToString();
	}
}
