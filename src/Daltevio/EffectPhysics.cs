/*
 * Builds velocity-changing functions and broadcasts them to a GameObject and its children, which
 * take them through an AddEffectPhysicsForce(EvaulateForce) method, as SCR_Boid does. Each
 * function maps a position and velocity to a new velocity. The line and point variants push only
 * within a radius, scaled by a falloff passed through TBEasing.EaseSin; the impulse variant adds a
 * fixed vector everywhere. Radii are multiplied by 0.03 first, so the default 100 becomes 3 world
 * units.
 */
using UnityEngine;

public delegate Vector2 EvaulateForce(Vector2 pos, Vector2 velocity);

public enum ForceStyle {Repulse, Directional};

namespace Daltevio
{
    public class EffectPhysics
    {
        public static void AddEffectPhysicsForce(GameObject gameObject, EvaulateForce evaulateForce)
        {
            // DontRequireReceiver makes objects without the handler be skipped instead of logging
            // an error.
            gameObject.BroadcastMessage("AddEffectPhysicsForce", evaulateForce, SendMessageOptions.DontRequireReceiver);
        }

        public static void AddEffectPhysicsForceAlongLine(GameObject gameObject, Vector2 startPosition, Vector2 endPosition, float radius = 100, float impulse = 100, ForceStyle style = ForceStyle.Repulse)
        {
            radius = radius * 0.03f;

            EvaulateForce evaulateForceAlongLine = (pos, velocity) =>
            {
                // find closest point to the line
                Vector2 point;
                float l2 = (startPosition - endPosition).sqrMagnitude;
                if (l2 == 0.0f) point = startPosition;   // startPosition == endPosition case
                else
                {
                    // Consider the line extending the segment, parameterized as startPosition + t (endPosition - startPosition).
                    // We find projection of point onto the line. 
                    // It falls where t = [(p-startPosition) . (endPosition-startPosition)] / |endPosition-startPosition|^2
                    float t = ((pos.x - startPosition.x) * (endPosition.x - startPosition.x) + (pos.y - startPosition.y) * (endPosition.y - startPosition.y)) / l2;
                    // Clamping t to the segment's ends makes the nearest point lie on the segment
                    // itself rather than on the infinite line.
                    if (t < 0) point = startPosition;       // Beyond the 'startPosition' end of the segment
                    else if (t > 1.0) point = endPosition;  // Beyond the 'endPosition' end of the segment
                    else point = new Vector2(startPosition.x + t * (endPosition.x - startPosition.x), startPosition.y + t * (endPosition.y - startPosition.y));
                }

                var edelta = pos - point;

                // Positions outside the radius keep their velocity unchanged.
                if (edelta.sqrMagnitude > radius * radius)
                {
                    return velocity;
                }

                var dist = edelta.magnitude;
                // Example: radius 3 and distance 1 give 2/3 before easing; the raw value is 1 on
                // the line and 0 at the edge.
                var falloff = (radius - dist) / radius;
                falloff = TBEasing.EaseSin(falloff);

                var direction = edelta / dist;

                switch(style)
                {
                    case ForceStyle.Repulse:
                        // Repulse pushes away from the nearest point on the segment; Directional
                        // pushes along start-to-end whichever side the position is on.
                        return velocity + direction * falloff * impulse * 0.05f;
                    case ForceStyle.Directional:
                        return velocity + (endPosition - startPosition).normalized * falloff * impulse * 0.05f;
                    default:
                        return velocity;
                }
            };

            AddEffectPhysicsForce(gameObject, evaulateForceAlongLine);
        }

        public static void AddEffectPhysicsForceAtPoint(GameObject gameObject, Vector2 worldPosition, float radius = 100, float impulse = 100)
        {
            radius = radius * 0.03f;

            EvaulateForce evaulateForceAlongLine = (pos, velocity) =>
            {
                var delta = pos - worldPosition;

                if (delta.sqrMagnitude > radius * radius)
                {
                    return velocity;
                }

                var dist = delta.magnitude;
                var t = (radius - dist) / radius;
                t = TBEasing.EaseSin(t);

                // direction points from the centre outward, so the point force always pushes away.
                var direction = delta / dist;
                return velocity + direction * t * impulse * 0.05f;
            };

            AddEffectPhysicsForce(gameObject, evaulateForceAlongLine);
        }

        public static void AddEffectPhysicsForce(GameObject gameObject, Vector2 impulse)
        {
            EvaulateForce evaulateForceAlongLine = (pos, velocity) =>
            {
                // The fixed impulse has no radius and is added for every receiver.
                return velocity + impulse;
            };

            AddEffectPhysicsForce(gameObject, evaulateForceAlongLine);
        }
    }
}
