/*
 * Animates a collected diamond: for half a second it drifts toward a random nearby point, then
 * flies to Target, credits PointsToGive to DataSaver, refreshes the top bar, then grows and fades
 * until it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


/// <summary>
/// Controls diamond movement
/// </summary>
public class DiamondMove : MonoBehaviour 
{
	public Transform Target;
	public float speed;
	public float PointsToGive;
	public bool reached0;
	bool reached;
	Vector3 prepos;
	public AudioSource audioSource;
	// Use this for initialization
	IEnumerator Start () 
	{
		// The integer overload excludes the upper bound, so this adds 1 or 2.
		speed += Random.Range (1,3);
		prepos = new Vector3 (transform.position.x + Random.Range (-2,2),
		                      transform.position.y + Random.Range (-5,5),
		                      0);
		yield return new WaitForSeconds (0.5f);
		reached0 = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!reached0) 
		{
			transform.position = Vector3.Lerp (transform.position, prepos, (speed - 30) * Time.deltaTime);
			transform.localScale = Vector3.MoveTowards (transform.localScale, Target.localScale*0.8f, (speed - 14) * Time.deltaTime);
		}
		if (reached0) 
		{
			// MoveTowards lands exactly on Target, so the equality check below can succeed.
			transform.position = Vector3.MoveTowards (transform.position, Target.position, (speed + 30) * Time.deltaTime);
			transform.localScale = Vector3.MoveTowards (transform.localScale, Target.localScale*0.5f, (speed - 26) * Time.deltaTime);
		}
		// The reached flag makes the reward run only once.
		if (transform.position == Target.transform.position && !reached && reached0)
		{
			DataSaver.instance.diamonds+=PointsToGive;

			TopBarControl.UpdateTopBar();
			Destroy (gameObject,1f);
			audioSource.Play ();
			reached = true;
		}
		if (reached) 
		{
			// Each frame it grows 7% and loses 0.05 alpha during the second before destruction.
			transform.localScale*=1.07f;
			GetComponent<Image>().color = new Color(255,255,255,GetComponent<Image>().color.a - 0.05f);
		}
	}
}
