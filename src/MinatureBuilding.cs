/*
 * Scales a miniature building to its floor count, keeps its 2D collider matched to the visual,
 * grows a pillar, and places a chosen top piece fitted to the building's width.
 */
using UnityEngine;
using System.Collections;
using Daltevio;

public class MinatureBuilding : MonoBehaviour {
	public	Transform			visualTransform				=	null;
	public	BoxCollider2D		boxCollider					=	null;
	public	GameObject[]		topPrefabs					=	null;
	public	float				scaleYPerFloor				=	0.25f;
	public	GameObject			pillarObject				=	null;
	private	float				_percentPillarGrowth		=	0.1f;
	public	Theme				theme;
	
	private	int					_floorCount					=	0;
	public	int					floorCount									{	get { return _floorCount; }
																					set {
			_floorCount	=	value;
			// Height is floors times scaleYPerFloor, e.g. 8 × 0.25 = 2; the collider takes the
			// visual's scale and is shifted up by half its height.
			visualTransform.SetLocalScaleY(_floorCount * scaleYPerFloor);
			Vector3	vls	=	visualTransform.localScale;
			boxCollider.size	=	vls;
			boxCollider.offset	=	(Vector2)Vector3.up * vls.y / 2;

			
			//Pillar
			float	scaleY = 1f + (_percentPillarGrowth * (floorCount - 10));
			Vector3	v		= pillarObject.transform.localScale;
			pillarObject.transform.localScale	=	new Vector3(v.x, v.y * scaleY, 0);
		}
	}

	private	int					_buildingTopIndex			=	0;
	public	int					buildingTopIndex							{
		get { return _buildingTopIndex; }
		set	{
			_buildingTopIndex	=	value;
			Vector2	topPosition	=	new Vector2(boxCollider.bounds.center.x, boxCollider.bounds.max.y);
			GameObject top	= Instantiate(topPrefabs[_buildingTopIndex], topPosition, Quaternion.identity) as GameObject;
			top.transform.parent	=	transform;
			Bounds	b				=	TBMeasuring.worldBoundsOfRenderers(top);
			// Scales the top so its rendered width matches the collider width, e.g. a 4-wide top
			// on a 2-wide collider is halved.
			top.transform.localScale *= boxCollider.bounds.size.x / b.size.x;
			Collider2D[]	collider	=	top.GetComponentsInChildren<Collider2D>();
			// The top's Collider2Ds are disabled after a zero-second wait, not right away.
			StartCoroutine(turnOffCollider(collider));
		}
	}

	private	IEnumerator turnOffCollider(Collider2D[] colliders) {
		yield return new WaitForSeconds(0);
		for (int i = 0; i < colliders.Length; i++) {
			colliders[i].enabled	=	false;
		}
	}
}
