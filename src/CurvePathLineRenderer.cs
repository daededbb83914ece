/*
 * Draws a line through a CurvePath's spline and keeps it current as points move. On enable it
 * samples the whole curve into the LineRenderer and, if there is one, an EdgeCollider2D. When
 * handlePrefab is set, it also spawns one draggable handle per control point. Dragging a handle
 * writes the handle's position back into its spline point. That drag, and the curve's own
 * CurvePathPointChanged event, both redraw only the samples near the changed point, reusing a
 * cached array that mirrors the line's vertices.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using System.Collections.Generic;
 
 [RequireComponent(typeof (LineRenderer),typeof (CurvePath))]
 public class CurvePathLineRenderer : MonoBehaviour
 {
     [Header("Leave blank if none wanted")]
     public TouchMoveHandle handlePrefab;
     LineRenderer _line;
     CurvePath _curve;
     EdgeCollider2D _collider;
     /// <summary>
     /// Holds the same points as the line's vertices and is also handed to the collider. Its length
     /// must equal the control point count times precision, or updatePointsForIndex falls back to a
     /// full rebuild.
     /// </summary>
     Vector2[] _cachedPoints;
     List<TouchMoveHandle> _handles = new List<TouchMoveHandle>();
     [Header("Precision * Points = Line Segments")]
     public float precision = 15f;
   	
   	void OnEnable ()
     {
         _line = GetComponent<LineRenderer>();
         _curve = GetComponent<CurvePath>();
         _collider = GetComponent<EdgeCollider2D>();
         _curve.CurvePathPointChanged += HandleCurvePathPointChanged;
         
         updateAllPoints();
         
         if (handlePrefab == null) {
             return;
         }
         
         // Create handles here to represent points in the curve
         for (int i = 0; i < _curve.spline.count(); ++i) {
             TouchMoveHandle handle = Instantiate(handlePrefab);
             _handles.Add(handle);
             handle.HandleMoved += HandleHandleMoved;
             // The identifier is the spline index this handle drives, read back in
             // HandleHandleMoved. Handles share the line's parent, so their localPosition uses the
             // same coordinates as the spline point positions.
             handle.identifier = i;
             handle.transform.parent = transform.parent;
             handle.transform.localPosition = _curve.spline.pointAt(i).position;
             
             TouchTransformBehavior tTransform = handle.GetComponent<TouchTransformBehavior>();
             if (tTransform) {
                 tTransform.enabled = false;
             }
         }
     }
     
     void OnDisable ()
     {
         _curve.CurvePathPointChanged -= HandleCurvePathPointChanged;
         foreach (TouchMoveHandle handle in _handles) {
             if (handle != null) {
                 handle.HandleMoved -= HandleHandleMoved;
                 Destroy(handle.gameObject);
             }
         }
         _handles.Clear();
     }
 	
     void HandleHandleMoved (TouchMoveHandle handle)
     {
         _curve.spline.pointAt(handle.identifier).position = handle.transform.localPosition;
         updatePointsForIndex(handle.identifier);
     }
 
     void HandleCurvePathPointChanged (CurvePath path, int index)
     {
         updatePointsForIndex(index);
     }
     
     private Vector2 sampleToLocal (float percent) {
         Vector3 p = _curve.spline.Interp(percent);
         if (transform.parent != null) {
             p = transform.parent.TransformPoint(p);
         }
         return transform.InverseTransformPoint(p);
     }
     
     void updateAllPoints () {
         // For example, 4 control points at precision 15 give 60 samples, spaced 1/59 apart so
         // that the last sample lands on percent 1.
         int totalNumberOfPoints = (int)(_curve.spline.count() * precision);
         float percentIterator = 1f / (totalNumberOfPoints - 1);
         
         if (_cachedPoints == null || _cachedPoints.Length != totalNumberOfPoints) {
             _cachedPoints = new Vector2[totalNumberOfPoints];
         }
         _line.SetVertexCount(totalNumberOfPoints);
         
         for (int i = 0; i < totalNumberOfPoints; ++i) 
         {
             float percent = percentIterator * i;
             
             // Each spline sample is converted into this transform's local space and cut down to x
             // and y before it goes to the line and the collider.
             Vector2 point = sampleToLocal(percent);
             _line.SetPosition(i, point);
             _cachedPoints[i] = point;
         }
         if (_collider != null) {
             _collider.points = _cachedPoints;
         }
         
     }
     
     void updatePointsForIndex (int index) {
         int controlPoints = _curve.spline.count();
         int totalNumberOfPoints = (int)(controlPoints * precision);
         
         if (_cachedPoints == null || _cachedPoints.Length != totalNumberOfPoints) {
             updateAllPoints();
         }
         else {
             float percentIterator = 1f / (totalNumberOfPoints - 1);
             
             // Only the samples within two control points on either side are recomputed. With 4
             // points and 60 samples, index 3 gives the range 20 to 60, and index 1 covers 0 to
             // 60.
             int minIndex = Mathf.FloorToInt((Mathf.Max(0f,index - 2))/(controlPoints - 1) * totalNumberOfPoints);
             int maxIndex = Mathf.RoundToInt((Mathf.Min(controlPoints - 1f, index + 2))/(controlPoints - 1) * totalNumberOfPoints);
             
             _line.SetVertexCount(totalNumberOfPoints);
             for (int i = minIndex; i < maxIndex && i < totalNumberOfPoints; ++i) 
             {
                 float percent = percentIterator * i;
                 
                 Vector2 point = sampleToLocal(percent);
                 _line.SetPosition(i, point);
                 _cachedPoints[i] = point;
             }
             if (_collider != null) {
                 _collider.points = _cachedPoints;
             }
         }
     }
 }
