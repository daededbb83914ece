/*
 * Drives the people in the electricity close-up, where tapping a person or a full energy meter
 * sends them to switch off the nearest lit appliance on their floor. Appliance on and off events
 * move a floor's people offscreen when every appliance there is off and back on screen when one is
 * switched on. People who were tapped are remembered in a dictionary. From then on, the base
 * class's refill hook keeps queuing turn-off sequences for them, and for everyone while the meter
 * is maxed. Appliances must be registered to be tracked, and OnDestroy detaches from the meter and
 * every registered appliance.
 */
using System.Collections.Generic;

using UnityEngine;


public class ElectricityCloseUpPeopleManager : PeopleManager {

	public FloorVisibility       floorVisibility;
	public EnergyMeter           energyMeter;
	
	//-----*-=##=-*-------------------------------------------------------------
	protected override void Awake() {

		base.Awake();
		
		// Detached again in OnDestroy.
		energyMeter.EnergyMaxed += HandleEnergyMeterMaxed;

	}


	//-----*-=##=-*-------------------------------------------------------------
	protected override void handlePersonAdded(Person person) {

		base.handlePersonAdded(person);
		
		person.PersonTapped +=handlePersonTapped;
		
		// Each new person starts with a short idle that replaces whatever action they arrived
		// with.
		IdlePersonAction idleAction = new IdlePersonAction( person, 0.4f );
		
		person.manifest.appendAction( idleAction, PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront );
		
	}//------------------------------------------------ handlePersonAdded

	/// <summary>
	/// Keys are people tapped at least once; the value is never read, only membership.
	/// </summary>
	Dictionary<Person,bool> _personsTappedToStartWalking = new Dictionary<Person, bool>(); 


	//-----*-=##=-*-------------------------------------------------------------
	private void handlePersonTapped( Person person ) {

		// The first tap starts a turn-off sequence at once, replacing the current action.
		if ( _personsTappedToStartWalking.ContainsKey( person ) == false  ) {

			MakePersonTurnOffAppliance( person, true );

			_personsTappedToStartWalking.Add( person, true ); 
			
		// Person has been tapped previously.
		} else {

			// If a turn-off is already queued, a further tap skips ahead. A current idle is
			// bailed, or else an upcoming idle is removed and another turn-off sequence is
			// appended after the current ones.
			if ( person.manifest.containsActionsOfType( typeof( TurnOffAppliancePersonAction ) ) ) {

				if ( person.manifest.currentAction() is IdlePersonAction ) {
					person.manifest.bailCurrentAction();
				} else if ( person.manifest.nextAction() != null ) {

					if ( person.manifest.nextAction() is IdlePersonAction ) {

						person.manifest.remove( person.manifest.nextAction() );

						MakePersonTurnOffAppliance( person, false );

					}
					

				}


			} 
			else {

				// Earlier tap, but the last turn-off has finished, so a new one starts
				// immediately.
				MakePersonTurnOffAppliance( person, true );

			}

		}
		
	}//--------------------------------------------------------- personTapped	



	//-----------*-=##=-*--------------------------------
	private void MakePersonTurnOffAppliance( Person person, bool cancelCurrent ) {
		
		// The floor comes from the person's floor index, and the appliance nearest the person's x
		// is chosen among those that are on.
		var floor = BuildingGenerator.sharedInstance.getFloor ( person.FloorIndex );
		
		ElectricalAppliance randomAppliance;
		List <AbstractPersonAction>	   actions;
		
		randomAppliance = floor.GetClosestTurnedOnAppliance( person.transform.position.x );		
		
		if ( randomAppliance != null ) {
			
			// Idle 0.75 s, turn the appliance off, then idle 3 to 10 s before the manifest empties
			// again.
			actions = new List<AbstractPersonAction> {

				// Standing
				new IdlePersonAction( person, 0.75f ),

				// Turn the appliance off
				new TurnOffAppliancePersonAction( person, randomAppliance ),

				new IdlePersonAction( person, Random.Range( 3f, 10f ) )

			};
			
			if ( cancelCurrent ) {
				person.manifest.appendActions( actions, PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront );
			} else {
				person.manifest.appendActions( actions, PersonActionManifest.AppendBehavior.AppendToEnd );
			}
			
			// Marks the appliance as claimed by this person.
			randomAppliance.PersonTurningOff = person;
			
		} else {
			
			// With nothing left on, the person idles 1 to 2 s, after which the refill hook tries
			// again.
			person.manifest.appendAction( new IdlePersonAction( person, Random.Range( 1f, 2f ) ), PersonActionManifest.AppendBehavior.AppendToEnd );
			
		}


	}


	//-----*-=##=-*-------------------------------------------------------------
	protected override void personActionManifestDefaultRefill( PersonActionManifest manifest ) {

		// Person has been tapped -- MUST turn off applainces when the energy is maxed
		if ( _personsTappedToStartWalking.ContainsKey( manifest.person ) || energyMeter.isMaxed ) {

			MakePersonTurnOffAppliance( manifest.person, false );
			
		}

	}//----------------------------- personActionManifestDefaultRefill 

	
	
	//-----*-=##=-*-------------------------------------------------------------
	protected override int randomizePeopleCountForFloor( SingleFloor singleFloor ) {

		// Debug mode puts one person on floor 8 and nobody elsewhere.
		if ( _debugging ) {

			if ( singleFloor.floorNumber == 8 ) {
				return 1;
			} else {
				return 0;
			}

		} else {
			return base.randomizePeopleCountForFloor( singleFloor );
		}

	}//-------------------------------------------- randomizePeopleCountForFloor


	//-----*-=##=-*-------------------------------------------------------------
	protected override bool canSpawn(SingleFloor singleFloor) {

		// currently utility floor doesnt have electrical appliances
		if ( singleFloor.floorType == BuildingEnums.FloorType.Utility ) {
			
			return false;
			
		}
		
		// Outside debug mode a floor spawns people only while it is visible; in debug mode only
		// floor 8 does.
		if ( _debugging == false ) {

			return floorVisibility.isFloorVisible(singleFloor.floorNumber);

		}

		return  ( singleFloor.floorNumber == 8 );

	}//--------------------------------------------------------- canSpawn


	//-----*-=##=-*-------------------------------------------------------------
	protected override Vector3 getSpawnPos ( SingleFloor singleFloor, int personIndex, int peopleCountForFloor ) {

		// Floor 0's room width sets the x range for every floor.
		var floorCreator  = BuildingGenerator.sharedInstance.getFloor(0) .floorCreator;
		var wholeRoomSize = floorCreator.GetWholeRoomSize();
		
		float x;
		int   retryCount = 20;
		
		// Draws x within 90% of ±wholeRoomSize; e.g. a size of 4 gives -3.6 to 3.6. After 20 draws
		// the last x is kept even if it still overlaps someone.
		do {
			--retryCount;
			x = Random.Range( -wholeRoomSize * 0.9f, wholeRoomSize * 0.9f );

		} while (  retryCount > 0 && potentialSpawnPosOverlapsAnotherPerson( x, singleFloor ) );


		// Feet are placed on the floor's bottom edge, at the person prefab's depth.
		var y = singleFloor.floorBoundsWorld.min.y;
		var z = personPrefabNoKid.transform.position.z;
		
		var pos = new Vector3( x, y, z ) ;
		
		return pos;

	}//------------------------------------------------ getSpawnPos


	//-----*-=##=-*-------------------------------------------------------------
	protected bool potentialSpawnPosOverlapsAnotherPerson( float spawnX, SingleFloor singleFloor ) {
		
		// Treats two people closer than 0.2 in x as overlapping; only people already on that floor
		// are checked.
		for ( int numPeople = singleFloor.people.Count, i = 0; i < numPeople; ++i ) {

			if ( Mathf.Abs( singleFloor.people[ i ].transform.position.x - spawnX ) < 0.2f ) {
				
				return true;
				
			}
			
		}
		
		return false;
		
	}//------------------------ potentialSpawnPosOverlapsAnotherPerson

	

	//-----*-=##=-*-------------------------------------------------------------
	protected override void removeEventListeners( Person person ) {
		
		base.removeEventListeners( person );
		
		person.PersonTapped -= handlePersonTapped;
		
	}//--------------------------------- removeEventListeneres

	
	//-----*-=##=-*-------------------------------------------------------------
	List<ElectricalAppliance> _allAppliances = new List<ElectricalAppliance>();

	//-----*-=##=-*-------------------------------------------------------------
	public void RegisterAppliance( ElectricalAppliance newAppliance ) {

		_allAppliances.Add( newAppliance );

		newAppliance.TurnedOn  += HandleApplianceTurnedOn;
		newAppliance.TurnedOff += HandleApplianceTurnedOff;

	}//----------------------------------------------- RegisterApplieance


	//-----*-=##=-*-------------------------------------------------------------
	private void HandleApplianceTurnedOn( ElectricalAppliance appliance ) {

		MakePeopleOffscreenPeopleReturn( appliance.floorIndex );


	}//---------------------------------------- HandleApplianceTurnedOn


	//-----*-=##=-*-------------------------------------------------------------
	private void HandleApplianceTurnedOff( ElectricalAppliance appliance ) {

		// People leave only once no appliance in any room on the floor is still on.
		if ( CheckAnyApplianceOnInFloor ( appliance.floorIndex ) == false ) {

			MakePeopleInFloorWalkOffscreen( appliance.floorIndex );

		}
		

	}//---------------------------------------- HandleApplianceTurnedOff


	//-----*-=##=-*-------------------------------------------------------------
	private bool CheckAnyApplianceOnInFloor ( int floorIndex ) {
		
		var floor = BuildingGenerator.sharedInstance.getFloor ( floorIndex );
		
		for ( int k = 0, numSpawnedRooms = floor.floorCreator.spawnedRooms.Count; k < numSpawnedRooms; k++ ) {
			
			var spawnedRoom      = floor.floorCreator.spawnedRooms[ k ];
			
			var numAppliances = spawnedRoom.interactiveAppliances.Count;
			
			for ( int i = 0; i < numAppliances; ++i ) {
				
				if ( spawnedRoom.interactiveAppliances[ i ].IsOn ) {
					
					return true;
					
				}
				
			}
			
		}//------------------ SpawnedRooms ( SingleRoom )

		return false;

	}//--------------------------------- CheckAnyApplianceOnInFloor



	//-----*-=##=-*-------------------------------------------------------------
	private void MakePeopleInFloorWalkOffscreen( int floorIndex ) {

		for ( int numPersons = _persons.Count, i = 0; i < numPersons; ++ i ) {

			if ( _persons[ i ].FloorIndex == floorIndex ) {

				var viewPortPos = Camera.main.WorldToViewportPoint( _persons[ i ].transform.position );

				float destinationX;

				// People in the right half of the view walk to 0.2 past the right screen edge, the
				// rest to 0.2 past the left edge.
				if ( viewPortPos.x > 0.5 ) {
					
					destinationX = Camera.main.ViewportToWorldPoint( Vector3.one ).x + 0.2f;
					
				} else {
					
					destinationX = Camera.main.ViewportToWorldPoint( Vector3.zero ).x - 0.2f;
					
				}
				
				
				var actions = new List<AbstractPersonAction> {

					new MoveToPersonAction( _persons[ i ], destinationX, false ),
					new IdlePersonAction  ( _persons[ i ], 1.0f          )

				};

				// The manifest is cleared first, so the walk and idle are the only queued actions.
				_persons[ i ].manifest.clear( true );
				_persons[ i ].manifest.appendActions( actions, PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront );

			}

		}

	}//------------------------------------- MakePeopleInFloorWalkOffscree
	
	//-----*-=##=-*-------------------------------------------------------------
	private void MakePeopleOffscreenPeopleReturn( int floorIndex ) {



		for ( int numPersons = _persons.Count, i = 0; i < numPersons; ++ i ) {
			
			// Tapped people are left alone, since they are busy with turn-off duty.
			if ( _persons[ i ].FloorIndex == floorIndex && _personsTappedToStartWalking.ContainsKey( _persons[ i ] ) == false ) {

				var pos = Camera.main.WorldToViewportPoint( _persons[ i ].transform.position );
				
				// Brings back people outside the viewport x range 0 to 1, or still walking off, to
				// 0.25 inside the nearer screen edge.
				if ( pos.x < 0 || pos.x > 1 || _persons[ i ].manifest.containsActionsOfType( typeof( MoveToPersonAction ) ) ) {
					
					float destinationX;
					
					if ( pos.x > 0.5f ) {
						
						destinationX = Camera.main.ViewportToWorldPoint( Vector3.one ).x - 0.25f;
						
					} else {
						
						destinationX = Camera.main.ViewportToWorldPoint( Vector3.zero ).x + 0.25f;
						
					}
					
					var actions = new List<AbstractPersonAction>  {

						new MoveToPersonAction( _persons[ i ], destinationX, false ),
						new IdlePersonAction  ( _persons[ i ], 1.0f          )

					};
					
					_persons[ i ].manifest.clear( true );
					_persons[ i ].manifest.appendActions( actions, PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront );
					
				}
				
			}

		}




	}//--------------------------------- MakePeopleOffscreenPeopleReturn
	
	//-----*-=##=-*-------------------------------------------------------------
	private void HandleEnergyMeterMaxed() {
		

		
		// Everyone not already heading to switch something off drops their queue and is given a
		// turn-off sequence.
		for ( int numPersons = _persons.Count, i = 0; i < numPersons; ++ i ) {
			
			if ( _persons[ i ].manifest.containsActionsOfType( typeof( TurnOffAppliancePersonAction ) ) == false ) {

				_persons[ i ].manifest.clear( true );

								MakePersonTurnOffAppliance( _persons[ i ], false );


			}
			
		}





	}//-------------------------------------- HandleEnergyMeterMaxed
	//-----*-=##=-*-------------------------------------------------------------
	protected override void OnDestroy() {
		
		energyMeter.EnergyMaxed -= HandleEnergyMeterMaxed;
		
		// Detaches from every registered appliance, then empties and releases the list.
		for ( int numAppliance = _allAppliances.Count, i = 0; i < numAppliance; ++i ) {
			
			_allAppliances[ i ].TurnedOn  -= HandleApplianceTurnedOn;
			_allAppliances[ i ].TurnedOff -= HandleApplianceTurnedOff;
			
		}
		
		_allAppliances.Clear();
		_allAppliances = null;
		
		base.OnDestroy();
		
	}
}
