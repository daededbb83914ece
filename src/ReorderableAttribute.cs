using UnityEngine;   // Required for PropertyDrawers to work

public class ReorderableAttribute : PropertyAttribute
{
}
