/*
 * Turns 2D physics on GameObjects off, or reconfigures it, by disabling, destroying or changing
 * joints, bodies, colliders and scripts. The methods share no state and look up components fresh
 * on each call. With includeChildren true, the search uses GetComponentsInChildren with inactive
 * objects included, so the target and every descendant are covered. With it false, only the
 * target's own components are touched. Destruction goes through Object.Destroy, which Unity defers
 * to the end of the frame.
 */
using System;
using UnityEngine;

// This is a utility class devoted to disabling Physics2D components
// on a GameObject, to put a large number of physics objects to sleep
// to improve performance.

public static class TBDisablePhysics2D
{
    /// <summary>
    /// Joints are handled before bodies. With destroy false, joints are only disabled and bodies
    /// are slept and made kinematic, so they stay on the object and can be switched back by hand.
    /// </summary>
    public static void DisableRigidBody(GameObject target, bool includeChildren = true, bool destroy = false)
    {
        if (includeChildren)
        {
            Joint2D[] renderers = target.GetComponentsInChildren<Joint2D>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                if (destroy)
                    UnityEngine.Object.Destroy(renderers[i]);
                else
                    renderers[i].enabled = false;
            }

            Rigidbody2D[] bodies = target.GetComponentsInChildren<Rigidbody2D>(true);
            for (int i = 0; i < bodies.Length; i++)
            {
                if (destroy)
                    UnityEngine.Object.Destroy(bodies[i]);
                else
                    Disable(bodies[i]);
            }
        }
        else
        {
            Joint2D[] renderers = target.GetComponents<Joint2D>();
            for (int i = 0; i < renderers.Length; i++)
            {
                if (destroy)
                    UnityEngine.Object.Destroy(renderers[i]);
                else
                    renderers[i].enabled = false;
            }

            // Unity allows one Rigidbody2D per GameObject, so GetComponent is enough here, while
            // joints may be several and use GetComponents.
            if (target.GetComponent<Rigidbody2D>())
            {
                if (destroy)
                    UnityEngine.Object.Destroy(target.GetComponent<Rigidbody2D>());
                else
                    Disable(target.GetComponent<Rigidbody2D>());
            }
        }
    }

    /// <summary>
    /// When destroy is true the enabled argument is ignored and every matched collider is removed.
    /// </summary>
    public static void SetColliderEnabled(GameObject target, bool enabled, bool includeChildren = true, bool destroy = false)
    {
        if (includeChildren)
        {
            Collider2D[] renderers = target.GetComponentsInChildren<Collider2D>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                if (destroy)
                    UnityEngine.Object.Destroy(renderers[i]);
                else
                    renderers[i].enabled = enabled;
            }
        }
        else
        {
            Collider2D[] renderers = target.GetComponents<Collider2D>();
            for (int i = 0; i < renderers.Length; i++)
            {
                if (destroy)
                    UnityEngine.Object.Destroy(renderers[i]);
                else
                    renderers[i].enabled = enabled;
            }
        }
    }

    public static void DisableScript<T>(GameObject Target, bool IncludeChildren = true) where T : MonoBehaviour
    {
        if (IncludeChildren)
        {
            T[] renderers = Target.GetComponentsInChildren<T>(true);
            // Every component assignable to T is switched off, including subclasses of T.
            Array.ForEach(renderers, c => {c.enabled = false;});
        }
        else
        {
            if (Target.GetComponent<T>())
            {
                T renderer = Target.GetComponent<T>();
                renderer.enabled = false;
            }
        }
    }

    /// <summary>
    /// Sleep stops the body's current motion, and isKinematic then keeps forces, gravity and
    /// collisions from moving it until it is made dynamic again.
    /// </summary>
    private static void Disable(Rigidbody2D Target)
    {
        Target.Sleep();
        Target.isKinematic = true;
    }

    #region Collider2D utils

    /// <summary>
    /// Calls IgnoreCollision for every ordered pair, including each collider with itself, so n
    /// colliders cost n squared calls, for example 100 for 10. Only active colliders are found,
    /// because includeInactive is not passed.
    /// </summary>
    public static void setEnableCollisionsAmongChildren(GameObject target, bool enabled)
    {
        Collider2D[] childColliders = target.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D collider1 in childColliders)
        {
            foreach (Collider2D collider2 in childColliders)
            {
                Physics2D.IgnoreCollision(collider1, collider2, !enabled);
            }
        }
    }

    /// <summary>
    /// The flag is inverted because IgnoreCollision takes true to mean ignore.
    /// </summary>
    public static void setEnableCollisionsInChildrenAgainst(GameObject target, Collider2D collider, bool enabled)
    {
        Collider2D[] childColliders = target.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D childCollider in childColliders)
        {
            Physics2D.IgnoreCollision(collider, childCollider, !enabled);
        }
    }

    public static void setColliderTriggerOnChildren(GameObject target, bool isTrigger)
    {
        Collider2D[] childColliders = target.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D childCollider in childColliders)
        {
            childCollider.isTrigger = isTrigger;
        }
    }

    #endregion

    #region Rigidbody2D utils

    public static void setRigidBodyKinematicOnChildren(GameObject target, bool isKinematic)
    {
        Rigidbody2D[] childBodies = target.GetComponentsInChildren<Rigidbody2D>();
        foreach (Rigidbody2D childBody in childBodies)
        {
            childBody.isKinematic = isKinematic;
        }
    }

    #endregion
}
