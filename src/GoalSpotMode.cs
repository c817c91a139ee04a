/*
 * Builds a wall of three rows of steel boxes tagged as net in GoalSpot mode, one row every 0.2
 * seconds, leaving up to two random gaps. In GoalSpot and Palo modes the goalkeeper is hidden.
 * ResetWall stops any build in progress, clears the wall, picks new gaps and rebuilds.
 */
using System.Collections;
using UnityEngine;

public class GoalSpotMode : MonoBehaviour
{
	public int Boxes;

	public int heightCounter;

	public Vector3[] positions;

	public Material SteelMaterial;

	public GameObject prefab;

	public int toDestroyA;

	public int toDestroyLineaA;

	public int toDestroyB;

	public int toDestroyLineaB;

	public GameObject goalKeeper;

	private Coroutine wallRoutine;

	private void Start()
	{
		// Gap columns are 0–7 and rows 0–2; if Boxes is under 8 a chosen column may not exist, and
		// if A and B match only one gap appears.
		this.toDestroyA = Random.Range(0, 8);
		this.toDestroyLineaA = Random.Range(0, 3);
		this.toDestroyB = Random.Range(0, 8);
		this.toDestroyLineaB = Random.Range(0, 3);
		if (LevelManager.LevelGameMode == LevelManager.GameMode.GoalSpot)
		{
			this.wallRoutine = StartCoroutine(this.InstaAll());
			this.goalKeeper.SetActive(false);
		}
		if (LevelManager.LevelGameMode == LevelManager.GameMode.Palo)
		{
			this.goalKeeper.SetActive(false);
		}
	}

	public void ResetWall()
	{
		// The build is stopped first so no new box is added after the children are cleared.
		if (this.wallRoutine != null)
		{
			StopCoroutine(this.wallRoutine);
			this.wallRoutine = null;
		}
		foreach (Transform child in transform)
		{
			Object.Destroy(child.gameObject);
		}
		this.toDestroyA = Random.Range(0, 8);
		this.toDestroyLineaA = Random.Range(0, 3);
		this.toDestroyB = Random.Range(0, 8);
		this.toDestroyLineaB = Random.Range(0, 3);
		if (LevelManager.LevelGameMode == LevelManager.GameMode.GoalSpot)
		{
			this.wallRoutine = StartCoroutine(this.InstaAll());
		}
		this.heightCounter = 0;
	}

	private IEnumerator InstaAll()
	{
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < this.Boxes; j++)
			{
				// Boxes/2 is integer division, so with Boxes 9 columns sit from -3.2 to +3.2
				// around the centre; rows sit at heights 0.4, 1.2 and 2.0.
				GameObject box = Object.Instantiate<GameObject>(this.prefab, new Vector3((j - (float)(this.Boxes / 2)) * 0.8f + transform.position.x, 0.4f + 0.8f * i, transform.position.z), Quaternion.identity);
				box.transform.localScale = new Vector3(0.8f, 0.8f, 0.2f);
				box.GetComponent<Rigidbody>().mass = 99999f;
				box.GetComponent<BoxScript>().GroundObject = true;
				box.GetComponent<MeshRenderer>().material = this.SteelMaterial;
				box.tag = "Net";
				box.transform.SetParent(gameObject.transform);
				if (i == this.toDestroyLineaA && j == this.toDestroyA)
				{
					Object.Destroy(box.gameObject);
				}
				if (i == this.toDestroyLineaB && j == this.toDestroyB)
				{
					Object.Destroy(box.gameObject);
				}
				// Removing the Rigidbody leaves each box a static collider.
				Object.Destroy(box.gameObject.GetComponent<Rigidbody>());
			}
			yield return new WaitForSeconds(0.2f);
		}
	}
}
