using UnityEngine;

/// <summary>
/// Runs in edit mode too, turning the main camera toward t every frame.
/// </summary>
[ExecuteInEditMode]
public class LookAtEditorCamera : MonoBehaviour {

	public Camera cam;
	public Transform t;

	// Use this for initialization
	void Start () {
		// Replaces any camera assigned in the inspector.
		cam = Camera.main;
	}
	
	// Update is called once per frame
	void Update () {
		if(t != null)
			cam.transform.LookAt(t);
	}
}
