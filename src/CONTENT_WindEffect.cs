/*
 * Starts every trail in the set moving once along its curved path with a single call.
 */
using UnityEngine;

public class CONTENT_WindEffect : MonoBehaviour
{
    public MoveOnCurvedPath[] trails;
    public GameObject dummyScaleReference;

    public void playWindEffectOnce()
    {
        for (int i = 0; i < trails.Length; i++)
        {
            trails[i].moveOnce();
        }
    }
}
