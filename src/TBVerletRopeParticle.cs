// The game's own class (missing from the first commit): one point of a TBVerletRope, in the rope's local space.
using UnityEngine;

public class TBVerletRopeParticle : MonoBehaviour
{
    public Vector3 position;
    public Vector3 oldPosition;
    // An anchored particle is held at a cable end and not moved by the simulation.
    public bool anchored;

    // The particle's object sits where the simulation put it.
    void LateUpdate()
    {
        transform.localPosition = position;
    }
}
