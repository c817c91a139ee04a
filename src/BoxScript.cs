using UnityEngine;

/// <summary>A box of a goal-spot wall; GroundObject marks the boxes that stand on the ground.</summary>
public class BoxScript : MonoBehaviour {

	public bool GroundObject;
}
