/*
 * Runs a reward wheel. Spinning turns Girador with a linear slowdown, and when it stops it turns
 * the resting angle into a sector code rew and shows the matching icon and text. The player then
 * collects or asks to respin or double. Collecting a winning sector spawns DiamondPrefab copies
 * that drain SmallRew or BigRew toward DiamondTarget. waitAlil fades the canvas and re-enables
 * MyButtons at the end of each path.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class RouletteScript : MonoBehaviour {

	public Image Girador;
	public GameObject buttonsParent;
	public GameObject tapadera;
	public VideoAds respinAsker;
	public GameObject[] icons;
	public bool hasSpinned;
	bool canClick;
	/// <summary>
	/// Sector code from the last spin: 1 pays SmallRew, 3 pays BigRew, and 2 or 4 pay nothing.
	/// </summary>
	public int rew;
	public Text BigText;
	public Text DiamondCostText;
	/// <summary>
	/// Amount each spawned diamond credits, chosen in GiveReward so that a large reward is split
	/// into about twenty diamonds.
	/// </summary>
	public float RewToGive;
	public LevelManager MainScript;
	public int SmallRew;
	public int BigRew;
	public Text SmallRewText;
	public Text BigRewText;
	public Image SmallDiamond;
	public Image BigDiamond;
	public GameObject SpinAgainForVideo;
	public GameObject DiamondPrefab;
	public Transform DiamondTarget;
	public GameObject[] MyButtons;
	public GameObject Shopp;
	public GameObject ShoppDiamondsWindow;
	bool collected;

	int soundsMade;
	public AudioSource[] audioSource;
	public AudioClip diamondSound;
	public Sprite diamondSprite;
	public GameObject respinPanel;
	public GameObject diamondsX2Panel;
	void Start () {
		// Both prizes scale with the level: at level 5 the small prize is 5 and the big one is 10.
		SmallRew = LevelManager.LevelInt;
		BigRew = LevelManager.LevelInt * 2;
		SmallRewText.text= "" + SmallRew;
		BigRewText.text = "" + BigRew;
		hasSpinned = false;
		canClick = true;
	}

	/// <summary>
	/// Rotates by currSpeed degrees each frame while currSpeed drops by startSpeed/duration per
	/// second, reaching zero at the end. With startSpeed 15 and duration 3 it loses 5 per second.
	/// </summary>
	public IEnumerator Spinning (float startSpeed, float duration) {

		float t = duration;
		float step = startSpeed / duration;
		float currSpeed = startSpeed;

		while (t > 0.0f) {
			t -= Time.deltaTime;
			currSpeed -= step * Time.deltaTime;
			if (t <= 0.0f) {
				currSpeed = 0.0f;
				buttonsParent.SetActive (true);
				hasSpinned = false;
				canClick = true;
				// Maps the resting angle to a sector: 315 through 45 gives 1, above 45 to below
				// 135 gives 4, 135 through 225 gives 3, and the rest gives 2, so every angle gets
				// a code.
				if (Girador.transform.localEulerAngles.z >= 315 || Girador.transform.localEulerAngles.z <= 45) {
					rew = 1;
				} else if (Girador.transform.localEulerAngles.z > 45 && Girador.transform.localEulerAngles.z < 135) {
					rew = 4;
				} else if (Girador.transform.localEulerAngles.z >= 135 && Girador.transform.localEulerAngles.z <= 225) {
					rew = 3;
				} else if (Girador.transform.localEulerAngles.z > 225 && Girador.transform.localEulerAngles.z < 315) {
					rew = 2;
				}

				if (rew == 1 || rew == 3) {
					icons [0].SetActive (true);
					icons [1].SetActive (false);
					BigText.text = Localization.GetString (DataSaver.instance.GameLanguage, "Button.Collect");
				} else {
					icons [0].SetActive (false);
					icons [1].SetActive (true);
					BigText.text = Localization.GetString (DataSaver.instance.GameLanguage, "Button.Close");
				}
			}

			Girador.transform.localEulerAngles = new Vector3 (0, 0, Girador.transform.localEulerAngles.z + currSpeed);

			yield return null;
		}
	}

	public void Collect () {
		audioSource [0].clip = diamondSound;
		audioSource [1].clip = diamondSound;
		if (rew == 1 || rew == 3) {
			GiveReward ();
		} else {
			StartCoroutine (waitAlil ());
		}
		canClick = false;

		StartCoroutine (HideButtons ());
	}

	/// <summary>
	/// Opens the doubling offer for a winning sector or the respin offer for an empty one. Clearing
	/// canClick ignores further taps until a spin ends or Duplicate finishes.
	/// </summary>
	public void RespinOrX2 () {
		if (canClick) {
			if (rew == 1 || rew == 3) {
				diamondsX2Panel.SetActive (true);
			} else {
				respinPanel.SetActive (true);
			}
			canClick = false;
		}
	}

	public void DoCollectx2 () {
		audioSource [0].clip = diamondSound;
		audioSource [1].clip = diamondSound;
		if (rew == 1 || rew == 3) {
			// Duplicate turns buttonsParent back on after about a second, after HideButtons has
			// turned it off at half a second.
			StartCoroutine (Duplicate ());
		} else {
			StartCoroutine (waitAlil ());
		}
		canClick = false;
		StartCoroutine (HideButtons ());
	}

	public void DoRespin () {
		tapadera.SetActive (false);
		// Starts a new spin at a random 10 to 20 degrees per frame that slows to a stop over three
		// seconds.
		StartCoroutine (Spinning (UnityEngine.Random.Range (10.0f, 20.0f), 3.0f));
		StartCoroutine (HideButtons ());
	}

	IEnumerator HideButtons () {
		buttonsParent.GetComponent<Animation> ().Play ("RuletaMultiButtonsOut");
		yield return new WaitForSeconds (0.5f);
		buttonsParent.SetActive (false);
	}

	IEnumerator Duplicate () {
		canClick = false;
		buttonsParent.transform.GetChild (0).gameObject.SetActive (false);
		int startSmallRew = SmallRew;
		int startBigRew = BigRew;
		float t = 0.0f;
		while (t < 1.0f) {

			t += Time.deltaTime;
			if (t > 1) {
				t = 1.0f;
			}
			// Lerps from the start value to double that value over about one second. The cast
			// truncates, but clamping t to 1 makes the last frame land exactly on double, so 7
			// becomes 14.
			SmallRew = (int)Mathf.Lerp (startSmallRew, startSmallRew * 2, t);
			BigRew = (int)Mathf.Lerp (startBigRew, startBigRew * 2, t);
			SmallRewText.text = SmallRew.ToString ();
			BigRewText.text = BigRew.ToString ();
			yield return null;
		}
		canClick = true;
		buttonsParent.SetActive (true);
	}

	void GiveReward () {
		if (rew == 1) {
			// Rewards of 20 or less pay one per diamond. Larger rewards pay reward/20 each, so a
			// reward of 60 pays 3 per diamond across 20 diamonds.
			if (SmallRew <= 20) {
				RewToGive = 1.0f;
				StartCoroutine (GetSmallRewards ());
			} else {
				RewToGive = SmallRew / 20.0f;
				StartCoroutine (GetSmallRewards ());
			}
		} else if (rew == 3) {
			if (BigRew <= 20) {
				RewToGive = 1.0f;
				StartCoroutine (GetBigRewards ());
			} else {
				RewToGive = BigRew / 20.0f;
				StartCoroutine (GetBigRewards ());
			}
		}

	}

	IEnumerator GetSmallRewards () {
		// This is a do-while loop, so one diamond spawns even when SmallRew is already 0.
		do {
			var MyDiamond = Instantiate (DiamondPrefab, SmallDiamond.transform.position, Quaternion.identity);
			// Parenting to SmallDiamond first lets the copy take its offsets, then the copy moves
			// under this object.
			MyDiamond.transform.SetParent (SmallDiamond.transform);
			MyDiamond.GetComponent<RectTransform> ().offsetMax = SmallDiamond.GetComponent<RectTransform> ().offsetMax;
			MyDiamond.GetComponent<RectTransform> ().offsetMin = SmallDiamond.GetComponent<RectTransform> ().offsetMin;
			MyDiamond.transform.localScale = new Vector3 (1, 1, 1);
			MyDiamond.GetComponent<DiamondMove> ().Target = DiamondTarget;
			MyDiamond.GetComponent<DiamondMove> ().PointsToGive = Mathf.RoundToInt (RewToGive);
			MyDiamond.GetComponent<DiamondMove> ().audioSource = audioSource [soundsMade % 2];
			MyDiamond.GetComponent<Image> ().sprite = diamondSprite;
			MyDiamond.transform.SetParent (this.gameObject.transform);
			SmallRew -= Mathf.RoundToInt (RewToGive);
			SmallRewText.text = "" + SmallRew;
			soundsMade++;
			yield return new WaitForSeconds (0.01f);
		} while (SmallRew > 0);
		// Rounding can overshoot the remaining reward and leave it negative, so it is clamped to
		// zero before display.
		SmallRew = 0;
		SmallRewText.text = "" + SmallRew;
		BigRewText.text = "" + BigRew;
		StartCoroutine (waitAlil ());
		for (var a = 0; a < MyButtons.Length; a++) {
			MyButtons [a].SetActive (true);
		}

	}

	IEnumerator GetBigRewards () {
		do {
			var MyDiamond = Instantiate (DiamondPrefab, BigDiamond.transform.position, Quaternion.identity);
			MyDiamond.transform.SetParent (BigDiamond.transform);
			MyDiamond.GetComponent<RectTransform> ().offsetMax = BigDiamond.GetComponent<RectTransform> ().offsetMax;
			MyDiamond.GetComponent<RectTransform> ().offsetMin = BigDiamond.GetComponent<RectTransform> ().offsetMin;
			MyDiamond.transform.localScale = new Vector3 (1, 1, 1);
			MyDiamond.GetComponent<DiamondMove> ().Target = DiamondTarget;
			MyDiamond.GetComponent<DiamondMove> ().PointsToGive = Mathf.RoundToInt (RewToGive);
			MyDiamond.transform.SetParent (this.gameObject.transform);
			MyDiamond.GetComponent<Image> ().sprite = diamondSprite;
			MyDiamond.GetComponent<DiamondMove> ().audioSource = audioSource [soundsMade % 2];
			BigRew -= Mathf.RoundToInt (RewToGive);
			BigRewText.text = "" + BigRew;
			soundsMade++;
			yield return new WaitForSeconds (0.01f);
		} while (BigRew > 0);
		BigRew = 0;
		SmallRewText.text = "" + SmallRew;
		BigRewText.text = "" + BigRew;
		StartCoroutine (waitAlil ());
		for (var a = 0; a < MyButtons.Length; a++) {
			MyButtons [a].SetActive (true);
		}
	}


	public void Unchild () {
		transform.SetParent (transform.parent.parent);
	}

	IEnumerator waitAlil () {
		yield return new WaitForSeconds (1.0f);
		GetComponent<Animation> ().Play ("FadeOutCanvasGroup");
			for (var a = 0; a < MyButtons.Length; a++) {
			MyButtons [a].SetActive (true);
		}
	}
}
