/*
 * Runs the continue offer after a game ends. A fill bar counts down and, if it empties, presses
 * the No button. Paying diamonds grants extra shots (15 in timer mode, 3 otherwise) and doubles
 * the price of the next offer.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueTimer : MonoBehaviour
{

    public Image Filler, NoButt, YesButt, rewIcon;
    public Text CostText, rewText;
    public bool called;
    public GameObject NoMoreDiamonds;
    public Sprite shoeSprite;
    public int diamondCost;
    public bool waitingforbuying;
    public static bool CallContinueAgain;

    void Start() {
        diamondCost = GetDiamondCost();
        CostText.text = diamondCost.ToString ();
		if (LevelManager.Timer) {
			rewText.text = "+15";
		} else {
			rewText.text = "+3";
			rewIcon.sprite = shoeSprite;
		}
	}
		
    void Update()
    {
        if (!waitingforbuying)
            Filler.fillAmount -= .002f;

        // Image clamps fillAmount at 0, so this exact check is reached, and called makes it fire
        // once.
        if (Filler.fillAmount == 0 && !called)
        {
            NoButt.GetComponent<Button>().onClick?.Invoke();
            gameObject.SetActive(false);
            CostText.text = (LevelManager.LevelInt * 2).ToString();
            called = true;
        }
		
    }

    public void OhTheyClickedYes()
    {
		if (diamondCost <= DataSaver.instance.diamonds ) {
			if (LevelManager.Timer) {
				LevelManager.currShoots += 15;
			} else {
				LevelManager.currShoots += 3;
			}
			DataSaver.instance.diamonds -= diamondCost;
			LevelManager.gameDone = false;
			Filler.fillAmount = 1;
			gameObject.SetActive (false);
			TopBarControl.UpdateTopBar ();
			diamondCost *= 2;
			CostText.text = diamondCost.ToString ();
		} else {
			GetComponent<Animation>().Play("MiniShopIn");
			// Pauses the countdown while the shop is shown.
			waitingforbuying = true;
		}
    }

	/// <summary>
	/// Up to level 40 the cost is level × (2 + level / 5) with integer division: level 12 gives 12
	/// × 4 = 48 and level 40 gives 400. Levels 41 to 99 cost level × 10, and higher levels cost
	/// 990.
	/// </summary>
	int GetDiamondCost()
	{
		int cost = 0;
		int multiplier = 2 + (LevelManager.LevelInt / 5);
		if (LevelManager.LevelInt <= 40) {
			cost = LevelManager.LevelInt * multiplier;
			return cost;
		}

		if (LevelManager.LevelInt <= 99) {
			cost = LevelManager.LevelInt * 10;
			return cost;
		}

		return 990;
	}

}
