using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the missions page. Its mission is missionNumber, an index into
/// DataSaver.missionReqs: below currMission it is done, equal to it it is the current one (stars
/// gathered in currMissionCounter toward the requirement), above it it is locked.
/// </summary>
public class SingleMissionScript : MonoBehaviour {

    public enum RewardType { Coins, Diamonds }

    public int missionNumber;
    public RewardType rewardType;
    public int rewardAmount;

    public Text progressText;
    public Image progressBar;
    public Text rewardText;
    public GameObject doneMark;
    public GameObject lockedMark;
    public Button claimButton;

    public MissionInitializer initializer;

    public void InitializeMission()
    {
        int req = DataSaver.instance.missionReqs[missionNumber];
        int current = DataSaver.instance.currMission;
        rewardText.text = rewardAmount.ToString();

        doneMark.SetActive(missionNumber < current);
        lockedMark.SetActive(missionNumber > current);
        claimButton.gameObject.SetActive(missionNumber == current);

        if (missionNumber < current)
        {
            progressText.text = req + "/" + req;
            progressBar.fillAmount = 1;
        }
        else if (missionNumber == current)
        {
            // The counter may pass the requirement; the text stops at it.
            int counter = Mathf.Min(DataSaver.instance.currMissionCounter, req);
            progressText.text = counter + "/" + req;
            progressBar.fillAmount = (float)counter / req;
            claimButton.interactable = DataSaver.instance.currMissionCounter >= req;
        }
        else
        {
            progressText.text = "0/" + req;
            progressBar.fillAmount = 0;
        }
    }

    /// <summary>
    /// Claim button: only the current, completed mission pays, once, then the next one starts from
    /// an empty counter.
    /// </summary>
    public void ClaimReward()
    {
        if (missionNumber != DataSaver.instance.currMission || DataSaver.instance.currMissionCounter < DataSaver.instance.missionReqs[missionNumber])
            return;

        switch (rewardType)
        {
            case RewardType.Coins:
                DataSaver.instance.coins += rewardAmount;
                break;
            case RewardType.Diamonds:
                DataSaver.instance.diamonds += rewardAmount;
                break;
        }
        DataSaver.instance.currMission++;
        DataSaver.instance.currMissionCounter = 0;
        DataSaver.instance.SaveData();
        if (FacebookManager.Instance.IsUserLogged())
            DataBaseManager.Instance.UpdateUserData(false);
        TopBarControl.UpdateTopBar();
        initializer.InitializeAll();
    }
}
