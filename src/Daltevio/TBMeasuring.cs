/*
 * Measures the world-space box covered by renderers in a GameObject hierarchy, draws a box as
 * debug lines and converts between world units and physical inches on screen.
 * worldBoundsOfRenderers calls worldBoundsOfRenderer for each object it visits and uses the
 * returned success flag to decide whether a result replaces the running box or widens it. The inch
 * conversions project through a camera, falling back to Camera.main, and divide or multiply screen
 * coordinates by the screen DPI.
 */
using UnityEngine;

namespace Daltevio
{
public struct TBMeasuring
{
	public static void drawBounds(Bounds bounds, Color color, float duration){
		Vector3 pt1 = bounds.min;
		Vector3 pt2 = bounds.max;
		// The outline is built from the min and max corners as a rectangle in the XY plane.
		Vector3 pt1B = new Vector2(pt1.x, pt2.y);
		Vector3 pt2B = new Vector2(pt2.x, pt1.y);
		
		Debug.DrawLine(pt1, pt1B, color, duration);
		Debug.DrawLine(pt1B, pt2, color, duration);
		Debug.DrawLine(pt2, pt2B, color, duration);
		Debug.DrawLine(pt2B, pt1, color, duration);
	}

	//bounds of the Renderer in this object, (doesnt look at children)
	public static Bounds worldBoundsOfRenderer(GameObject obj){
		bool dummySuccess = false;
		return worldBoundsOfRenderer(obj, out dummySuccess);
	}

	public static Bounds worldBoundsOfRenderer(GameObject obj, out bool success){
		success = false;
		if (obj != null){
			//1. get current renderer
			Renderer r = obj.GetComponent<Renderer>();
			// The fallback is a zero-size box at the object's position, returned with success
			// false when no usable renderer is found.
			Bounds bounds = new Bounds(obj.transform.position, Vector3.zero);
			// Particle system renderers are excluded, and a renderer whose bounds have zero size
			// also counts as a failure.
			if (r != null && r as ParticleSystemRenderer == null){
				bounds = r.bounds;
				success = bounds.size.sqrMagnitude > Mathf.Epsilon;
			}
			return bounds;
		}
		return new Bounds();
	}


	//this is a recursive method that encapsulates all renderer bounds positions
	public static Bounds worldBoundsOfRenderers(GameObject obj, string stopBeforeTag = null){
		bool dummySuccess = false;
		return worldBoundsOfRenderers(obj, out dummySuccess, stopBeforeTag);
	}

	public static Bounds worldBoundsOfRenderers(GameObject obj, out bool success, string stopBeforeTag){
		bool childSuccess = false;
		// An object tagged TBMeasureIgnore contributes nothing, and its children are not visited.
		if (obj != null && obj.tag == "TBMeasureIgnore"){
			success = false;
			return new Bounds();
		}

		//1. get current renderer
		Bounds boundsOfOwn = worldBoundsOfRenderer(obj, out childSuccess);
		success = childSuccess;

		//2. recurse through children and encapsulate
		if (obj != null){
			foreach (Transform child in obj.transform){
				// Children switched off with SetActive(false) are skipped together with their
				// subtrees.
				if (child.gameObject.activeSelf){
					if (string.IsNullOrEmpty(child.gameObject.tag) || child.gameObject.tag != stopBeforeTag){
						Bounds boundsOfThisChild = worldBoundsOfRenderers(child.gameObject, out childSuccess, stopBeforeTag);
                        //only check via suport var is successful, some children may not succeed.
						if (childSuccess){
							// Until some bounds succeed, the running box is only a placeholder, so
							// the first success replaces it instead of being merged with it.
							if (!success){
								boundsOfOwn = boundsOfThisChild;
							}else{
								boundsOfOwn.Encapsulate(boundsOfThisChild);
							}
						}
						success = success || childSuccess;
					}
				}
			}
		}
		return boundsOfOwn;
	}

	//DPI utils
	//-------------------
	public static float dpi(){
		// Screen.dpi is 0 when the platform cannot report it, and 160 is used in that case.
		return Screen.dpi != 0 ? Screen.dpi : 160f;
	}

	public static Vector3 worldVectorToInches(Vector3 vector, Camera camera=null){
		if (camera == null){
			camera = Camera.main;
		}
		return camera.WorldToScreenPoint(vector) / dpi();
	}

	public static float worldDistanceToInches(float distance, Camera camera=null){
		// Takes the difference in screen x of two projected points, e.g. 320 px apart at 160 dpi
		// gives 2 inches.
		return worldVectorToInches(new Vector3(distance, 0, 0), camera).x - worldVectorToInches(Vector3.zero, camera).x;
	}

	public static Vector3 inchesToWorldVector(Vector3 vector, Camera camera=null){
		if (camera == null){
			camera = Camera.main;
		}
		return camera.ScreenToWorldPoint(vector * dpi());
	}

	public static float inchesToWorldDistance(float distance, Camera camera=null){
		Vector3 originInches = worldVectorToInches(Vector3.zero, camera);
		// Offsets distance along screen x from the screen position of the world origin and
		// measures the resulting world gap, and Sign restores the direction that magnitude drops.
		return (inchesToWorldVector(originInches + new Vector3(distance, 0, 0), camera) - inchesToWorldVector(originInches, camera)).magnitude * Mathf.Sign(distance);
	}
}
}
