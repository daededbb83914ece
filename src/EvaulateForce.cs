/*
 * A delegate that returns a force vector from a world position and the current velocity, plus the
 * two force styles.
 */
using UnityEngine;

public delegate Vector2 EvaulateForce(Vector2 worldPosition, Vector2 currentVelocity);

public enum ForceStyle {Repulse, Directional};
