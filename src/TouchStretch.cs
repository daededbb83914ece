/*
 * Lets a drag deform this object's mesh. When a pan's center is within 1 unit of any 2D collider
 * tagged "Outline", every vertex within radiusDeform of the touch, measured in mesh local space,
 * is pushed along the local pan delta. The push is scaled by intensity, frame time and the chosen
 * falloff. Edits go into a cached vertex array that is written back to the mesh after each deform.
 */
using System;
using TouchScript.Gestures.Simple;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class TouchStretch : MonoBehaviour
{
  public enum FallOffMode
  {
    linear,
    gauss,
    needle
  }

  const float raycastRadiusTouchMesh = 1f;
  const int raycastMaxNum            = 30;
  const string tagName               = "Outline";
  
  public FallOffMode fallOff;

  [Range(1f, 30f)]
  public float intensity = 1f;
  
  [Range(0f, 3f)] 
  public float radiusDeform = 1f;

  private MeshFilter targetMeshFilter;
  private Mesh       targetMesh;
  private Vector3[]  vertices;

  /// <summary>
  /// Reused buffer, so only the first 30 overlapping colliders are checked on each pan.
  /// </summary>
  private Collider2D[]                  raycastResults = new Collider2D[raycastMaxNum];


  /// <summary>
  /// Weight is 1 at the touch and 0 at the radius; for example, distance 0.5 and radius 1 gives
  /// 0.5.
  /// </summary>
  public float LinearFalloff(float distance, float radius)
  {
    return Mathf.Clamp01(1f - distance / radius);
  }

  public float GaussFalloff(float distance, float radius)
  {
    // At distance 0 this is 360^-0.01 ≈ 0.94, and at the radius 360^-1.01 ≈ 0.003, so the weight
    // drops steeply toward the edge.
    return Mathf.Clamp01(Mathf.Pow(360f, -Mathf.Pow(distance / radius, 2.5f) - 0.01f));
  }

  public float NeedleFalloff(float distance, float radius)
  {
     // Parabolic weight, 1 at the center and 0 at the radius; for example, 0.5 of the radius gives
     // 0.75. It is not clamped, but DeformMesh only calls it inside the radius.
     return -(distance * distance) / (radius * radius) + 1;
  }

  public void Awake()
  {
    targetMeshFilter = GetComponent<MeshFilter>();
    // Reading MeshFilter.mesh gives this object its own mesh instance, so deformations don't
    // affect other users of the shared mesh.
    targetMesh       = targetMeshFilter.mesh;

    if (targetMesh == null)
    {
      Debug.LogError("NO Mesh is attached to mesh filter");
      return;
    }
    
    vertices = targetMesh.vertices;
  }

  public void OnPan(SimplePanGesture gesture)
  {
    // The hit test uses 2D physics at the touch's world position, even though the deformed mesh is
    // 3D.
    int result = Physics2D.OverlapCircleNonAlloc(gesture.WorldTransformCenter, raycastRadiusTouchMesh, raycastResults);

    if (result >= 1)
    {
      var hitOutline = false;
      
      // Loop through multiple results
      for (int i = 0; i < result; i++)
      {
        if (raycastResults[i].gameObject.CompareTag(tagName))
        {
          hitOutline = true;
        }
      }

      if (!hitOutline)
        return;

      // Despite its name, this is the touch point in the mesh's local space and is used as the
      // deformation center.
      Vector3 direction = targetMeshFilter.transform.InverseTransformPoint(gesture.WorldTransformCenter);
      // The pan delta is converted to local space so vertices move in the same units that
      // radiusDeform is measured in.
      DeformMesh(direction, targetMeshFilter.transform.InverseTransformVector(gesture.WorldDeltaPosition), intensity * Time.deltaTime, radiusDeform);
    }
  }

  private void DeformMesh(Vector3 touchPos, Vector3 deltaTouch, float power, float radius)
  {
    // assumes uniform deformation, which is fine because it's the sqrt which is slow, and this skips calculating that for all
    // the vertices outside the max range
    float sqrRadius = radius * radius;
    
    for (int i = 0; i < vertices.Length; i++)
    {
      Vector3 v             = vertices[i] - touchPos;
      float   sqrMagnitude  = v.sqrMagnitude;

      // Comparing squared lengths skips the square root for every vertex outside the radius.
      if (sqrMagnitude > sqrRadius)
      {
        continue;
      }

      float distance = Mathf.Sqrt(sqrMagnitude);
      float falloff;

      switch (fallOff)
      {
        case FallOffMode.linear:  falloff = LinearFalloff(distance, radius);    break;
        case FallOffMode.gauss:   falloff = GaussFalloff(distance, radius);     break;
        case FallOffMode.needle:  falloff = NeedleFalloff(distance, radius);    break;
        default:                  falloff = LinearFalloff(distance, radius);   break;
      }

      vertices[i] +=  deltaTouch * power * falloff;
    }

    // Assigning the array writes all vertex changes to the mesh in one step.
    targetMesh.vertices = vertices;
  }
}
