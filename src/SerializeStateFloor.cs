using UnityEngine;
using System;

public class SerializeStateFloor : SerializeStateAbstract
{
	public SingleFloor floorInfo;
	public FloorCreation floorCreation;

	private int _floorIndex;
	private BuildingEnums.FloorType _floorType;
	
	public override void Awake() {
		base.Awake();
		if(floorInfo == null) {
			floorInfo = GetComponent<SingleFloor>();
		}
		if(floorCreation == null) {
			floorCreation = GetComponent<FloorCreation>();
		}
		matchCacheToCurrent();
	}
	
	public void matchCacheToCurrent() {
		if(floorInfo != null) {
			_floorIndex = floorInfo.indexOfFloor;
			_floorType = floorInfo.floorType;
		}
	}
	public void matchCurrentToCache(bool updateFloorType) {
		if(floorInfo != null) {
			floorInfo.indexOfFloor = _floorIndex;
			if(updateFloorType) {
				floorInfo.floorType = _floorType;
			}
		}
	}

	public override void serialize(JSONObject obj) {
		if(serializationEnabled) {
			JSONObject floor = new JSONObject();
			obj.AddField("floor",floor);
			matchCacheToCurrent();
			floor.AddField("index",_floorIndex);
			floor.AddField("type",_floorType.ToString());
		}
	}
	
	public override void deserialize(JSONObject obj) {			
		if(serializationEnabled) {
			JSONObject floor = obj["floor"];
			if(floor != null) {
				JSONObject i = floor["index"];
				JSONObject t = floor["type"];
				if(i != null) {
					_floorIndex = i.i;
					if(t != null) {
						_floorType = (BuildingEnums.FloorType)Enum.Parse(typeof(BuildingEnums.FloorType),t.str);
					}
					matchCurrentToCache(false);
					registerWithBuildingGenerator(obj,_floorType);
				}
			}
		}
	}

	/**
	* Updates the floor type and re-run floor creation to update sub layers
	* 
	 **/
	protected void registerWithBuildingGenerator(JSONObject obj, BuildingEnums.FloorType type) {
		//Floor references set by the camera (deserialize)
		//in gallery mode are not yet registered in building generator.
		//if _saved is the same object as obj, than this is not a gallery
		//situation
		if((object)_saved != (object)obj) {
			BuildingGenerator.sharedInstance.addFloor(floorInfo,-1);
			floorInfo.createFloor(type);
		}
	}

	public override bool shouldUpdate() {
		return (_floorIndex != floorInfo.indexOfFloor);
	}
}
