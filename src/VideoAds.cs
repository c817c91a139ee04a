using UnityEngine;

/// <summary>
/// The roulette's respin and double offers: a rewarded video, and when it completes the offer of
/// the panel showing (respin or x2), which then closes.
/// </summary>
public class VideoAds : MonoBehaviour {

	public RouletteScript roulette;

	public void ShowVideo () {
		MacroAdsManager.Instance.ShowRewarded(delegate () {
			if (roulette.respinPanel.activeSelf) {
				roulette.respinPanel.SetActive(false);
				roulette.DoRespin();
			} else if (roulette.diamondsX2Panel.activeSelf) {
				roulette.diamondsX2Panel.SetActive(false);
				roulette.DoCollectx2();
			}
		}, delegate () {
		});
	}
}
