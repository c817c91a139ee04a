/*
 * Sets up and dismisses the bottom window that CallBotWindow opens. On enable it shows the icon
 * and localized title for the item that is active. Close tells CallBotWindow to hide every panel,
 * plays the exit animation and then hides the window after a delay. StopIt, which CallMe calls
 * when it reopens the window, cancels that pending hide.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class BotWindowScript : MonoBehaviour
{

	public Sprite[] Icons;
	public GameObject[] Items;
    public Button[] butts;
	public Text Title;
	public Image Icon;
	private bool canDisable;
	public CallBotWindow callin;

	public void OnEnable()
	{
		string gameLanguage = DataSaver.instance.GameLanguage;
        // If several items are active, the last one sets the icon. Only indices 0 to 2 also set a
        // title.
        for (int i = 0; i < this.Items.Length; i++)
        {
            if (Items[i].activeInHierarchy)
            {
                Icon.sprite = Icons[i];
                if (i + 1 == 1)
                    Title.text = Localization.GetString(gameLanguage, "Title.Travels");
                if (i + 1 == 2)
                    Title.text = Localization.GetString(gameLanguage, "Title.Missions");
                if (i + 1 == 3)
                    Title.text = Localization.GetString(gameLanguage, "Title.Statistics");
                Debug.Log(i);
            }
        }
    }

	public void closeWindow()
	{
		if (gameObject.activeInHierarchy)
		{
			// Close only runs as a coroutine on an active object, so this check comes first.
			StartCoroutine(this.Close());
		}
	}

	public IEnumerator Close()
	{
		// Passing 5 makes CallMe deactivate content panels 0 to 3 and clear WindowOn.
		this.callin.CallMe(5);
		this.canDisable = true;
		GetComponent<Animation>().Play("BotWindowOut");
		yield return new WaitForSeconds(0.8f);
		// The flag is false if StopIt ran during the 0.8 second wait, which leaves the reopened
		// window visible.
		if (this.canDisable)
		{
			gameObject.SetActive(false);
		}
        // The buttons are made interactable again whether or not the window was hidden.
        for (int x = 0; x < butts.Length; x++)
            butts[x].interactable = true;

    }

	public void StopIt()
	{
		this.canDisable = false;
	}

}
