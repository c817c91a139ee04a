/*
 * Flies a coin icon to Target while shrinking it toward 60% of the target's scale. On arrival it
 * adds PointsToGive to the saved coins, refreshes the top bar and fades out.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinMove : MonoBehaviour
{

    public Transform Target;
    public float speed;
    public int PointsToGive;


    bool reached;
    // Use this for initialization
    void Start()
    {
        // Integer Random.Range excludes the upper bound, so 4 to 8 is added and each coin moves at
        // its own pace.
        speed += Random.Range(4, 9);
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, Target.position, speed * Time.deltaTime);
        transform.localScale = Vector3.MoveTowards(transform.localScale, Target.localScale * .6f, speed * Time.deltaTime);

        // reached makes the credit happen once, and the object is destroyed a second later.
        if (transform.position == Target.transform.position && !reached)
        {
            DataSaver.instance.coins += PointsToGive;
            TopBarControl.UpdateTopBar();
            Destroy(this.gameObject, 1);
            reached = true;

        }
        if (reached)
        {
            transform.localScale *= 1.1f;
            GetComponent<Image>().color = new Color(255f, 255f, 255f, GetComponent<Image>().color.a - 0.05f);
        }

    }
}
