/*
 * Hides the sprite renderer while its alpha is at most 0.001, writing enabled only when it
 * changes.
 */
using UnityEngine;

public class CONTENT_DisableWhenAlphaZero : MonoBehaviour {
    public void LateUpdate() {
        var enabled = GetComponent<SpriteRenderer>().color.a > 0.001f;
        if (GetComponent<SpriteRenderer>().enabled != enabled) GetComponent<SpriteRenderer>().enabled = enabled;
    }
}
