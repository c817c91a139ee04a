/*
 * Sets MacroAdsManager's noAdAfterOnPause, then opens gameUrl with Application.OpenURL.
 */
using UnityEngine;

public class RateUsScript : MonoBehaviour {

	public string gameUrl;

	public void ClickedYes()
	{
        MacroAdsManager.Instance.noAdAfterOnPause = true;
        Application.OpenURL(gameUrl);
	}
}
