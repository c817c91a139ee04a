/*
 * Keeps the top bar's hearts, coins and diamonds labels and the energy recharge countdown in step
 * with saved data. Awake copies the label references into static fields so the static UpdateTopBar
 * can refresh them from anywhere, which needs an instance to have woken first. While enabled, the
 * component listens to EnergyManager gain and spend events and to scene loads, and it refreshes
 * when the "Level1" scene loads. The EnergyManager is fetched from DataSaver on first use and
 * cached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TopBarControl : MonoBehaviour {

	public Text LivesText;
	public Text CoinsText;
	public Text Diamonds;

	public static Text LivesTextS;
	public static Text CoinsTextS;
	public static Text DiamondsS;

	public Text rechargeTimeText;
	public AnimationClip animClip;

	float _lastEnergyCheckTime = 0;


	private EnergyManager energy;

	void OnEnable()
	{
		// These handlers are removed again in OnDisable, so a disabled bar gets no events.
		EnergyManager.onEnergyGain += OnEnergyChanged;
		EnergyManager.onEnergySpent += OnEnergyChanged;
		SceneManager.sceneLoaded += OnSceneLoaded;
	}
	void OnDisable()
	{
		EnergyManager.onEnergyGain -= OnEnergyChanged;
		EnergyManager.onEnergySpent -= OnEnergyChanged;
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}


	public void OnSceneLoaded(Scene scene, LoadSceneMode mode){
		if (scene.name == "Level1") {
			UpdateEnergy ();
		}
	}




	// Use this for initialization
	void Awake () {
		LivesTextS = LivesText;
		CoinsTextS = CoinsText;
		DiamondsS = Diamonds;
	}


	/// <summary>
	/// Both branches call CheckForRecharges; the else branch first caches DataSaver's energy
	/// manager.
	/// </summary>
	public void UpdateEnergy() {
		if (energy != null) {
			energy.CheckForRecharges ();
			_lastEnergyCheckTime = Time.time;
		} else {
			energy = DataSaver.instance.energy;
			energy.CheckForRecharges ();
			_lastEnergyCheckTime = Time.time;
		}
		UpdateTopBar ();
	}
	// Update is called once per frame
	void Update () {
		if (energy != null) {
			// Time.time is in seconds, so UpdateTime runs at most about once a second. Nothing is
			// polled until UpdateEnergy or OnEnergyChanged has set energy.
			if(energy.IsRecharging() && DataSaver.instance.IsDataLoaded() && ((Time.time - _lastEnergyCheckTime) >= 1)) {
				energy.UpdateTime ();	//This is here to monitor changes and show messages to the players
				_lastEnergyCheckTime = Time.time;
			}
		}
	}
		
	public static void UpdateTopBar () {
		// Concatenating with string.Empty turns the numbers into text.
		LivesTextS.text = string.Empty + DataSaver.instance.hearts;
		CoinsTextS.text = string.Empty + DataSaver.instance.coins;
		DiamondsS.text = string.Empty + Mathf.RoundToInt (DataSaver.instance.diamonds);
	}

	public void OnEnergyChanged(int quantity, int time)
	{
		if (energy == null) {
			energy = DataSaver.instance.energy;
		}
		LivesText.text = energy.GetEnergy().ToString();
		// If the new quantity exceeds the stored hearts, the countdown refresh waits one animation
		// length for each gained heart. Example: quantity 5 with 3 hearts waits two clip lengths.
		if (quantity > (int)DataSaver.instance.hearts) {
			int amount = quantity - (int)DataSaver.instance.hearts;
			StartCoroutine (ChargeHearts (amount));
		} else {
			UpdateTimeText ();
		}
	}

	IEnumerator ChargeHearts(int amount){
		while (amount > 0) {
			yield return new WaitForSeconds (animClip.length);
			amount--;
		}
		UpdateTimeText ();
	}

	void UpdateTimeText () {
		if (DataSaver.instance.hearts < DataSaver.instance.maxHearts) {
			int time = energy.GetTimeToRecharge ();
			int minutes = 0;
			string timeText = string.Empty;
			// Splits the seconds into minutes by repeated subtraction and pads single-digit
			// seconds with a zero. Example: 125 gives "2:05".
			while (time >= 60) {
				time -= 60;
				minutes++;
			}
			if (time < 10) {
				timeText = minutes.ToString () + ":0" + time.ToString ();
			} else {
				timeText = minutes.ToString () + ":" + time.ToString ();
			}
			rechargeTimeText.text = timeText;
		} else {
			// At full hearts, the localized "Energy.Max" text replaces the timer.
			rechargeTimeText.text = Localization.GetString (DataSaver.instance.GameLanguage, "Energy.Max");
		}
	}
}
