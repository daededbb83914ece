using UnityEngine;

// A C# attribute that will make the attribute show up in the inspector as a read-only value. Use for anything that is set in code and a designer should not edit.

public class ReadOnlyAttribute : PropertyAttribute {
}
