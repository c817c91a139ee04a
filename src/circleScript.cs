using UnityEngine;

/// <summary>Circle targets: the circle hit multiplies a goal's points (DebugScript.Goal adds one).</summary>
public class circleScript : MonoBehaviour {

	public static int multiplicator;
}
