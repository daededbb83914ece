/*
 * Rebuilds a miniature building from a saved building's data. It reads the facade index, floor
 * count and theme written by the full-size serializers, then spawns the chosen facade prefab under
 * this object. serialize writes nothing.
 */
using UnityEngine;
using System;

public class SerializeStateMinatureBuilding : SerializeStateAbstract
{
	public MinatureBuilding serializeObject;
	public GameObject[] facades;

	private int _floorCount;
	private int _facadeIndex;
	private Theme _theme;
	private GameObject _facadeInstance;

	public override void Awake() {
		base.Awake();
		if(serializeObject == null) {
			serializeObject = GetComponent<MinatureBuilding>();
		}
	}
	
	public void matchCurrentToCache() {
		if(serializeObject != null) {
			serializeObject.floorCount = _floorCount;
		}
		
		// With an empty facades array, only the floor count is applied; otherwise _facadeIndex
		// must be a valid index into facades.
		if(facades.Length > 0) {
			if(_facadeInstance != null) {
				// The previous facade is destroyed, so repeated loads keep a single facade child.
				Destroy(_facadeInstance);
			}
			GameObject facadeGO = Instantiate(facades[_facadeIndex],Vector3.zero,Quaternion.identity) as GameObject;
			_facadeInstance = facadeGO;
			
			facadeGO.transform.parent = transform;
			
			ExteriorGeneratorSkyline egs = facadeGO.GetComponent<ExteriorGeneratorSkyline>();
			if(egs) {
				egs.floorCount = _floorCount;
			}
			
			serializeObject.theme = _theme;
		}
	}

	public override void serialize(JSONObject obj) {
	}
	
	public override void deserialize(JSONObject obj) {
		if(serializationEnabled) {
			JSONObject facade = obj["facade"];
			if(facade != null) {
				JSONObject indexNode = facade["index"];
				if(indexNode != null) {
					_facadeIndex = indexNode.i;
				}
			}
			
			facade = obj["building"];
			if(facade != null) {
				JSONObject floorsNode = facade["floors"];
				if(floorsNode != null) {
					_floorCount = floorsNode.i;
				}
			}
			
			facade = obj["theme"];
			if(facade != null) {
				JSONObject themeNode = facade["v"];
				if(themeNode != null) {
					// Matching ignores case; a name that is not a Theme makes Enum.Parse throw.
					_theme = (Theme)Enum.Parse(typeof(Theme),themeNode.str,true);
				}
			}

			// Runs even when no node was found, which reapplies the earlier cached values.
			matchCurrentToCache();
		}
	}
	
	public override bool shouldUpdate() {
		return (_floorCount != serializeObject.floorCount);
	}
}
