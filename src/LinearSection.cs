/*
 * Holds straight path segments and emits particles along them. ParticlePath takes a list of
 * LinearSection values and walks them in order in a coroutine, starting each section only after
 * the previous one finishes. For each section it moves a spawned spark prefab along the segment
 * and emits particles into one shared particle system. On long sections it pauses for a frame
 * every so often, so the trail appears to travel.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Defines a single straight line section by endpoints.
///
/// Lightning Controller uses this to define the path of the lightning.
/// </summary>
public class LinearSection
{
    public Vector3 startPos;
    public Vector3 endPos;

    /// <summary>
    /// Computed once in the constructor; changing startPos or endPos later does not update it.
    /// </summary>
    public float distance;

    public LinearSection(Vector3 start, Vector3 end)
    {
        startPos = start;
        endPos = end;

        distance = Vector3.Distance(start, end);
    }
}

public class ParticlePath : MonoBehaviour
{
    public ParticleSystem originalParticleSystem;

    public Color startColor;
    public GameObject sparkPrefab;
    [Range(1, 20)]
    public int numParticlesPerWorldUnitLength = 10;
    [Header("multiples of particles at each position")]
    [Range(1, 5)]
    public int intensity = 1;

    [Header("Per Particle Params")]
    [Space(8)]
    public float startSize = 0.3f;
    public float lifeTime = 1.0f;

    public void createParticlesOnPath(List<LinearSection> sections)
    {
        StartCoroutine(particlesOnPath(sections));
    }

    private System.Collections.IEnumerator particlesOnPath(List<LinearSection> sections)
    {
        for (int i = 0; i < sections.Count; i++)
        {
            // Example: 10 per unit and a 2.37-unit section give 23 positions, while a section
            // shorter than 0.1 units gives 0 and emits nothing.
            int numParticles = (int)(numParticlesPerWorldUnitLength * sections[i].distance);
            yield return StartCoroutine(particleForSingleSection(sections[i].startPos, sections[i].endPos, numParticles));
        }
    }

    /// <summary>
    /// Moves a single spark
    /// </summary>
    private System.Collections.IEnumerator particleForSingleSection(Vector3 startPos, Vector3 endPos, int numParticlesThisSection)
    {
        var spark = Instantiate(sparkPrefab, startPos, Quaternion.identity) as GameObject;
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        for (int i = 0; i < numParticlesThisSection; i++)
        {
            // t runs from 0 up to (n - 1) / n, so the last position falls one step short of
            // endPos, where the next section starts.
            var pos = Vector3.Lerp(startPos, endPos, (float)i / (float)numParticlesThisSection);
            spark.transform.position = pos;
            spark.transform.parent = transform;

            // Emit takes positions in the system's simulation space, so world points are converted
            // when it simulates locally.
            if (originalParticleSystem.simulationSpace == ParticleSystemSimulationSpace.Local)
            {
                pos = originalParticleSystem.transform.worldToLocalMatrix.MultiplyPoint(pos);
            }
            for (int j = 0; j < intensity; j++)
            {
                ParticleSystem.Particle p = new ParticleSystem.Particle();
                p.position = pos;
                p.velocity = Vector2.zero;
                p.startSize = startSize;
                p.lifetime = lifeTime;
                p.startLifetime = lifeTime;
                p.startColor = startColor;
                originalParticleSystem.Emit(p);
            }

            // Sections with more positions than the per-unit count yield at i = 0, 10, 20 and so
            // on (for 10 per unit), roughly one frame per world unit. Shorter sections emit in a
            // single frame.
            if (numParticlesThisSection > numParticlesPerWorldUnitLength)
            {
                if (i % (numParticlesPerWorldUnitLength) == 0)
                {
                    yield return wait;
                }
            }
        }
        Destroy(spark.gameObject);

        yield return wait;
    }

    /// <summary>
    /// Same emission as the coroutine, but all positions are emitted in one call, without a spark
    /// or frame pauses.
    /// </summary>
    private void createParticlesForSingleSection(Vector3 startPos, Vector3 endPos, int numParticlesThisSection)
    {
        for (int i = 0; i < numParticlesThisSection; i++)
        {
            var pos = Vector3.Lerp(startPos, endPos, (float)i / (float)numParticlesThisSection);
            if (originalParticleSystem.simulationSpace == ParticleSystemSimulationSpace.Local)
            {
                pos = originalParticleSystem.transform.worldToLocalMatrix.MultiplyPoint(pos);
            }
            for (int j = 0; j < intensity; j++)
            {
                ParticleSystem.Particle p = new ParticleSystem.Particle();
                p.position = pos;
                p.velocity = Vector2.zero;
                p.startSize = startSize;
                p.lifetime = lifeTime;
                p.startLifetime = lifeTime;
                p.startColor = startColor;
                originalParticleSystem.Emit(p);
            }
        }
    }
}
