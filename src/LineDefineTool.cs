/*
 * Holds an editable polyline in local space, draws it as gizmos, and re-expresses it relative to a
 * chosen start point by shifting every point by the same offset; Vector3 points are flattened to
 * Vector2 by dropping z.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineDefineTool : MonoBehaviour
{
  public List<Vector3> points = new List<Vector3>();

  public Color color = Color.blue;
  public float handleSize = 0.25f;


  void OnDrawGizmos()
  {
    if( points.Count == 0 )
      return;

    Gizmos.color = color;
    var first = points[0];
    // Each segment joins consecutive points after converting both to world space, so n points draw
    // n-1 lines.
    for( var i = 1; i < points.Count; i++ )
    {
      var next = points[i];
      Gizmos.DrawLine( transform.TransformPoint( first ), transform.TransformPoint( next ) );
      first = next;
    }
  }


  public Vector2 rightMostPointFromStartingPoint( Vector2 startingPoint )
  {
    // Offset that carries the first point onto startingPoint; points (0,0),(3,1) with start (5,5)
    // give (8,6). An empty list throws here.
    var diff = startingPoint - (Vector2)points[0];
    return (Vector2)points[points.Count - 1] + diff;
  }


  public Vector2 translateLocalToGlobal( Vector2 startingPoint, Vector2 pointToTranslate )
  {
    var diff = startingPoint - (Vector2)points[0];
    return pointToTranslate + diff;
  }


  public List<Vector2> LocalPointsIn2D()
  {
    var flatPoints = new List<Vector2>();
    foreach( var p in points )
      flatPoints.Add( (Vector2)p );

    return flatPoints;
  }


  public List<Vector2> GlobalPointsIn2D( Vector2 startingPoint )
  {
    var diff = startingPoint - (Vector2)points[0];
    
    var flatPoints = new List<Vector2>();
    foreach( var p in points )
      flatPoints.Add( diff + (Vector2)p );

    return flatPoints;
  }


  public List<float> GlobalXs( float startingX )
  {
    var diff = startingX - points[0].x;
    
    var xs = new List<float>();
    foreach( var p in points )
      xs.Add( diff + p.x );

    return xs;
  }


  Vector2 make2D( Vector3 point )
  {
    return (Vector2)point;
  }
  
}
