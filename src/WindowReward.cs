using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level gift window that GiftScript opens: shows the coins (B) and pays them once on collect.
/// </summary>
public class WindowReward : MonoBehaviour {

    public int rewToGiveB;
    public Text B;
    public bool collected;
    /// <summary>The gift asks for a rating after it is collected.</summary>
    public bool rateBool;

    public GameObject rateWindow;

    [Header("Flying coins")]
    public CoinMoveMenu coinPrefab;
    public Transform coinTarget;
    public int coinsToFly = 10;

    public void Collect()
    {
        if (collected)
            return;
        collected = true;

        if (coinPrefab != null)
        {
            // Each coin credits its share when it reaches the top bar; the last one takes the
            // remainder so the total is exact. Saving waits for the coins to land.
            List<GameObject> flying = new List<GameObject>();
            int share = rewToGiveB / coinsToFly;
            for (int i = 0; i < coinsToFly; i++)
            {
                CoinMoveMenu coin = Instantiate(coinPrefab, transform.parent);
                coin.transform.position = transform.position;
                coin.Target = coinTarget;
                coin.PointsToGive = i == coinsToFly - 1 ? rewToGiveB - share * (coinsToFly - 1) : share;
                coin.gameObject.SetActive(true);
                flying.Add(coin.gameObject);
            }
            DataSaver.instance.StartCoroutine(SaveWhenLanded(flying));
        }
        else
        {
            DataSaver.instance.coins += rewToGiveB;
            SaveCoins();
        }

        TopBarControl.UpdateTopBar();
        gameObject.SetActive(false);
        if (rateBool)
            rateWindow.SetActive(true);
    }

    /// <summary>Runs on the kept DataSaver, since this window is closed by then.</summary>
    IEnumerator SaveWhenLanded(List<GameObject> flying)
    {
        yield return new WaitUntil(() => flying.TrueForAll(coin => coin == null));
        SaveCoins();
    }

    static void SaveCoins()
    {
        DataSaver.instance.SaveData();
        if (FacebookManager.Instance.IsUserLogged())
            DataBaseManager.Instance.UpdateUserData(false);
    }
}
