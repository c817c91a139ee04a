/*
 * Each time the object is enabled, lowers the alpha of its shared material's _TintColor from 1
 * toward 0 by 0.01 per frame, about 100 frames, then deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeOut : MonoBehaviour {

    private Material mat;

    void Awake()
    {
        // The shared material is changed, so every renderer using it fades together.
        mat = GetComponent<MeshRenderer>().sharedMaterial;
    }

    void OnEnable()
    {
        StartCoroutine(fadeOut());
    }

    //Fade out del color rojo
    IEnumerator fadeOut()
    {
        float alfa = 1f;

        while (alfa > 0f)
        {
            yield return new WaitForEndOfFrame();
            alfa = alfa - 0.01f;
            mat.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, alfa));
        }

        gameObject.SetActive(false);
    }
}
