/*
 * Stores a named path as nodes in its parent's local space and converts them to world space for
 * use and for drawing in the editor.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// adds a path to our custom iTween search
/// </summary>
public class iTweenRelativePath : MonoBehaviour
{
  public bool matchFirstAndLast;
  public string pathName = string.Empty;
  public Color pathColor = Color.cyan;
  public List<Vector3> nodes = new List<Vector3>()
  {
    Vector3.zero,
    Vector3.zero,
  };

  public bool pathVisible = true;
  public bool matchFirstToPosition = true;


  public Vector3[] points()
  {
    // ToArray gives a new array, so callers can change it without touching nodes.
    return nodes.ToArray();
  }

  public Vector3[] worldPoints()
  {
    var p = points();
    for( var i = 0; p != null && i < p.Length; i++ )
      p[i] = transform.parent != null ? transform.parent.TransformPoint( p[i] ) : p[i];
    return p;
  }


  void OnEnable()
  {}

  void OnDisable()
  {}

  void OnDrawGizmosSelected()
  {
    if( pathVisible && nodes.Count > 0 )
    {
      var pathCache = nodes.ToArray();
      for( var i = 0; i < pathCache.Length; i++ )
        pathCache[i] = transform.parent != null ? transform.parent.TransformPoint( pathCache[i] ) : pathCache[i];

      iTween.DrawPath( pathCache, pathColor );
    }
  }

}
