/*
 * Adds a GameObject extension that assigns a layer index to the object and, depth-first, to every
 * child Transform beneath it, inactive ones included.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static void SetLayerRecursively(this GameObject gameObj, int layer)
    {
        gameObj.layer = layer;
        Transform tr = gameObj.transform;
        for (int i = 0, c = tr.childCount; i < c; i++)
        {
            Transform child = tr.GetChild(i);
            SetLayerRecursively(child.gameObject, layer);
        }
    }
}
