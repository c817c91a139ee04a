/*
 * Switches the bottom window between content panels by index. WindowOn and ActualContetnt record
 * whether it is open and which panel it shows. Indices below 5 open the window, swap the panel or
 * close it. Index 5 only hides panels 0 to 3, leaving BotWindowScript to hide the window after its
 * animation.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class CallBotWindow : MonoBehaviour
{

	public GameObject BotWindow;
	public Text title;
	public Transform[] Content;
	public Sprite[] icons;
	public int ActualContetnt;
	public bool WindowOn;
	
	private Vector3 missionContentStartPos;
	public Image iconImage;

	private void Start()
	{
		FlurryUse.instance.intentosNivel = 0;
		// When this check passes, clicking child 2's button is simulated once at startup.
		if (DataSaver.instance.missionReqs[DataSaver.instance.currMission] <= DataSaver.instance.currMission)
        {
			transform.GetChild(2).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

		}
		// The start position is saved here so later calls to CallMe(2) can put this child back.
		missionContentStartPos = Content[2].transform.GetChild(0).localPosition;
	}

	public void CallMe(int ClickedContent)
	{
		Debug.Log("clickedContent: " + ClickedContent);
		if (ClickedContent > 0 && ClickedContent < 5)
		{
			// Only 1 to 4 change the icon, so the icons array needs at least five entries.
			iconImage.sprite = icons[ClickedContent];
		}
		if (ClickedContent == 1)
		{
			title.text = Localization.GetString(DataSaver.instance.GameLanguage, "Title.Travels");
		}
		if (ClickedContent == 2)
		{
			title.text = Localization.GetString(DataSaver.instance.GameLanguage, "Title.Missions");
		}
		if (ClickedContent == 3)
		{
			title.text = Localization.GetString(DataSaver.instance.GameLanguage, "Title.Statistics");
		}
		if (!WindowOn && ClickedContent < 5)
		{
			BotWindow.GetComponent<Animation>().Play();
			// Cancels any hide still pending from BotWindowScript.Close so the reopened window
			// stays up.
			BotWindow.GetComponent<BotWindowScript>().StopIt();
			BotWindow.gameObject.SetActive(true);
			Content[ClickedContent].gameObject.SetActive(true);
			WindowOn = true;
			ActualContetnt = ClickedContent;
		}
		else if (ActualContetnt != ClickedContent && ClickedContent < 5)
		{
			BotWindow.gameObject.SetActive(true);
			Content[ActualContetnt].gameObject.SetActive(false);
			Content[ClickedContent].gameObject.SetActive(true);
			ActualContetnt = ClickedContent;
		}
		else if (ActualContetnt == ClickedContent && ClickedContent < 5)
		{
			Content[ClickedContent].gameObject.SetActive(false);
			BotWindow.gameObject.SetActive(false);
			WindowOn = false;
		}
		if (ClickedContent == 5 && WindowOn)
		{
			for (int i = 0; i <= 3; i++)
			{
				Content[i].gameObject.SetActive(false);
			}
			WindowOn = false;
		}
		if (ClickedContent == 2)
		{
			Content[2].transform.GetChild(0).localPosition = missionContentStartPos;
		}
	}
}
