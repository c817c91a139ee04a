/*
 * Shows the loading screen, saves player data and pushes it to the database when the user is
 * logged in to Facebook. It then resets the time scale and loads the named scene asynchronously
 * while driving the progress bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelLoader : MonoBehaviour {

    public GameObject LoadingScreen;
    public Scrollbar LoadingBar;

    public bool LoadDone;



    public void LoadMyLevel(string levelname)
    {
        if (LoadingScreen != null)
            LoadingScreen.SetActive(true);

        StartCoroutine(LevelCoroutine(levelname));
    }


    IEnumerator LevelCoroutine(string loadthislevel)
    {
        DataSaver.instance.SaveData();
        if (FacebookManager.Instance.IsUserLogged())
        {
            DataBaseManager.Instance.UpdateUserData(false);
        }
        // Time scale is reset because the WaitForSeconds below runs on scaled time and would never
        // finish at 0.
        Time.timeScale = 1;
        yield return new WaitForSeconds(0.5f);
        
        AsyncOperation async = Application.LoadLevelAsync(loadthislevel);
        
        while (!async.isDone)
        {
            // Progress holds at 0.9 until activation, so dividing by 0.9 fills the bar; for
            // example, 0.45 shows as 0.5.
            LoadingBar.size = async.progress / 0.9f;
            yield return null;
        }
        
        if (async.isDone)
        {
            LoadDone = true;
        }
    }
}
