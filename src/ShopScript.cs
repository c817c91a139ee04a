/*
 * Trades in-game diamonds for hearts or coins when a shop button passes an item index to
 * PurchaseHearts or PurchaseCoins. Each call tags the purchase event with the active scene and the
 * highest level, checks the diamond balance for the chosen item, and then either applies the trade
 * and sends the event or opens the not-enough-diamonds window. After the switch, both methods save
 * data, update the online user data when a Facebook user is logged in, and refresh the top bar,
 * even when nothing was bought. The heart path also syncs energy and the max-lives label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShopScript : MonoBehaviour {

    /// <summary>
    /// Shows maxHearts; it is set in Start and again after every heart purchase attempt.
    /// </summary>
    public Text maxLivesText;
    /// <summary>
    /// Opened when item 0 is chosen while hearts are already at their maximum.
    /// </summary>
    public GameObject fullLivesWindow;
    public GameObject noDiamondsWindow;

    // Use this for initialization
    void Start () {
	
        maxLivesText.text = DataSaver.instance.maxHearts.ToString();

	}

    /// <summary>
    /// Item 0 refills hearts to the maximum for 1000 diamonds; items 1, 2 and 3 raise the maximum
    /// by 1, 3 and 10 for 3000, 8000 and 24000. Any other index changes nothing, but the save and
    /// sync below still run.
    /// </summary>
    public void PurchaseHearts(int itemNubmer)
    {
        DataSaver.instance.buyEvent.SetScene(SceneManager.GetActiveScene().name);
        DataSaver.instance.buyEvent.SetLevel(DataSaver.instance.GetMaxLevel());
        switch (itemNubmer)
        {
            case 0:
                // The full check comes first, so a player at full hearts sees the full-lives
                // window whatever their diamond balance.
                if (DataSaver.instance.hearts < DataSaver.instance.maxHearts)
                {
                    if (DataSaver.instance.diamonds >= 1000)
                    {
                        // Example: 2 of 5 hearts with 1500 diamonds leaves 5 hearts and 500
                        // diamonds; exactly 1000 diamonds also passes and leaves 0.
                        DataSaver.instance.hearts = DataSaver.instance.maxHearts;
                        DataSaver.instance.diamonds -= 1000;
                        DataSaver.instance.buyEvent.SetProduct("H1");
                        DataSaver.instance.buyEvent.SendEvent();
                    }
                    else
                    {
                        noDiamondsWindow.SetActive(true);
                    }

                }

                else
                {
                    fullLivesWindow.SetActive(true);
                }
                break;
            case 1:
                if (DataSaver.instance.diamonds >= 3000)
                {
                    // Only the maximum grows; current hearts stay as they are.
                    DataSaver.instance.maxHearts += 1;
                    DataSaver.instance.diamonds -= 3000;
                    DataSaver.instance.buyEvent.SetProduct("H2");
                    DataSaver.instance.buyEvent.SendEvent();
                }
                else
                {
                    noDiamondsWindow.SetActive(true);
                }
                break;
            case 2:
                if (DataSaver.instance.diamonds >= 8000)
                {
                    DataSaver.instance.maxHearts += 3;
                    DataSaver.instance.diamonds -= 8000;

                    DataSaver.instance.buyEvent.SetProduct("H3");
                    DataSaver.instance.buyEvent.SendEvent();
                }
                else
                {
                    noDiamondsWindow.SetActive(true);
                }
                break;
            case 3:
                if (DataSaver.instance.diamonds >= 24000)
                {
                    DataSaver.instance.maxHearts += 10;
                    DataSaver.instance.diamonds -= 24000;

                    DataSaver.instance.buyEvent.SetProduct("H4");
                    DataSaver.instance.buyEvent.SendEvent();

                }
                else
                {
                    noDiamondsWindow.SetActive(true);
                }
                break;

        }

        // Energy is reset from the int casts of hearts and maxHearts after every call, including
        // calls where nothing was bought.
        DataSaver.instance.energy.SetEnergy((int)DataSaver.instance.hearts, (int)DataSaver.instance.maxHearts);
        DataSaver.instance.SaveData();

        if (FacebookManager.Instance.IsUserLogged())
            DataBaseManager.Instance.UpdateUserData(false);

        maxLivesText.text = DataSaver.instance.maxHearts.ToString();
        TopBarControl.UpdateTopBar();
    }

    /// <summary>
    /// Items 0 to 3 cost 2000, 1200, 3000 and 9000 diamonds for 10000, 5000, 14000 and 55000 coins,
    /// so the index order does not follow the price order. Any other index buys nothing.
    /// </summary>
    public void PurchaseCoins (int itemNubmer)
    {
        DataSaver.instance.buyEvent.SetScene(SceneManager.GetActiveScene().name);
        DataSaver.instance.buyEvent.SetLevel(DataSaver.instance.GetMaxLevel());
        switch (itemNubmer)
        {
            case 0:
                // Example: with 2500 diamonds, item 0 leaves 500 diamonds and adds 10000 coins.
                if (DataSaver.instance.diamonds >= 2000)
                {
                    DataSaver.instance.coins += 10000;
                    DataSaver.instance.diamonds -= 2000;

                    DataSaver.instance.buyEvent.SetProduct("C1");
                    DataSaver.instance.buyEvent.SendEvent();
                }
                else
                {
                    noDiamondsWindow.SetActive(true);
                }
                break;
            case 1:
                if (DataSaver.instance.diamonds >= 1200)
                {
                    DataSaver.instance.coins += 5000;
                    DataSaver.instance.diamonds -= 1200;

                    DataSaver.instance.buyEvent.SetProduct("C2");
                    DataSaver.instance.buyEvent.SendEvent();
                }
                else
                {
                    noDiamondsWindow.SetActive(true);
                }
                break;
            case 2:
                if (DataSaver.instance.diamonds >= 3000)
                {
                    DataSaver.instance.coins += 14000;
                    DataSaver.instance.diamonds -= 3000;

                    DataSaver.instance.buyEvent.SetProduct("C3");
                    DataSaver.instance.buyEvent.SendEvent();
                }
                else
                {
                    noDiamondsWindow.SetActive(true);
                }
                break;
            case 3:
                if (DataSaver.instance.diamonds >= 9000)
                {
                    DataSaver.instance.coins += 55000;
                    DataSaver.instance.diamonds -= 9000;

                    DataSaver.instance.buyEvent.SetProduct("C4");
                    DataSaver.instance.buyEvent.SendEvent();
                }
                else
                {
                    noDiamondsWindow.SetActive(true);
                }
                break;
        }
        // Saves whether or not a trade happened; unlike the heart path, energy is not touched
        // here.
        DataSaver.instance.SaveData();

        if (FacebookManager.Instance.IsUserLogged())
            DataBaseManager.Instance.UpdateUserData(false);

        TopBarControl.UpdateTopBar();
    }
}
