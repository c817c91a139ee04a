/*
 * Counts visits home in a static counter shared by every instance and, outside a level, reveals
 * the children and plays the animation on the visit that reaches MaxTimes. When a purchaser is
 * set, it is started and the price of the fireball product is shown. Video4Fireball grants one
 * super shot after a rewarded ad, then saves and refreshes the top bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeFireBalls : MonoBehaviour
{
	public static int TimesCameHome;

	public LevelManager lvlManager;

	public Shoot shootin;

	public int MaxTimes;

	public bool ingame;

	public Purchaser purchaser;

	public Text offerPrice;

	private void Start()
	{
		if (!this.ingame)
		{
			// The count stops one past MaxTimes, so the offer only plays on the visit that reaches
			// it, not again afterwards.
			if (FreeFireBalls.TimesCameHome <= this.MaxTimes)
			{
				FreeFireBalls.TimesCameHome++;
			}
			if (FreeFireBalls.TimesCameHome == this.MaxTimes)
			{
				foreach (Transform child in transform)
				{
					child.gameObject.SetActive(true);
				}
				GetComponent<Animation>().Play();
			}
		}
		if (this.purchaser != null)
		{
			// The purchaser is started here before its price is read; offerPrice must be assigned
			// whenever purchaser is.
			this.purchaser.Start();
			this.offerPrice.text = this.purchaser.FetchingPrices("fireball_20");
		}
	}

	public void Video4Fireball()
	{
		MacroAdsManager.Instance.ShowRewarded(delegate()
		{
			DataSaver.instance.superShots += 1f;
			this.lvlManager.EnableSuperShootEffects();
			this.shootin.EnableSuperShoot();
			DataSaver.instance.SaveData();
			TopBarControl.UpdateTopBar();
		}, delegate()
		{
		});
	}
}
