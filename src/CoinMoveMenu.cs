/*
 * Scatters a coin sprite toward a random nearby point for half a second, then flies it to Target
 * while shrinking it toward a fifth of Target's scale. On arrival it adds the rounded PointsToGive
 * to the saved coin count, refreshes the top bar, grows and fades the sprite, and destroys it a
 * second later.
 */
using UnityEngine;
using System.Collections;

public class CoinMoveMenu : MonoBehaviour {
	public Transform Target;
	public float speed = 1;
	public int ExplosionRange = 30;
	public float PointsToGive;
	public bool reached0 =  false;
	bool reached = false;
	
	Vector3 prepos;

	IEnumerator Start()
	{
		// The integer overload excludes the maximum, so this adds 1 to 8.
		speed+=Random.Range(1,9);
		prepos = new Vector3 (transform.position.x + Random.Range (-ExplosionRange, ExplosionRange), transform.position.y + Random.Range (-ExplosionRange, ExplosionRange), 0);
		yield return new WaitForSeconds (0.5f);
		reached0 = true;
	}
	
	
	// Update is called once per frame
	void Update () {
		//warm up coin's sprite
		if (!reached0) {
			// The lerp factor is 0.001 × speed per second, so the drift is very slow; speed 5
			// moves 0.5% of the gap per second.
			transform.position = Vector3.Lerp(transform.position, prepos, (speed - speed*0.999f) * Time.deltaTime);
			transform.localScale = Vector3.MoveTowards(transform.localScale, Target.localScale * 0.2f, (speed - speed*0.999f) * Time.deltaTime);
		}
		
		//main movement of coin
		if (reached0) {
			transform.position = Vector3.MoveTowards(transform.position, Target.position, (speed + 30) * Time.deltaTime);
			transform.localScale = Vector3.MoveTowards(transform.localScale, Target.localScale * 0.2f, (speed + 26) * Time.deltaTime);
		}

		//reached end
		if (transform.position == Target.transform.position && !reached && reached0) {
			DataSaver.instance.coins += Mathf.RoundToInt(PointsToGive);
			TopBarControl.UpdateTopBar ();
			Destroy(gameObject, 1);
			reached = true;
		}
		//reached end - fadeout
		if (reached) {
			// The scale grows 7% per frame during the fade.
			transform.localScale *= 1.07f;
			GetComponent<UnityEngine.UI.Image> ().color = new Color (255,255,255, GetComponent<UnityEngine.UI.Image> ().color.a - 0.05f);
		}
	}
}
