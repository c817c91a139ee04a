/*
 * Steps the home screen through a fixed sequence of startup actions. StartActions sends players
 * who are still in the first stage's tutorial (fewer than three starred levels) to their tutorial
 * level, and otherwise calls NextPhase. NextPhase runs the action for the current phase, advances
 * the counter and calls itself again when a phase has nothing to do. Closing the bot window
 * resumes the sequence after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomeStartActionController : MonoBehaviour {

    public int phase;

    public ChestRewardController chestScript;

    public Button botButton;

    public LevelSystem levelSystem;

    public bool isGift;

    public GameObject rateWindow;

    public LevelLoader loader;

    public GameObject tutBlocker;
    public GameObject tutDesactivate;
    

    public void StartActions()
    {
        Debug.Log("haha" + DataSaver.instance.passedLevelsStars[DataSaver.instance.currentStage].Count);
        int tut = DataSaver.instance.passedLevelsStars[DataSaver.instance.currentStage].Count;
        // Example: stage 0 with one starred level sends level 2 without loading a scene, while any
        // later stage always goes to NextPhase.
        if (tut > 2 || DataSaver.instance.currentStage > 0)
        {
            NextPhase();
        }
        else if(tut == 0)
        {
            levelSystem.SendData(1);
            loader.LoadMyLevel("Level1");
            tutDesactivate.SetActive(false);
            tutBlocker.SetActive(true);
            Debug.Log("haha");
        }
        else if (tut == 1)
        {
            levelSystem.SendData(2);
            tutDesactivate.SetActive(false);
            tutBlocker.SetActive(true);
            Debug.Log("haha");
        }
        else if (tut == 2)
        {
            levelSystem.SendData(2);
            tutDesactivate.SetActive(false);
            tutBlocker.SetActive(true);
            Debug.Log("haha");
        }
    }

    public void FirstTimeActions()
    {
        // Phase -1 matches no case in NextPhase, so the first NextPhase call after this only moves
        // phase to 0.
        phase = -1;
        StartCoroutine(Chest());
    }

    public void NextPhase()
    {
        bool again = false;
        
        switch (phase)
        {
            case 0:
                StartCoroutine(Chest());
                break;
            case 1:
                // If the current mission's requirement is not met, again makes this call fall
                // through to phase 2 at once.
                if (DataSaver.instance.missionReqs[DataSaver.instance.currMission] <= DataSaver.instance.currMissionCounter)
                {
                    botButton.onClick.Invoke();
                    Debug.Log("OpenWindow");
                }
                else
                {
                    again = true;
                }
                break;
            // Without a gift, phase moves here and again at the end, skipping 3. The recursive
            // call then runs phase 4, for example 2 → 3 → 4 → SendData → 5.
            case 2:
                if (!isGift)
                {
                    phase++;
                    again = true;
                }
                break;

            case 3:
                if (isGift)
                {
                    rateWindow.SetActive(true);
                }
                break;
            case 4:
                levelSystem.SendData(DataSaver.instance.completedLevels + 1);
                break;
        }

        // Phase advances even when a case waits for the player, so after the phase 1 window opens,
        // CloseBotWindow sees phase 2.
        phase++;

        if (again)
        {
            NextPhase();
        }

        again = false;
        

    }

    IEnumerator Chest()
    {
        // Three end-of-frame waits delay CheckStars by three frames.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        chestScript.CheckStars();
    }

    public void CloseBotWindow()
    {
        // The sequence only resumes when the bot window was the pending step, phase 2.
        if (phase == 2)
        {
            StartCoroutine(WaitAfterCloseBotWindow());
        }
    }

    IEnumerator WaitAfterCloseBotWindow()
    {
        yield return new WaitForSeconds(0.5f);
        NextPhase();
    }
}
