using UnityEngine;

/// <summary>
/// A circle target of a circles level: the ball entering it raises the multiplier of the kick's goal
/// (DebugScript.Goal adds one); a new kick (Shoot) starts it again from 0.
/// </summary>
public class circleScript : MonoBehaviour {

	public static int multiplicator;

	void OnTriggerEnter (Collider other) {
		if (other.CompareTag("Ball"))
			multiplicator++;
	}
}
