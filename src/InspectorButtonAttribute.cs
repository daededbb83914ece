/*
 * A PropertyAttribute for fields that records a method name and a button width. Each new attribute
 * copies kDefaultButtonWidth when it is constructed, so changing that static later affects only
 * attributes created afterward.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field)]
public class InspectorButtonAttribute : PropertyAttribute
{
    public static float kDefaultButtonWidth = 180;
    
    public readonly string MethodName;
    
    private float _buttonWidth = kDefaultButtonWidth;
    public float ButtonWidth
    {
        get { return _buttonWidth; }
        set { _buttonWidth = value; }
    }
    
    public InspectorButtonAttribute(string MethodName)
    {
        this.MethodName = MethodName;
    }
}
