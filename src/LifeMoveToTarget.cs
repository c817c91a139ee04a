/*
 * Over half a second, moves this object from its start position to TargetPos, which is read anew
 * each frame, and scales the object to one.
 */
using UnityEngine;
using System.Collections;

public class LifeMoveToTarget : MonoBehaviour {
	public Transform TargetPos;

	void Start () {
		StartCoroutine (MoveToTarget (0.5f));
	}

	IEnumerator MoveToTarget(float duration)
	{
		Vector3 currentPos = transform.position;
		Vector3 locScale = transform.localScale;
		float t = 0f;
		while(t < 1f)
		{
			// Lerp clamps t, so the last step lands on the target.
			t += Time.deltaTime/duration;
			transform.position = Vector3.Lerp(currentPos, TargetPos.position, t);
			transform.localScale = Vector3.Lerp (locScale, Vector3.one, t);
			yield return null;
		}
	}
}
