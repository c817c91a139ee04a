/*
 * Counts ball entries into the goal trigger and turns on the net walls on each entry. RestartLevel
 * resets the count and turns the walls off again.
 */
using UnityEngine;

public class GoalDetection : MonoBehaviour {
    public GameObject[] netWalls;
    int numGoals = 0;
    bool _checked = false;

    // Use this for initialization
    void Start () {
        _checked = false;
        numGoals = 0;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Ball"))
        {
            numGoals++;

            // The walls stay active until DisableWalls or RestartLevel runs.
            for(int i=0; i < netWalls.Length; i++)
            {
                netWalls[i].SetActive(true);
            }
        }
    }

    public void DisableWalls()
    {
        
        for (int i = 0; i < netWalls.Length; i++)
        {
            netWalls[i].SetActive(false);
        }
    }

    public void RestartLevel()
    {
        _checked = false;
        DisableWalls();
        numGoals = 0;
    }
}
