/*
 * Adds impatience to every tracked person each time the building tilts, and listens only while
 * enabled. Manifest refills give each person one long idle action.
 */
using UnityEngine;

public class StructureCloseUpPeopleManager : MainScenePeopleManager
{
	[Header("Frustation Amounts")]
	public float addImpatienceAmountOnTilt 	= 0.25f;	
	public float addMultipleOfTiltAmount 	= 0.05f;

	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		BuildingTiltController.BuildingTilted 				+= BuildingTiltController_BuildingTilted;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		
		BuildingTiltController.BuildingTilted 				-= BuildingTiltController_BuildingTilted;
	}

	/// <summary>
	/// The added impatience is addImpatienceAmountOnTilt + |angle| × addMultipleOfTiltAmount. For
	/// example, an angle of -2 gives 0.25 + 2 × 0.05 = 0.35 with the defaults. An |angle| above 0.3
	/// sets the resting rate to 0; otherwise it is set to 0.15.
	/// </summary>
	protected void BuildingTiltController_BuildingTilted(BuildingTiltController controller, float angle)
	{
		for (int i = 0; i < _persons.Count; i++)
		{
			Person person = _persons[i];
			PersonEmotion impatienceEmotion = person.getEmotion(BuildingEnums.EmotionId.Impatience);
			float multipliedAngle = Mathf.Abs(angle);
			
			if (multipliedAngle > 0.3f)
			{
				impatienceEmotion.towardsRestingRate = 0;
			}
			else
			{
				impatienceEmotion.towardsRestingRate = 0.15f;
			}
			
			impatienceEmotion.addEmotion(addImpatienceAmountOnTilt + multipliedAngle * addMultipleOfTiltAmount);
		}
	}
	
	protected override void handlePersonAdded(Person person)
	{
		base.handlePersonAdded(person);
		
	}
	
	private void PersonImpatience_OnActivated(EmotionThreshold threshold, Person person, float value)
	{
	}
	
	protected override void personActionManifestDefaultRefill(PersonActionManifest manifest)
	{
		// Appends an idle of 1000 each time the manifest asks for more actions.
		manifest.appendAction(new IdlePersonAction(manifest.person, 1000), PersonActionManifest.AppendBehavior.AppendToEnd);		
	}
	
	protected override void HandlePersonTapped(Person person)
	{
		tappedPersonInFormState(person);
	}
}
