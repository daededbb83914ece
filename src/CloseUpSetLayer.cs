/*
 * Makes the assigned building layer visible as soon as this component wakes.
 */
using UnityEngine;

public class CloseUpSetLayer : MonoBehaviour {

    public BuildingLayer Layer;

    void Awake ()
    {
        Layer.visible = true;
    }
}
