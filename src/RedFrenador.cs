/*
 * Slows a ball inside a goal net trigger. On entry it halves the ball's velocity and enables the
 * ghost colliders. While the ball is inside, it replaces the velocity axis facing this net with
 * the parent body's. On exit it divides the velocity by three and disables the ghost colliders
 * again.
 */
using UnityEngine;

public class RedFrenador : MonoBehaviour {

    public enum NET_POS { TOP, BACK, LEFT, RIGHT }
    public NET_POS netPosition;

    public GameObject[] ghostColliders;

	// Use this for initialization
	void Start () {
        for (int i = 0; i < ghostColliders.Length; i++)
            ghostColliders[i].SetActive(false);
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Ball"))
        {
            for (int i = 0; i < ghostColliders.Length; i++)
                ghostColliders[i].SetActive(true);

            // Entry halving and exit division together cut the speed to a sixth, apart from the
            // per-step changes in between.
            col.GetComponent<Rigidbody>().velocity /= 2;
        }
    }

    void OnTriggerStay(Collider col)
    {
        Vector3 v = col.GetComponent<Rigidbody>().velocity;

        if (col.CompareTag("Ball"))
        {
            switch (netPosition)
            {
                case NET_POS.BACK:
                    // Vector3 is a struct and velocity returns a copy, so the new value is assigned
                    // back to the ball's Rigidbody.
                    col.GetComponent<Rigidbody>().velocity = new Vector3(v.x, v.y, GetComponentInParent<Rigidbody>().velocity.z);
                break;
                case NET_POS.LEFT:
                case NET_POS.RIGHT:
                    // Side nets take the parent's x speed and also halve z on every physics step
                    // spent inside. For example, a ball at (4, 2, 10) with parent x 0 becomes (0,
                    // 2, 5), then (0, 2, 2.5).
                    col.GetComponent<Rigidbody>().velocity = new Vector3(GetComponentInParent<Rigidbody>().velocity.x, v.y, v.z / 2);
                    break;
                case NET_POS.TOP:
                    col.GetComponent<Rigidbody>().velocity = new Vector3(v.x, GetComponentInParent<Rigidbody>().velocity.y, v.z);
                    break;
            }

        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.CompareTag("Ball"))
        {
            for (int i = 0; i < ghostColliders.Length; i++)
                ghostColliders[i].SetActive(false);

            col.GetComponent<Rigidbody>().velocity /= 3;
        }
    }
}
