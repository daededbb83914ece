// Stand-in for UnityEngine's 3D Collider and BoxCollider: state holders (src's FullscreenTarget sizes one; the game's
// touches go through 2D colliders).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }
}
