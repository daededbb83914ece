/*
 * Flies the object once toward a point half a viewport beyond a randomly picked side of the main
 * camera, turned to face that side, and destroys it on arrival.
 */
using UnityEngine;
using DG.Tweening;

public class FlyBirdOffscreen : MonoBehaviour 
{
    public float heightDiff;
    public float heightDiffVar;
    public float rate = 10f;
    public float rateVar = 5f;

    void Start()
    {
        Vector3 targetPos;
        Vector3 targetRot = transform.localRotation.eulerAngles;

        // The int overload excludes the upper bound 2, so each side has even odds.
        if(Random.Range(0,2) == 0)
        {
            targetPos = Camera.main.ViewportToWorldPoint(Vector3.right * -0.5f);
            targetRot.y = 180f;
        }
        else
        {
            targetPos = Camera.main.ViewportToWorldPoint(Vector3.right * 1.5f);
            targetRot.y = 0f;
        }

        transform.localRotation = Quaternion.Euler(targetRot);
            
        targetPos.y = transform.position.y + Random.Range(heightDiff, heightDiff + heightDiffVar);

        float dist = (targetPos - transform.position).magnitude;
        // Speed is rate plus up to rateVar: a 20-unit trip at rate 10 and rateVar 5 takes between
        // 1.33 and 2 seconds.
        float duration = dist / (rate + Random.Range(0f, rateVar));

        transform.DOMove(targetPos, duration)
                 .SetEase(Ease.InSine)
                 .OnComplete(() =>
        {
            Destroy(gameObject);
        });

        Debug.DrawLine(transform.position, targetPos, Color.red, duration);
    }
}
