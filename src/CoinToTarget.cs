/*
 * Animates one reward icon in two phases. Start picks a random burst point near the spawn. After
 * ExplosionDuration it sets reached0 and reparents the icon under Target's parent. Update first
 * eases the icon toward the burst point, then flies it to Target. On arrival it credits the chosen
 * currency unless addMainValue is off, runs the optional callbacks, plays a sound and fades out
 * before being destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinToTarget : MonoBehaviour
{

    public Transform Target;
    public Transform Source;
    /// <summary>
    /// Optional callbacks run once on arrival, after any currency credit.
    /// </summary>
    public System.Action addValue;
    public System.Action updateText;
    public float speed;
    public float explosionSpeed;
    public float ExplosionRange;
    public float ExplosionDuration=.5f;
    public float PointsToGive;
    public enum RewardType { Coin, Diamond, Heart}
    public RewardType rewType;
    public bool reached0;
    public float scaleToTargetSpeed = .1f;

    bool reached;
    public AudioSource audioSource;

    public bool addMainValue=true;
    public bool doFinalAnim = true;

    Vector3 prepos;
     



    IEnumerator Start()
    {
        // Scaling by 0.7 to 1.3 staggers the arrival of icons spawned together.
        speed *= Random.Range(0.7f,1.3f);
        prepos = new Vector3(transform.position.x + Random.Range(-ExplosionRange, ExplosionRange), transform.position.y + Random.Range(-ExplosionRange, ExplosionRange),0);


        yield return new WaitForSeconds(ExplosionDuration);
        reached0 = true;
        // SetParent keeps the world position by default, so the icon does not jump.
        transform.SetParent(Target.parent);


    }

    // Update is called once per frame
    void Update()
    {
        if(!reached0)
        {
            transform.position = Vector3.Lerp(transform.position, prepos, explosionSpeed * Time.deltaTime);
            transform.localScale = Vector3.MoveTowards(transform.localScale, new Vector3(1.5f, 1.5f, 1.5f), explosionSpeed * Time.deltaTime);

        }
        if (reached0 && !reached)
        {
            transform.position = Vector3.MoveTowards(transform.position, Target.position, speed * Time.deltaTime);
            // Lerp with a fixed factor closes 10% of the remaining scale gap each frame by
            // default, whatever the frame time.
            transform.localScale = Vector3.Lerp(transform.localScale, Target.localScale * 0.2f, scaleToTargetSpeed);
            transform.localEulerAngles = Vector3.MoveTowards(transform.eulerAngles, Vector3.zero, speed * Time.deltaTime);

        }

        // MoveTowards lands exactly on the target, so this check (approximate equality for
        // Vector3) fires once, while reached is still false.
        if (transform.position == Target.transform.position && !reached && reached0)
        {

           

            if (addMainValue)
            {
                switch (rewType)
                {
                    case RewardType.Coin:
                        // PointsToGive is a float and is rounded to whole units.
                        DataSaver.instance.coins += Mathf.RoundToInt(PointsToGive);
                        break;
                    case RewardType.Heart:
                        DataSaver.instance.hearts += Mathf.RoundToInt(PointsToGive);
						// Hearts also reset the energy system to the new count and maximum.
						DataSaver.instance.energy.SetEnergy((int)DataSaver.instance.hearts, (int)DataSaver.instance.maxHearts);
                        break;
                    case RewardType.Diamond:
                        DataSaver.instance.diamonds += Mathf.RoundToInt(PointsToGive);
                        break;
                    default:
                        break;
                }
                TopBarControl.UpdateTopBar();
            }
   
 
            if (addValue != null)
                addValue();
            if (updateText != null)
                updateText();
            Destroy(this.gameObject, 1);
            reached = true;
            audioSource.Play();
        }
        // During the last second, alpha drops by 0.05 per frame and, with doFinalAnim, scale grows
        // 5% per frame.
        if (reached)
        {
            if (doFinalAnim)
            {
                transform.localScale *= 1.05f;
            }
            GetComponent<Image>().color = new Color(1f, 1f, 1f, GetComponent<Image>().color.a - 0.05f);
        }

    }
}
