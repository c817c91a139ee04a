/*
 * After half a second, shows a broken heart and plays an animation if no hearts remain.
 * ResetBrokenHeart restores the normal heart once hearts are above zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CheckForLives : MonoBehaviour
{

	public Sprite BrokenHeart;

	public Sprite Heart;

	private IEnumerator Start()
	{
		yield return new WaitForSeconds(0.5f);
		if (DataSaver.instance.hearts == 0)
		{
			GetComponent<Image>().sprite = BrokenHeart;
			GetComponent<Animation>().Play("LonelyStarAnim");
		}
	}

	public void ResetBrokenHeart()
	{
		if ((float)DataSaver.instance.hearts > 0f)
		{
			gameObject.GetComponent<Image>().sprite = Heart;
		}
	}
}
