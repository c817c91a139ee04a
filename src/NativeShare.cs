/*
 * Shares a screenshot through the Android share sheet. ShareBtnPress swaps the listed objects on
 * and off and starts ShareScreenshot. ShareScreenshot captures the screen, sends an ACTION_SEND
 * intent outside the editor, and then waits until the app regains focus. When the app resumes,
 * OnApplicationPause restores the objects and clears isProcessing, which lets the button start
 * another share.
 */
using UnityEngine;
using System.Collections;
using System.IO;


public class NativeShare : MonoBehaviour 
{
	bool isProcessing;
	bool isFocus;

	public GameObject[] toDeactivate;
	public GameObject[] toActivate;

	public void ShareBtnPress()
	{
		// isProcessing stays true from the start of the coroutine until a resume, so presses in
		// between start nothing.
		if (!isProcessing)
		{
            MacroAdsManager.Instance.noAdAfterOnPause = true;

            for (int i = 0; i < toDeactivate.Length; i++)
			{
				toDeactivate[i].SetActive(false);
			}

			for (int i = 0; i < toActivate.Length; i++)
			{
				toActivate[i].SetActive(true);
			}

			StartCoroutine( ShareScreenshot() );
		}
	}

	IEnumerator ShareScreenshot()
	{
        isProcessing = true;

        // Waiting for the end of the frame lets the swapped UI render before the capture.
        yield return new WaitForEndOfFrame();

		// The second argument renders the shot at twice the screen resolution.
		ScreenCapture.CaptureScreenshot("screenshot.png", 2);

		string destination = Path.Combine (Application.persistentDataPath, "screenshot.png");

		// This is a realtime wait, so it still passes when Time.timeScale is zero, and it gives
		// the file time to be written before it is shared.
		yield return new WaitForSecondsRealtime (0.3f);

        if (!Application.isEditor)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);

            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "Check my outfit!");
            intentObject.Call<AndroidJavaObject>("setType", "image/png");

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Send your outfit");
            currentActivity.Call("startActivity", chooser);

            yield return new WaitForSecondsRealtime(1f);

            
		}

        yield return new WaitUntil(() => isFocus);

    }

	void OnApplicationPause(bool pause) 
	{
        isFocus = !pause;
        if (isFocus)
        {
            for (int i = 0; i < toDeactivate.Length - 2; i++)
            {
                toDeactivate[i].SetActive(true);
            }

            for (int i = 0; i < toActivate.Length; i++)
            {
                toActivate[i].SetActive(false);
            }


            isProcessing = false;
        }
    }
}
