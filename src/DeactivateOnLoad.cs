/*
 * Deactivates the assigned target GameObject when this component awakes.
 */
using UnityEngine;

public class DeactivateOnLoad : MonoBehaviour
{
    public GameObject target;
    void Awake()
    {
        target.SetActive(false);
    }

}
