/*
 * Empty marker attribute for fields; it adds nothing beyond PropertyAttribute.
 */
using UnityEngine;

public class QualityLevelAttribute : PropertyAttribute
{
}
