/*
 * Fills the level details panel from the persistent LevelData object and starts the level.
 * ReciveUpdateData copies the level's settings, then shows either the tournament layout or the
 * normal one with star requirements and rewards. PrepareLevelToLoad loads the level scene when
 * hearts cover the cost, and otherwise opens the reset offer for the level's checkpoint. Once
 * loading has begun, started stops a second load and stops the panel from closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelDetails : MonoBehaviour {

    public int SelectedGameMode;
    public int LevelInt;
    public bool IsTimer;
    public int MaxShots;
    public int GoldRew;
    public int SilverRew;
    public int BronzeRew;
    public int GoldReq;
    public int SilverReq;
    public int BronzeReq;
    public int Best;
    public int Cost;
    public int checkpointnumber;

    public bool tournament;
    bool started;
    public int tournamentNumber;

    public Text ModeTitle;
    public Text GoldReqText;
    public Text SilverReqText;
    public Text BronzeReqText;
    public Text GoldRewText;
    public Text SilverRewText;
    public Text BronzeRewText;
    public Text CostRewText;
    public Text LevelNumberText;

    public GameObject Stars3;
    public GameObject Stars2;
    public GameObject Stars1;

    public Image bandera;

    public GameObject ResetLives;
    public Image LifeTopBar;
    public Image playButtonLife;

    public ScrollMapPosition SaverMap;
    public GameObject LifeAnimationObject;

    public Sprite[] Icons;
    public Sprite[] Banderas;
    public Sprite heartSprite;
    public Image Icon;

    public LevelSystem lvlSys;

    public CoinToTarget objPref;

    public GameObject normalLevel;
    public GameObject tournamentLevel;

    public void ReciveUpdateData()
    {
        // The object is looked up by name on each call, so it must exist under exactly the name
        // LevelData.
        LevelData parameters = GameObject.Find("LevelData").GetComponent<LevelData>();

        checkpointnumber = parameters.checkpointnumber;
        LevelInt = parameters.LevelInt;
        IsTimer = parameters.IsTimer;
        MaxShots = parameters.MaxShots;
        GoldRew = parameters.GoldRew;
        SilverRew = parameters.SilverRew;
        BronzeRew = parameters.BronzeRew;
        GoldReq = parameters.GoldReq;
        SilverReq = parameters.SilverReq;
        BronzeReq = parameters.BronzeReq;
        Best = parameters.Best;
        Cost = parameters.Cost;
        SelectedGameMode = parameters.SelectedGameMode;
        tournament = parameters.Tournament;

        ModeTitle.text = Localization.GetString(DataSaver.instance.GameLanguage, "LevelDetails.Mode" + SelectedGameMode);

        if (tournament)
        {
            // Only the next unplayed level gets the playable tournament layout (child 0) with its
            // cost, and other tournament levels show child 1.
            if (LevelInt == DataSaver.instance.completedLevels + 1)
            {
                tournamentLevel.transform.GetChild(0).gameObject.SetActive(true);
                tournamentLevel.transform.GetChild(1).gameObject.SetActive(false);
                ModeTitle.text = Localization.GetString(DataSaver.instance.GameLanguage, "LevelDetails.Tournament");
                tournamentLevel.SetActive(true);
                normalLevel.SetActive(false);

                CostRewText.text = "" + Cost;

                // The flag sprite is indexed by the current stage, so Banderas is read at that
                // stage number.
                bandera.sprite = Banderas[DataSaver.instance.currentStage];
            }
            else
            {
                tournamentLevel.transform.GetChild(0).gameObject.SetActive(false);
                tournamentLevel.transform.GetChild(1).gameObject.SetActive(true);

                tournamentLevel.SetActive(true);
                normalLevel.SetActive(false);

                bandera.sprite = Banderas[DataSaver.instance.currentStage];
            }
        }
        else
        {

            int icon = SelectedGameMode;
            // Mode 8 reuses icon 4, and every other mode indexes Icons by its own number.
            if (SelectedGameMode == 8)
            {
                icon = 4;
            }

            normalLevel.SetActive(true);
            tournamentLevel.SetActive(false);

            Icon.sprite = Icons[icon];
            GoldReqText.text = "" + GoldReq;
            SilverReqText.text = "" + SilverReq;
            BronzeReqText.text = "" + BronzeReq;
            GoldRewText.text = "" + GoldRew;
            SilverRewText.text = "" + SilverRew;
            BronzeRewText.text = "" + BronzeRew;
            CostRewText.text = "" + Cost;

            LevelNumberText.text = Localization.GetString(DataSaver.instance.GameLanguage, "LevelDetails.Level") + " " + LevelInt;
        }
    }

    public void PrepareLevelToLoad()
    {
        SaverMap.SaveLastPos();

        // Cost is compared with hearts; without enough hearts the reset offer for the level's
        // checkpoint opens, read now: the tutorial sends its level before SetupCheckpoints tags it.
        if (Cost <= DataSaver.instance.hearts)
        {
            // started makes repeated taps start only one load.
            if (!started)
            {
                StartCoroutine(LoadMyLevel());
                started = true;
            }
        }
        else
        {
            // levelData is indexed by LevelInt itself, and the checkpoint is sent zero-based:
            // checkpoint 3 sends 2.
            lvlSys.SendReseetData(lvlSys.levelData[LevelInt].checkPointNumber - 1);
        }
    }

    IEnumerator LoadMyLevel()
    {
        // The scene name is fixed as Level1 for every level.
        GameObject.Find("LoadingScreen").GetComponent<LevelLoader>().LoadMyLevel("Level1");
        yield return null;
    }

    public void CloseWindow()
    {
        if (!started)
        {
            // The object is deactivated after a fixed 0.2 s, whatever the length of the LvlDetails
            // clip.
            gameObject.GetComponent<Animation>().Play("LvlDetails");
            StartCoroutine(dizable());
        }
    }

    IEnumerator dizable()
    {
        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);
    }
}
