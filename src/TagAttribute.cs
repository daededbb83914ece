using UnityEngine;   // Required for scripts utilizing unity base classes

public class TagAttribute : PropertyAttribute
{
}
