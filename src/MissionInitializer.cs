/*
 * Initializes each mission in array order, one per frame, through a coroutine started by
 * InitializeAll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionInitializer : MonoBehaviour {
    public SingleMissionScript[] missions;

    public void InitializeAll()
    {
        StartCoroutine(InitializeMissions());  
    }

    public IEnumerator InitializeMissions()
    {
        for (int i = 0; i < missions.Length; i++)
        {
            missions[i].InitializeMission();
            // Each mission's setup gets its own frame before the next mission starts.
            yield return new WaitForEndOfFrame();
        }
    }
}
