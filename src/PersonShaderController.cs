/*
 * Sways a person's mesh by writing a per-renderer _Offset shader value through a
 * MaterialPropertyBlock. Awake picks a random amplitude between MinDistance and MaxDistance. Each
 * frame, Update writes a sine of time scaled by that amplitude and then multiplies the amplitude
 * by Dampen, so the motion dies away. For the sine effect type, the wave also gets small random
 * jitter while the amplitude stays above 0.2. AddWind_SetBuildingEffectEvent sets the effect type
 * and draws a fresh amplitude, which restarts the decay.
 */
using System;
using UnityEngine;

[RequireComponent (typeof(MeshRenderer))]
public class PersonShaderController : MonoBehaviour 
{
    private MaterialPropertyBlock materialProperties;
    private MeshRenderer meshRenderer;

	public float Phase;
	public float MaxDistance = 3;
	public float MinDistance = -3;
	//Should match that of building sway material
	[Header("Frequency should match that of building sway material")]
	public float Frequency = 4f;
	//Should match that of building sway material
	[Header("Dampen should match that of building sway material")]
	public float Dampen = 0.97f;

	/// <summary>
	/// Jitter stops once the decaying amplitude falls to 0.2 or below, leaving the smooth wave.
	/// </summary>
	private const float MinEarthquakeOffset = 0.2f;
	private float randomOffset;

	private ShapeType EffectType;

    public void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        materialProperties = new MaterialPropertyBlock();

		randomOffset = UnityEngine.Random.Range(MinDistance, MaxDistance);

		// A property block gives each renderer its own offset without creating a new material
		// instance.
		materialProperties.SetFloat("_Offset", randomOffset);
		meshRenderer.SetPropertyBlock(materialProperties);
    }

    public void Update () 
	{
		// The none type keeps a constant 0.1. EffectType starts as linear, the zero value, so the
		// wave runs from the first frame.
		float sway = 0.1f;

		if(EffectType == ShapeType.linear)
		{
			sway = randomOffset * Mathf.Sin(Time.timeSinceLevelLoad * Frequency + Phase);
		}
		else if (EffectType == ShapeType.sine)
		{
			sway = randomOffset * Mathf.Sin(Time.timeSinceLevelLoad * Frequency + Phase);
			
			if(Mathf.Abs(randomOffset) > MinEarthquakeOffset)
			{
				sway += UnityEngine.Random.Range(-0.05f,0.05f);
			}
		}
		else if (EffectType == ShapeType.circle)
		{
			sway = randomOffset * Mathf.Sin(Time.timeSinceLevelLoad * Frequency + Phase);
		}
		
		materialProperties.SetFloat ("_Offset", sway);
		meshRenderer.SetPropertyBlock(materialProperties);

		// The decay is per frame, so it depends on frame rate: with 0.97, sixty frames leave about
		// 0.16 of the starting amplitude.
		randomOffset *= Dampen;

	}

	private void AddWind_SetBuildingEffectEvent(ShapeType typeOfEffect)
	{
		EffectType = typeOfEffect;
		// Draws a new amplitude for each effect change, so the decay starts over at full size.
		randomOffset = UnityEngine.Random.Range(MinDistance, MaxDistance);
	}

	private void CreateMaterial()
	{
		//temporarily instantiating a material
		Material newMaterial;
		Material templateMaterial = Resources.Load<Material> ("TestPerson");
		newMaterial = Instantiate<Material> (templateMaterial);
		newMaterial.name = "Person Copied Material";
		
		meshRenderer.sharedMaterial = newMaterial;
	}
}
