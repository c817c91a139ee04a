/*
 * Unlocks a one-time gift once enough levels are done. SetGift compares rewardLevel with the last
 * gift level stored in PlayerPrefs and with completed levels. StartWindow then fills the reward
 * window, records this gift as collected and hides itself.
 */
using UnityEngine;

public class GiftScript : MonoBehaviour {
    public int rewardLevel;
    public int rewAmountA;
    public int rewAmountB;
    public WindowReward rewWindow;
    public bool enableRating;
    public bool isActive;

    public HomeStartActionController homeStarter;
    private void Start()
    {
        isActive = false;
    }

    public void SetGift()
    {
        // With no saved key nothing here changes, so isActive keeps its current value and the
        // object keeps its current state.
        if (PlayerPrefs.HasKey("LastGiftCollecte"))
        {
            if (PlayerPrefs.GetInt("LastGiftCollecte") < rewardLevel)
            {
                // Example: rewardLevel 5 activates once completedLevels reaches 4.
                if (DataSaver.instance.completedLevels >= rewardLevel - 1)
                {
                    isActive = true;
                    transform.localScale = Vector3.one;
                    GetComponent<Animation>().Play();
                    homeStarter.isGift = true;
                }
                else
                {
                    isActive = false;
                }
            }
            else
            {
                isActive = false;
                gameObject.SetActive(false);
            }
        }
    }

   
    public void StartWindow()
    {
        if (isActive)
        {
            isActive = false;
            rewWindow.gameObject.SetActive(true);
            rewWindow.rewToGiveB = rewAmountB; 
            rewWindow.B.text = rewAmountB.ToString();
            rewWindow.collected = false;
            // Storing rewardLevel makes later SetGift calls hide this gift, since the saved value
            // is no longer below rewardLevel.
            PlayerPrefs.SetInt("LastGiftCollecte", rewardLevel);
            rewWindow.rateBool = enableRating;
            gameObject.SetActive(false);
        }
    }
}
