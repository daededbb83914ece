/*
 * On a tap gesture, emits a straight line of particles from startPos toward endPos into the given
 * system. It uses totalNumParticles evenly spaced positions with numGlows identical particles at
 * each, so 200 positions and 1 glow emit 200 particles in one frame. Positions are passed as
 * given, with no conversion for simulation space.
 */
using TouchScript.Gestures;
using UnityEngine;

/// <summary>
/// for testing emitting bursts of particles along a defined path on gesture(NOT USED)
/// </summary>
public class ParticlePathTest : MonoBehaviour
{
    public ParticleSystem system;
    public Vector3 startPos;
    public Vector3 endPos;
    public Color startColor;

    public int numGlows = 1;
    public int totalNumParticles = 200;

    public float startSize = 0.3f;
    public float lifeTime = 1.0f;

    private void OnTap(TapGesture gesture)
    {
        for (int i = 0; i < totalNumParticles; i++)
        {
            var pos = Vector3.Lerp(startPos, endPos, (float)i / (float)totalNumParticles);

            for (int j = 0; j < numGlows; j++)
            {
                ParticleSystem.Particle p = new ParticleSystem.Particle();
                p.position = pos;
                p.velocity = Vector2.zero;
                p.startSize = startSize;
                p.lifetime = lifeTime;
                p.startLifetime = lifeTime;
                p.startColor = startColor;
                system.Emit(p);
            }
        }
    }
}
