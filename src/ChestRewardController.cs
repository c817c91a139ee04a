/*
 * Shows a star-progress chest and plays the reward sequence for stars gained since the last visit.
 * CheckStars is the entry point. It banks the gain held in the static counters into DataSaver,
 * works out which track item is being filled, draws the bar and starts AnimationsStart. That
 * coroutine flies each new star in. When a star meets an item's requirement, it starts OpenChest
 * and waits until CollectChest changes currItem, then carries any leftover stars into the next
 * item. Finished sequences hand control on through startActions.NextPhase().
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChestRewardController : MonoBehaviour
{
    public Image topPart;
    public Sprite[] states;
    /// <summary>
    /// Static and shared. CheckStars takes currentStars minus previousStars as the new stars, then
    /// zeroes both so a second call banks nothing.
    /// </summary>
    public static int previousStars;
    public static int currentStars;

    /// <summary>
    /// stars[i] is shown for the i-th new star, and after a chest opens the leftover stars use
    /// stars[j + 1].
    /// </summary>
    public GameObject[] stars;
    public GameObject reciverStar;

    public bool collected;
    public Image itemImage;
    public CustomizationManager textureTaker;

    int addedStars;

    /// <summary>
    /// Stars held before this gain. CollectChest adds pointsToAdd to it to get the total after the
    /// gain.
    /// </summary>
    public int storyProgress;
    public int currItem;
    public Item[] items;
    [System.Serializable]
    public class Item
    {
        /// <summary>
        /// x indexes the gear category and y the item within it, both in textureTaker.imagenes and
        /// in DataSaver equipments.
        /// </summary>
        public Vector2 itemLocation;
        /// <summary>
        /// Stars needed for this item on top of all earlier items, since the track is cumulative.
        /// </summary>
        public int starsReq;
    }

    public Text starsText;
    public Image starsBar;

    public Button chestButton;

    /// <summary>
    /// Stars already counted toward items[currItem].
    /// </summary>
    int currStars;
    /// <summary>
    /// Stars gained this time, animated one by one.
    /// </summary>
    int pointsToAdd;
    bool waitingForOpening;
    public HomeStartActionController startActions;


    public void CheckStars()
    {
        int totalStars = 0;
        for(int i = 0; i < items.Length; i++)
        {
            totalStars += items[i].starsReq;
        }

        // If the counters went down, nothing is banked and pointsToAdd keeps its previous value.
        if (currentStars >= previousStars)
        {
            pointsToAdd = currentStars - previousStars;
            DataSaver.instance.savedAllStars = DataSaver.instance.savedAllStars + pointsToAdd;
        }
        previousStars = 0;
        currentStars = 0;
        int allStars = 0;

        // Uses the larger of the two saved star totals.
        if (DataSaver.instance.allStars > DataSaver.instance.savedAllStars)
        {
            allStars = DataSaver.instance.allStars;
        }
        if (DataSaver.instance.allStars <= DataSaver.instance.savedAllStars)
        {
            allStars = DataSaver.instance.savedAllStars;
        }

        // Progress before this gain, so the bar starts where the player left it and the animation
        // adds the new stars on top.
        storyProgress = allStars - pointsToAdd;

        int starsCounter = 0;
        // Walks the cumulative requirements. With starsReq 3, 5, 4 and storyProgress 6, only the
        // first item fits (3 ≤ 6; 8 and 7 do not), so currItem goes up by one and starsCounter
        // ends at 3.
        for (int i = 0; i < items.Length; i++)
        {
            if(items[i].starsReq + starsCounter <= storyProgress)
            {
                starsCounter += items[i].starsReq;
                currItem += 1;
            }
        }

        // Remainder toward the current item. In the example 6 − 3 = 3, so with currItem starting
        // at 0 the label reads 3/5 and the fill is 0.6.
        currStars = storyProgress - (starsCounter);

        // If every item is already earned, currItem equals items.Length: the last item is shown
        // with a full bar, and no star is left to fill it again.
        if (currItem == items.Length)
        {
            currItem--;
            currStars = items[currItem].starsReq;
        }
        // A count at or above the requirement is drawn as a full bar.
        if (currStars < items[currItem].starsReq)
        {
            starsText.text = currStars + "/" + items[currItem].starsReq;
            starsBar.fillAmount = (float)currStars / items[currItem].starsReq;
        }

        else
        {
            starsText.text = items[currItem].starsReq + "/" + items[currItem].starsReq;
            starsBar.fillAmount = 1;
        }
        StartCoroutine(AnimationsStart());
    }

    /// <summary>
    /// Stars are released with growing gaps of i/4 s, and each star's label update is scheduled 2 s
    /// plus i/4 s after its launch.
    /// </summary>
    IEnumerator AnimationsStart()
    {
        if (pointsToAdd > 0)
        {
            yield return new WaitForSeconds(.5f);
            addedStars = 0;

            for (int i = 0; i < pointsToAdd; i++)
            {
                // Reached when the bar was already full on entry, as after every item is earned;
                // the background animation plays and the flow moves on.
                if (currStars + (1 + i) <= items[currItem].starsReq)
                {
                    StartCoroutine(waitForFeedback(i));
                    yield return new WaitForSeconds(i / 4f);
                    stars[i].SetActive(true);
                    addedStars += 1;
                    // The star that exactly meets the requirement opens the chest. The 5 s wait
                    // covers OpenChest's 2.5 s delay and its unlock animation.
                    if (currStars + (1 + i) == items[currItem].starsReq)
                    {
                        StartCoroutine(OpenChest());
                        yield return new WaitForSeconds(5f);
                        // Keeps only the overflow past the requirement, which is zero here, so the
                        // next item starts empty.
                        currStars += 1 + i - items[currItem].starsReq;
                        var currItemNew = currItem;
                        // Blocks until CollectChest, called from outside this coroutine, moves
                        // currItem to the next item.
                        while (currItemNew == currItem)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        starsText.text = 0 + "/" + items[currItem].starsReq;
                        starsBar.fillAmount = 0f / items[currItem].starsReq;

                        // Leftover stars go to the new item through waitForFeedback2.
                        for (int j = 0; j < pointsToAdd - addedStars; j++)
                        {
                            StartCoroutine(waitForFeedback2(j));
                            yield return new WaitForSeconds(i / 4f);
                            stars[j + 1].SetActive(true);
                            i++;
                        }
                    }

                }
                else
                {
                    GetComponent<Animation>().Play("ChestBg");
                    startActions.NextPhase();
                }
            }
        }
        else
        {
            GetComponent<Animation>().Play("ChestBg");
            startActions.NextPhase();
        }
    }

    /// <summary>
    /// Grants the item after 2.5 s: shows its sprite and marks it state 1 in equipments, which the
    /// customization screen lists with its price. It then saves, plays the unlock and syncs
    /// equipment when the user is logged in.
    /// </summary>
    IEnumerator OpenChest()
    {
        yield return new WaitForSeconds(2.5f);
        itemImage.sprite = textureTaker.imagenes[(int)items[currItem].itemLocation.x].imagen[(int)items[currItem].itemLocation.y];
        DataSaver.instance.equipments[(int)items[currItem].itemLocation.x][(int)items[currItem].itemLocation.y] = 1;
        DataSaver.instance.SaveData();
        GetComponent<AudioSource>().Play();
        GetComponent<Animation>().Play("ChestUnlock");
        if (FacebookManager.Instance.IsUserLogged())
            DataBaseManager.Instance.UpdateUserEquipment();
    }

    /// <summary>
    /// Counts earned items against the total after this gain, starting from currItem 0. Changing
    /// currItem releases the wait in AnimationsStart.
    /// </summary>
    public void CollectChest()
    {
        currItem = 0;
        int starsCounter = 0;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].starsReq + starsCounter <= storyProgress + pointsToAdd)
            {
                starsCounter += items[i].starsReq;
                currItem += 1;
            }
        }

        // Once every item is earned the last one stays shown, with a full bar, as CheckStars
        // shows it.
        int shown = currItem == items.Length ? items[--currItem].starsReq : 0;

        // The next item starts at 0.
        starsText.text = shown + "/" + items[currItem].starsReq;
        starsBar.fillAmount = (float)shown / items[currItem].starsReq;

        GetComponent<Animation>().Play("ChestCollect");
        StartCoroutine(WaitForCollect());
    }

    /// <summary>
    /// Gives the ChestCollect animation one second before moving on.
    /// </summary>
    IEnumerator WaitForCollect()
    {
        yield return new WaitForSeconds(1f);
        startActions.NextPhase();
    }


    /// <summary>
    /// Runs for the i-th new star 2 s plus i/4 s after its launch: plays the receiver, hides that
    /// star and raises the label to currStars + 1 + i.
    /// </summary>
    IEnumerator waitForFeedback(int i)
    {
        yield return new WaitForSeconds(2f);
        yield return new WaitForSeconds(i / 4f);
        reciverStar.GetComponent<Animation>().Play();
        StartCoroutine(DisableEm(i));
        starsText.text = (currStars + 1 + i) + "/" + items[currItem].starsReq;
        starsBar.fillAmount = (float)(currStars + 1 + i) / items[currItem].starsReq;

        // On the last star, NextPhase is skipped if that star completed the item, because the
        // collect path calls it through WaitForCollect.
        if (i == pointsToAdd - 1)
        {
            GetComponent<Animation>().Play("ChestBg");
            if((currStars + 1 + i) != items[currItem].starsReq)
                startActions.NextPhase();
        }
    }

    /// <summary>
    /// Same as waitForFeedback for stars after a chest opens. currStars is 0 then, so the label
    /// counts 1, 2 and so on, and the hidden star is shifted by one.
    /// </summary>
    IEnumerator waitForFeedback2(int i)
    {
        yield return new WaitForSeconds(2f);
        yield return new WaitForSeconds(i / 4f);
        reciverStar.GetComponent<Animation>().Play();
        StartCoroutine(DisableEm(i+1));
        starsText.text = (currStars + 1 + i) + "/" + items[currItem].starsReq;
        starsBar.fillAmount = (float)(currStars + 1 + i) / items[currItem].starsReq;
        Debug.Log(i + " " + pointsToAdd);

        if (i == pointsToAdd -1 )
        {
            GetComponent<Animation>().Play("ChestBg");
            startActions.NextPhase();
        }
    }

    /// <summary>
    /// Stops the star's particles first and hides it half a second later, so particles already
    /// emitted can play out.
    /// </summary>
    IEnumerator DisableEm(int childIndex)
    {
        stars[childIndex].GetComponent<ParticleSystem>().Stop();
        yield return new WaitForSeconds(0.5f);
        stars[childIndex].SetActive(false);

    }

    /// <summary>
    /// Sets the chest lid sprite from states by index.
    /// </summary>
    public void SwitchSprite(int state)
    {
        topPart.sprite = states[state];
    }
}
