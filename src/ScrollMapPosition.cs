using UnityEngine;

/// <summary>
/// Keeps where the level map was scrolled when a level starts, so Home opens there again.
/// </summary>
public class ScrollMapPosition : MonoBehaviour {

    /// <summary>The scrolled content of the map.</summary>
    public RectTransform content;

    static Vector2 lastPos;
    static bool saved;

    void Start()
    {
        if (saved)
            content.anchoredPosition = lastPos;
    }

    public void SaveLastPos()
    {
        lastPos = content.anchoredPosition;
        saved = true;
    }
}
