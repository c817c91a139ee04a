using UnityEngine;

public class LineCreator : MonoBehaviour {

	public Transform LevelsParent;
	private LineRenderer myline;

	void Start () {
		// accessing the line renderer
		myline = gameObject.GetComponent<LineRenderer>();

		// one vertex per level
		myline.SetVertexCount(LevelsParent.childCount);
		myline.sortingOrder = 4;
		myline.sortingLayerName = "UI";
		for (int i=0; i<LevelsParent.childCount; i++) {
				// Children must be named "Level (1)" to "Level (n)"; vertex i goes to "Level
				// (i+1)".
				myline.SetPosition(i, LevelsParent.Find("Level (" + (i+1) + ")").position);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
