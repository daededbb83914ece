/*
 * Defines a component whose Start hook performs no work.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CONTENT_SetDragThreshold : MonoBehaviour {

    void Start()
    {
    }
}
