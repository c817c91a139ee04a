/*
 * Debug scoring panel for goals: the point value cycles through 0, 25, 50 and 100 and is shown in
 * scoreText. Goal adds it to LevelManager's total and records a 0–3 score in DataSaver's last-goal
 * list.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugScript : MonoBehaviour {
    public int currPoints;
    public Text scoreText;
    // Use this for initialization
    void Start () {
        // Starting from 0, this sets the display to 100 at start.
        RemovePoints();
    }
    public void AddPoints()
    {
        if(currPoints == 0)
        {
            currPoints += 25;
        }
        else if (currPoints == 25)
        {
            currPoints += 25;
        }
        else if (currPoints == 50)
        {
            currPoints += 50;
        }
        else if (currPoints == 100)
        {
            currPoints = 0;
        }
        scoreText.text = currPoints.ToString();

    }
    public void RemovePoints()
    {
        if (currPoints == 0)
        {
            currPoints = 100;
        }
        else if (currPoints == 100)
        {
            currPoints = 50;
        }
        else if (currPoints == 50)
        {
            currPoints = 25;
        }
        else if (currPoints == 25)
        {
            currPoints = 0;
        }
        scoreText.text = currPoints.ToString();
    }
    public void Goal()
    {
        // Adds points scaled by the level multiplier and the circle multiplicator plus one; e.g.
        // 50 points with multipliers 2 and 1 add 200.
        LevelManager.totalGoals += LevelManager.multiplicador * currPoints * (circleScript.multiplicator+1);
        int score = currPoints;
        switch (currPoints)
        {
            case 0:
                score = 0;
                break;

            case 100:
                score = 3;
                break;

            case 25:
                score = 1;
                break;

            case 50:
                score = 2;
                break;
        }

        // Appending and then removing the oldest entry keeps lastGoalPoints the same length, a
        // rolling record of recent goals.
        DataSaver.instance.lastGoalPoints.Add(score);
        DataSaver.instance.lastGoalPoints.RemoveAt(0);
    }

}
