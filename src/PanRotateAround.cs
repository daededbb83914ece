/*
 * Turns a dial toward an angle picked by panning around its pivot, snapped to fixed steps, and
 * raises RotationValueChanged with each snapped value.
 */
using UnityEngine;
using Daltevio;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;

public class PanRotateAround : MonoBehaviour
{
    public delegate void RotationValueChangedEvent (PanRotateAround panRotate, float angle);
    
    public event RotationValueChangedEvent RotationValueChanged;
    
    public Transform rotateTransform;
    
    public float angle;
    
    public float lockAtIncrements = 5f;
    
    public float speed = 10f;
    
    void Start () {
        rotateTransform.localRotation = Quaternion.Euler(0f,0f,angle);
    }
    
    void Update () {
        float current = rotateTransform.localRotation.eulerAngles.z;
        
        float smallest = TBMath.smallestAngle(current,angle);
        
        // Each frame covers a share of the gap set by deltaTime times speed, capped at 1 so that a
        // slow frame lands exactly on the target.
        float next = current + smallest * Mathf.Min(1,Time.deltaTime * speed); 
        
        rotateTransform.localRotation = Quaternion.Euler(0f,0f,next);
    }
    
    void OnPanStart (SimplePanGesture gesture) 
    {
        
    }
    
    void OnPan (SimplePanGesture gesture) 
    {
        angle = TBMath.angleOfVector(gesture.WorldTransformCenter - rotateTransform.position);
        
        if (angle < 0) {
            angle += 360;
        }
        
        // Snapping rounds to the nearest step: 37 degrees at 5-degree steps gives 7.4, which
        // rounds to 7, so the angle becomes 35.
        int measure = Mathf.RoundToInt(angle/lockAtIncrements);
        
        angle = lockAtIncrements * measure;
        
        if (RotationValueChanged != null) {
            RotationValueChanged(this,angle);
        }
    }
    
    void OnPanComplete (SimplePanGesture gesture) 
    {
        
    }
}
