/*
 * Holds a reference to a pipe's box collider for other components.
 */
using UnityEngine;

public class PipeCollision : MonoBehaviour
{
	public BoxCollider2D boxCollider;
}
