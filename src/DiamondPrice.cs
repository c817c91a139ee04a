/*
 * Sets its Text once at start. Stage 0 shows twice the completed levels above five (8 levels →
 * 16), or 10 otherwise; other stages show 216.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamondPrice : MonoBehaviour {
    void Start () {
        if (DataSaver.instance.currentStage == 0)
        {
            if (DataSaver.instance.completedLevels>5)
            {
                GetComponent<Text>().text = (DataSaver.instance.completedLevels*2).ToString();
            }
            else
            {
                GetComponent<Text>().text = "10";
            }
        }
        else
        {
            GetComponent<Text>().text = 216.ToString();
        }
    }
}
