/*
 * Runs the end-of-level results window. Start fills the labels and greys the artwork when
 * lvlManager.trophyInt is 0. OpenWindow then starts AfterLevel, which fills a progress bar toward
 * three point thresholds, lights a star and chest at each one, and starts Collect to fly coins
 * into the shared totalRecivedCoins balance. After all three thresholds a roulette spins;
 * otherwise result buttons are laid out according to trophyInt. LoadNextScene charges hearts on a
 * loss, and FinalCollect moves the balance into DataSaver coin by coin. Its last coin ends the
 * window and loads home or reloads the level.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AfterGameScript : MonoBehaviour
{
	public Text levelIntText;

	public Text totalCoinsAmountText;

	public Text livesCostText;

	public Image[] chest;

	public Image[] star;

	public Image[] toLockButtons;

	public Image finalCoin;

	public Image finalHeart;

	public Image buttonHeart;

	public Image barFiller;

	public Image topBarCoin;

	public Sprite starOn;

	public Sprite chestOn;

	/// <summary>
	/// Running coin total shared by Collect, Duplicate, UpdateTexts and FinalCollect; FinalCollect
	/// empties it into DataSaver.instance.coins.
	/// </summary>
	public float totalRecivedCoins;

	public LevelManager lvlManager;

	public RouletteScript ruleta;

	public GameObject[] finalButtons;

	public CoinToTarget thePrefab;

	public Animation topBar;

	public GameObject loadingScreen;

	/// <summary>
	/// Seconds the bar takes to reach the level's points; pauses for star effects are not counted.
	/// </summary>
	public float animationTime;

	public Image banda;

	public Image copa;

	public Image corona;

	public Image fondo;

	public Sprite bandaGris;

	public Sprite copaGris;

	public Sprite coronaGris;

	public Sprite fondoGris;

	public Sprite coinSprite;

	public Sprite heartSprite;

	public Text levelCompletedText;

	public AudioSource[] sources;

	public AudioClip coinSound;

	public AudioClip heartSound;

	public Camera gameCamera;

	private void Start()
	{
		levelIntText.text = LevelManager.LevelInt.ToString();
		livesCostText.text = lvlManager.cost.ToString();
		totalCoinsAmountText.text = totalRecivedCoins.ToString();
		// The buttons stay unclickable from the start of the window.
		for (int i = 0; i < toLockButtons.Length; i++)
		{
			toLockButtons[i].raycastTarget = false;
		}
		// A trophyInt of 0 is treated as a failed level, both here and when the result buttons are
		// laid out and hearts are charged.
		if (lvlManager.trophyInt == 0)
		{
			BeLost();
		}
	}

	public void OpenWindow()
	{
		GetComponent<Animation>().Play();
		StartCoroutine(AfterLevel());
		// The game camera is switched off 0.3 s after the window starts opening.
		StartCoroutine(DisableCam());
	}

	private IEnumerator DisableCam()
	{
		yield return new WaitForSeconds(0.3f);
		gameCamera.enabled = false;
	}

	private void BeLost()
	{
		levelCompletedText.text = "Level Failed";
		banda.sprite = bandaGris;
		copa.sprite = copaGris;
		fondo.sprite = fondoGris;
		corona.sprite = coronaGris;
	}

	private IEnumerator AfterLevel()
	{
		float currentPoints = LevelManager.totalGoals;
		int currStar = 0;
		float currBarFillPoints = 0f;
		GetComponent<AudioSource>().Play();
		float t = 0f;
		// Points added per second, so the bar reaches LevelManager.totalGoals after animationTime
		// seconds of frame time. The star waits inside the loop don't advance t.
		float step = currentPoints / animationTime;
		float[] reqPoints = new float[]
		{
			lvlManager.Req1,
			lvlManager.Req2,
			lvlManager.Req3
		};
		int[] coinsRews = new int[]
		{
			lvlManager.Rew1,
			lvlManager.Rew2,
			lvlManager.Rew3
		};
		while (t < animationTime)
		{
			t += Time.deltaTime;
			currBarFillPoints += step * Time.deltaTime;
			// The bar has three segments: 0 to 0.19 up to Req1, 0.19 to 0.5 up to Req2, and 0.5 to
			// 0.81 up to Req3. Example: Req1 = 10, Req2 = 20 and 15 points with one star lit gives
			// 0.19 + 5/10 × 0.31 = 0.345.
			if (currStar == 0)
			{
				barFiller.fillAmount = currBarFillPoints / reqPoints[currStar] * 0.19f;
			}
			else if (currStar == 1)
			{
				barFiller.fillAmount = 0.19f + (currBarFillPoints - reqPoints[currStar - 1]) / (reqPoints[currStar] - reqPoints[currStar - 1]) * 0.31f;
			}
			else if (currStar == 2)
			{
				barFiller.fillAmount = 0.5f + (currBarFillPoints - reqPoints[currStar - 1]) / (reqPoints[currStar] - reqPoints[currStar - 1]) * 0.31f;
			}
			// At most one star unlocks per pass, so points that cross two thresholds light the
			// second star on the next frame.
			if (currBarFillPoints >= reqPoints[currStar])
			{
				star[currStar].GetComponent<Animation>().Play();
				yield return new WaitForSeconds(0.1f);
				star[currStar].color = Color.white;
				star[currStar].sprite = starOn;
				yield return new WaitForSeconds(0.1f);
				chest[currStar].GetComponent<Animation>().Play();
				yield return new WaitForSeconds(0.1f);
				chest[currStar].sprite = chestOn;
				// Collect runs alongside this loop, so coins from one chest can still be flying
				// while the bar moves on.
				StartCoroutine(Collect(currStar, coinsRews[currStar]));
				yield return new WaitForSeconds(0.6f);
				currStar++;
			}
			// This check follows the increment so that, once all three stars are lit, the loop
			// exits before reqPoints[3] would be read at the threshold test.
			if (currStar == reqPoints.Length)
			{
				while (barFiller.fillAmount < 1f)
				{
					barFiller.fillAmount += 0.5f * Time.deltaTime;
					yield return null;
				}
				ruleta.GetComponent<Animation>().Play();
				StartCoroutine(ruleta.GetComponent<RouletteScript>().Spinning(UnityEngine.Random.Range(30f, 60f), 3f));
				// Setting t to the limit ends the loop after this frame.
				t = animationTime;
			}
			yield return null;
		}
		GetComponent<AudioSource>().Stop();
		totalCoinsAmountText.text = totalRecivedCoins.ToString();
		// Buttons are only laid out when the third threshold was not reached.
		if (currStar != reqPoints.Length)
		{
			if (lvlManager.trophyInt == 0)
			{
				finalButtons[0].SetActive(true);
				finalButtons[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(-100f, 85f);
				finalButtons[1].SetActive(true);
				finalButtons[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(100f, 85f);
				finalButtons[3].SetActive(false);
			}
			if (lvlManager.trophyInt == 1 || lvlManager.trophyInt == 2)
			{
				finalButtons[1].SetActive(true);
				finalButtons[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(-100f, 85f);
				finalButtons[2].SetActive(true);
				finalButtons[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(100f, 85f);
				finalButtons[3].SetActive(true);
			}
			if (lvlManager.trophyInt == 3)
			{
				finalButtons[2].SetActive(true);
				finalButtons[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 85f);
				finalButtons[3].SetActive(true);
			}
			// The button in slot 3 is shown whenever coins were won, whatever the trophy count.
			if (totalRecivedCoins > 0f)
			{
				finalButtons[3].SetActive(true);
			}
		}
		yield return null;
	}

	private IEnumerator ClickButton(int buttonInt)
	{
		yield return null;
	}

	private IEnumerator Collect(int chestNumber, float rewAmount)
	{
		// The chest's reward is split over ten coins. Example: a reward of 50 gives 5 per coin.
		float rewPerCoin = rewAmount / 10f;
		sources[0].clip = coinSound;
		for (int i = 0; i < 10; i++)
		{
			CoinToTarget coinToTarget = UnityEngine.Object.Instantiate(thePrefab, chest[chestNumber].transform.parent.parent);
			coinToTarget.transform.position = chest[chestNumber].transform.position + new Vector3(0f, 0.5f, 0f);
			coinToTarget.Target = finalCoin.transform;
			coinToTarget.GetComponent<RectTransform>().sizeDelta = finalCoin.GetComponent<RectTransform>().sizeDelta * 0.5f;
			coinToTarget.GetComponent<Image>().sprite = coinSprite;
			coinToTarget.rewType = CoinToTarget.RewardType.Coin;
			coinToTarget.Source = chest[chestNumber].transform;
			coinToTarget.addMainValue = false;
			coinToTarget.ExplosionRange = 0.7f;
			coinToTarget.explosionSpeed = 6f;
			coinToTarget.speed = 250f;
			coinToTarget.scaleToTargetSpeed = 0.035f;
			coinToTarget.PointsToGive = rewPerCoin;
			// Coins alternate between the first two audio sources.
			coinToTarget.audioSource = sources[i % 2];
			yield return new WaitForSeconds(0.05f);
			// The callbacks are set after the 0.05 s wait. Each one adds one coin's share to the
			// balance and refreshes the label.
			coinToTarget.addValue = delegate
			{
				totalRecivedCoins += rewPerCoin;
			};
			coinToTarget.updateText = delegate
			{
				UpdateTexts();
			};
		}
	}

	private void UpdateTexts()
	{
		// The label shows the nearest whole number, although the balance is a float.
		totalCoinsAmountText.text = Mathf.RoundToInt(totalRecivedCoins).ToString();
	}

	private IEnumerator FinalCollect(float rewAmount, bool home)
	{
		if (rewAmount > 0f)
		{
			sources[0].clip = coinSound;
			// There is one more coin than tenths. Example: 30 coins gives 3 per coin; after ten
			// coins the balance is 0, so coin eleven takes the branch that only ends the window.
			float rewPerCoin = rewAmount / 10f;
			for (int i = 0; i < 11; i++)
			{
				CoinToTarget coinToTarget = UnityEngine.Object.Instantiate(thePrefab, finalCoin.transform.parent.parent);
				coinToTarget.transform.position = finalCoin.transform.position;
				coinToTarget.Target = topBarCoin.transform;
				coinToTarget.GetComponent<Image>().sprite = coinSprite;
				coinToTarget.rewType = CoinToTarget.RewardType.Coin;
				coinToTarget.Source = finalCoin.transform;
				coinToTarget.addMainValue = false;
				coinToTarget.ExplosionRange = 0.7f;
				coinToTarget.explosionSpeed = 6f;
				coinToTarget.speed = 250f;
				coinToTarget.scaleToTargetSpeed = 0.035f;
				coinToTarget.PointsToGive = rewPerCoin;
				coinToTarget.audioSource = sources[i % 2];
				yield return new WaitForSeconds(0.05f);
				Debug.Log("GotHere");
				// Whole coins are banked while the balance allows, the eleventh coin aside; rounding
				// means the remainder can differ from rewPerCoin.
				if (totalRecivedCoins >= rewPerCoin && i < 10)
				{
					coinToTarget.addValue = delegate
					{
						DataSaver.instance.coins += Mathf.RoundToInt(rewPerCoin);
					};
					coinToTarget.updateText = delegate
					{
						TopBarControl.UpdateTopBar();
					};
					coinToTarget.audioSource = sources[0];
					totalRecivedCoins -= Mathf.RoundToInt(rewPerCoin);
				}
				else
				{
					Debug.Log("GotHereE");
					// A nonzero remainder is paid in one rounded lump, and the balance becomes
					// exactly 0.
					if (totalRecivedCoins != 0f)
					{
						Debug.Log("GotHereE");
						int remainingCoins = Mathf.RoundToInt(totalRecivedCoins);
						coinToTarget.addValue = delegate
						{
							DataSaver.instance.coins += remainingCoins;
						};
						coinToTarget.updateText = delegate
						{
							TopBarControl.UpdateTopBar();
						};
						totalRecivedCoins -= totalRecivedCoins;
						// Only the eleventh coin triggers the scene change, after its payout.
						if (i == 10)
						{
							if (home)
							{
								// The += keeps the remainder payout and adds the window close
								// after it.
								coinToTarget.addValue += delegate
								{
									EndAnimations();
								};
								coinToTarget.updateText = delegate
								{
									lvlManager.LoadHome();
								};
							}
							else
							{
								coinToTarget.addValue += delegate
								{
									EndAnimations();
								};
								coinToTarget.updateText = delegate
								{
									lvlManager.ReloadLevel(true);
								};
							}
						}
					}
					else if (i == 10)
					{
						Debug.Log("GotHere2");
						if (home)
						{
							// With nothing left to pay, the eleventh coin only closes the window
							// and changes scene.
							coinToTarget.addValue = delegate
							{
								EndAnimations();
							};
							coinToTarget.updateText = delegate
							{
								lvlManager.LoadHome();
							};
						}
						else
						{
							coinToTarget.addValue = delegate
							{
								EndAnimations();
							};
							coinToTarget.updateText = delegate
							{
								lvlManager.ReloadLevel(true);
							};
						}
					}
				}
				UpdateTexts();
			}
		}
		else if (home)
		{
			EndAnimations();
			lvlManager.LoadHome();
		}
		else
		{
			EndAnimations();
			lvlManager.ReloadLevel(true);
		}
	}

	public void LoadNextScene(bool home)
	{
		StartCoroutine(PrepareToLoad(home));
	}

	private IEnumerator PrepareToLoad(bool home)
	{
		// Hearts are charged only on a failed level, before the energy display is synced to the
		// new heart count.
		if (lvlManager.trophyInt == 0)
		{
			DataSaver.instance.hearts -= lvlManager.cost;
		}
		DataSaver.instance.energy.SetEnergy((int)DataSaver.instance.hearts, (int)DataSaver.instance.maxHearts);
		HideButtons();
		// FinalCollect receives the balance as it stands now, including any doubling already
		// finished.
		StartCoroutine(FinalCollect(totalRecivedCoins, home));
		yield return null;
	}

	private void HideButtons()
	{
		for (int i = 0; i < finalButtons.Length; i++)
		{
			finalButtons[i].GetComponent<Animation>().Play("PopOut");
		}
	}

	private void EndAnimations()
	{
		loadingScreen.SetActive(true);
		topBar.Play("TopBarOut");
		GetComponent<Animation>().Play("AfterGameOut");
	}

	public void DoCollectx2()
	{
		// Button 2 stays disabled until the doubling finishes. Slot 3 then refers to button 2, so
		// later code that shows or hides finalButtons[3] acts on button 2.
		finalButtons[2].GetComponent<Button>().interactable = false;
		finalButtons[3].GetComponent<Animation>().Play("PopOut");
		finalButtons[3] = finalButtons[2];
		StartCoroutine(Duplicate());
	}

	private IEnumerator Duplicate()
	{
		// The target is computed first. Ten steps of a twentieth of it each add the original
		// balance once over about one second. Example: 40 becomes 80 in steps of 4.
		float finalCoins = totalRecivedCoins * 2f;
		for (int i = 0; i < 10; i++)
		{
			totalRecivedCoins += finalCoins / 10f / 2f;
			UpdateTexts();
			yield return new WaitForSeconds(0.1f);
		}
		// Assigning the target exactly removes any float drift left by the ten additions.
		totalRecivedCoins = finalCoins;
		finalButtons[2].GetComponent<Button>().interactable = true;
	}
}
