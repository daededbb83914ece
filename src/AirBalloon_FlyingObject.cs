/*
 * A flying object that can carry a randomly chosen person visual in its basket and plays a balloon
 * sound on each tap. The person stays hidden until the first tap. Awake runs the base setup first,
 * then builds the person and sets this type's height tolerance. registerAudioVariables must run
 * before taps can pulse the sound.
 */
using UnityEngine;
using DG.Tweening;

public class AirBalloon_FlyingObject : FlyingObject
{
	public bool willSpawnPerson;
	[HideUnlessAttribute("willSpawnPerson", false)]
	public GameObject[] personVisualPrefabs;
	[HideUnlessAttribute("willSpawnPerson", false)]
	public float personSpawnScale = 1.5f;
	[HideUnlessAttribute("willSpawnPerson", false)]
	public Vector2 personLocalOffset = new Vector2(0f, -0.1f);
	[HideUnlessAttribute("willSpawnPerson", false)]
	public Transform basket;

	private const float maxDiffBelowMinHeightAirBalloon = 20f;

	private AudioVariableInfo tapBalloonAudio;

    private GameObject person;

	public override void Awake()
	{
		base.Awake();
		if(willSpawnPerson)
		{
			// When willSpawnPerson is true, personVisualPrefabs and basket must be set. Parenting
			// to the basket makes the person move with it.
			person = Instantiate(personVisualPrefabs.RandomlySelectValue(), basket.position, Quaternion.identity) as GameObject;
			person.transform.parent = basket;
			person.transform.localScale = new Vector3(personSpawnScale, personSpawnScale, personSpawnScale);
			person.transform.localPosition = new Vector3(personLocalOffset.x, personLocalOffset.y, 0f);
			person.SetActive(false);
		}
		// This is assigned after base.Awake, so the balloon-specific tolerance is the value that
		// stays in effect.
		maxDiffBelowMinHeight = maxDiffBelowMinHeightAirBalloon;
	}

	protected override void actionOnTap ()
	{
		// Only the first tap reveals the person; later taps leave it shown.
		if(willSpawnPerson && !person.activeSelf)
		{
			person.SetActive(true);
		}

		if (tapBalloonAudio != null)
		{
            tapBalloonAudio.pulseValue(1.0f);
		}
	}

	public override void registerAudioVariables (AudioVariableMasterList master)
	{
		base.registerAudioVariables (master);

		master.registerAudioVariable ("TapBalloon", ref tapBalloonAudio, 0.0f);
	}
}
