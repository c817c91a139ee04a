/*
 * Shows a window on a random roll and closes it with an animation. CheckOpen rolls once per
 * instance and keeps that result for later calls. CloseWindow plays the sound and, if the object
 * is active, runs the close clip before deactivating it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationCloser : MonoBehaviour {
    bool setUp = false;

    public AudioSource audioSource;
    public AudioClip openWindow;
    int shouldOpen = 3;





    public void CheckOpen()
    {
        if (!setUp)
        {
            // The integer Random.Range excludes its maximum, so values run 0 to 9 and the 0–3
            // check below passes four times in ten.
            shouldOpen = Random.Range(0, 10);
            setUp = true;
        }

        if (shouldOpen <= 3)
        {
            gameObject.SetActive(true);
        }
    }

    public void CloseWindow()
    {
        audioSource.clip = openWindow;
        audioSource.Play();
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Close());
        }
    }

    IEnumerator Close()
    {
        GetComponent<Animation>().Play("CloseAnim");
        yield return new WaitForSeconds(GetComponent<Animation>().GetClip("CloseAnim").length);
        gameObject.SetActive(false);
    }

    public void PlayOpenSound()
    {
        audioSource.clip = openWindow;
        audioSource.Play();
    }
}
