/*
 * Draws the combined renderer bounds of its GameObject as debug lines once at Start, where they
 * last 20 seconds. When drawGizmos is set, it also recomputes and draws them as gizmos on every
 * editor gizmo pass.
 */
using UnityEngine;
using Daltevio;

public class TBMeasuringTest : MonoBehaviour
{
	[Header("Potentially expensive")]
	public bool drawGizmos = false;
	public Color color = Color.red;

	private void Start()
	{
		var bounds = TBMeasuring.worldBoundsOfRenderers(gameObject);
		TBMeasuring.drawBounds(bounds, Color.red, 20);
	}

	private void OnDrawGizmos()
	{
		if (drawGizmos)
		{
			var bounds = TBMeasuring.worldBoundsOfRenderers(gameObject);
			Gizmos.color = color;
			Gizmos.DrawWireCube(bounds.center, bounds.size);
			Gizmos.DrawCube(bounds.center, bounds.size * 0.05f);
			Gizmos.color = Color.blue;
			Gizmos.DrawCube(transform.position, bounds.size * 0.05f);
		}
	}
}
