/*
 * Moves a UI element up, or shrinks its height, by amount when a banner ad is showing. Start runs
 * at scene start and again from the onBannerShowed event, and the moved flag keeps the change from
 * being applied twice. Resize applies the change again once the element's animation stops, without
 * checking that flag.
 */
using System;
using System.Collections;
using UnityEngine;

public class BannerAdjuster : MonoBehaviour
{
	public int amount = 50;

	public bool changePosition = true;

	private RectTransform myRect;

	private Animation myAnim;

	private bool moved;

	private void Awake()
	{
		this.myRect = GetComponent<RectTransform>();
		this.myAnim = GetComponent<Animation>();
	}

	private void OnEnable()
	{
		// The new Action instances compare equal because they wrap the same method and target, so
		// the matching removal in OnDisable works.
		MacroAdsManager.onBannerShowed += new Action(this.Start);
	}

	private void OnDisable()
	{
		MacroAdsManager.onBannerShowed -= new Action(this.Start);
	}

	private void Start()
	{
		if (MacroAdsManager.Instance.bannerShowed && !this.moved)
		{
			if (this.changePosition)
			{
				if (this.myRect != null)
				{
					this.myRect.anchoredPosition += new Vector2(0f, this.amount);
				}
				else
				{
					transform.position += new Vector3(0f, this.amount, 0f);
				}
			}
			else if (this.myRect != null)
			{
				this.myRect.sizeDelta -= new Vector2(0f, this.amount);
			}
			this.moved = true;
		}
	}

	private IEnumerator ResizeAfterAnim()
	{
		yield return new WaitWhile(() => this.myAnim.isPlaying);
		if (MacroAdsManager.Instance.bannerShowed)
		{
			if (this.changePosition)
			{
				if (this.myRect != null)
				{
					this.myRect.anchoredPosition += new Vector2(0f, this.amount);
				}
				else
				{
					transform.position += new Vector3(0f, this.amount, 0f);
				}
			}
			else if (this.myRect != null)
			{
				this.myRect.sizeDelta -= new Vector2(0f, this.amount);
			}
		}
	}

	public void Resize()
	{
		StartCoroutine(this.ResizeAfterAnim());
	}
}
