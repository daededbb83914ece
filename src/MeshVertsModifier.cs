/*
 * An empty component that declares no fields or methods of its own.
 */
using UnityEngine;
using Daltevio;

public class MeshVertsModifier : MonoBehaviour
{
}
