/*
 * Sets up a tutorial overlay for one phase. EnableTut turns the object on, records the phase and
 * hides the goalkeeper, stands, super shot and buttons when that phase's Phase entry lacks them.
 * It sets every wall child to the phase's hasWall flag and plays the phase's finger animation.
 * GetPosition then returns the shooting position for the recorded phase, and SwitchSprite picks a
 * finger sprite by index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TutorialScript : MonoBehaviour {

	public Phase[] phases;
	public int currPhase;

    private Animation fingerAnim;

    public Sprite[] fingerPhases;

    public bool tutorial;

    public Image finger;

    public GameObject goalKeeper;

    public GameObject[] gradas;

    public bool _isWorldCup = true;

    public GameObject[] buttons;

    public GameObject superShoot;

    public GameObject wallParent;

    [Serializable]
	public class Phase {
		public bool hasGoalKeeper;
		public bool hasGradas;
		public bool hasSuperShoot;
		public bool hasButtons;
		public bool hasWall;
		public string fingerAnimName;
		public Vector3 shootingPos; 
	}

    public void EnableTut (int phase) {
        tutorial = true;
        gameObject.SetActive(true);
        currPhase = phase;

        // These objects are only hidden here and never shown, so anything an earlier phase
        // disabled stays off.
        if (!phases[phase].hasGoalKeeper)
        {
            goalKeeper.SetActive(false);
        }
        // The stands are only touched when _isWorldCup is true.
        if (_isWorldCup && !phases[phase].hasGradas)
        {
            for (int i = 0; i < gradas.Length; i++)
            {
                gradas[i].SetActive(false);
            }
        }
        Debug.Log("Works Disabled");

        if (!phases[phase].hasSuperShoot)
        {
            superShoot.SetActive(false);
        }
        if (!phases[phase].hasButtons)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].SetActive(false);
                Debug.Log(buttons[i].name + "Disabled");
            }
        }

        // Unlike the other flags, the wall is switched both on and off to match the phase.
        for (int i = 0; i < wallParent.transform.childCount; i++)
        {
            wallParent.transform.GetChild(i).gameObject.SetActive(phases[phase].hasWall);
        }

        

        // The clip name must exist on this object's Animation component, which is fetched here
        // rather than through fingerAnim.
        GetComponent<Animation>().Play(phases[currPhase].fingerAnimName);
	}

    public void SwitchSprite(int state)
    {
        finger.sprite = fingerPhases[state];
    }

    public Vector3 GetPosition(){
		return phases [currPhase].shootingPos;
	}
}
