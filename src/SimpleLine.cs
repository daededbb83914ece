using UnityEngine;

using Daltevio;

/// <summary>
/// A single line that will adjust its transform to match pointA and pointB.
/// </summary>
public class SimpleLine : MonoBehaviour
{
    /// <summary>
    /// Transform to use for point A.
    /// </summary>
    public Transform pointA;
    /// <summary>
    /// Transform to use for point B.
    /// </summary>
    public Transform pointB;

    void Awake()
    {
        calculate();
    }

    /// <summary>
    /// Calculate the transform of this object so it will match pointA and pointB.
    /// Will also update the scale.
    /// </summary>
    public void calculate()
    {
        float angle = TBMath.angleOfVector(pointB.position - pointA.position);
        transform.rotation = Quaternion.Euler(0f, 0f, angle);
		
		transform.position = (pointB.position + pointA.position) / 2f;

        if (gameObjectHasRenderer(gameObject)) { 
        	float len = (pointB.position - pointA.position).magnitude;
        	float scX = len / sizeOfGameObject(gameObject).x;
        	
        	Vector3 newScale = transform.localScale;
        	newScale.x = scX;
        	transform.localScale = newScale;
		}
    }

    protected Vector3 sizeOfGameObject(GameObject obj)
    {
        if (obj != null) {
            SpriteRenderer spriteRen = obj.GetComponent<SpriteRenderer>();

            if (spriteRen != null && spriteRen.sprite != null) {
                return spriteRen.sprite.bounds.size;
            }

            MeshFilter filter = obj.GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null) {
				return filter.sharedMesh.bounds.size;
			}

            Renderer ren = obj.GetComponent<Renderer>();

            if (ren != null) {
                Vector3 size = ren.bounds.size;
                Vector3 locScale = obj.transform.localScale;
                size.x /= locScale.x;
                size.y /= locScale.y;
                size.z /= locScale.z;

                return size;
            }
        }

        return Vector3.zero;
    }

    protected bool gameObjectHasRenderer(GameObject obj)
    {
        if (obj != null) {
            return obj.GetComponent<Renderer>() != null || obj.GetComponent<SpriteRenderer>() != null;
        }
        return false;
    }
}
