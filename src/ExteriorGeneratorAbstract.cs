using UnityEngine;
using System.Collections.Generic;

public class ExteriorGeneratorAbstract : MonoBehaviour
{	
	public NavigationController navigationController; // If null, no subscriptions to navigation controller
	public Transform facadeParent;
	
	protected bool removeColliders;
	
	protected int _floorCount;
	
	public GameObject[] topPattern;
	public GameObject[] repeatingMiddlePrefabs;
	public GameObject[] bottomPattern;

	public Vector3 scalePercent = Vector3.one;
	
	protected List<GameObject> _top = new List<GameObject>();
	protected List<GameObject> _repeating = new List<GameObject>();
	protected List<GameObject> _bottom = new List<GameObject>();
	protected List<Vector3> _floors = new List<Vector3>();

	protected virtual void Awake() 
	{
		if(facadeParent == null) facadeParent = transform;
	}
	
	protected virtual void Start()
	{

	}

	// Build the facade depending on the number of floors
	// Add extra floors in the middle if needed
	// Also match the floors to the building
	protected virtual void matchFacadeToBuilding()
	{
		if(_bottom.Count == 0 && bottomPattern != null)
		{
			for(int i=0; i<bottomPattern.Length; ++i)
			{
				GameObject newObj = Instantiate(bottomPattern[i]);
				newObj.transform.parent = facadeParent;
				newObj.transform.localScale = new Vector3(newObj.transform.localScale.x * scalePercent.x, 
					newObj.transform.localScale.y * scalePercent.y, newObj.transform.localScale.z * scalePercent.z );

				if(removeColliders)
				{
					newObj.GetComponentInChildren<Collider2D>().enabled = false;
				}
				
				_bottom.Add(newObj);
			}
		}
		
		if(_top.Count == 0 && topPattern != null)
		{
			for(int i=0; i<topPattern.Length; ++i)
			{
				GameObject newObj = Instantiate(topPattern[i]);
				newObj.transform.parent = facadeParent;
				newObj.transform.localScale = new Vector3(newObj.transform.localScale.x * scalePercent.x, 
					newObj.transform.localScale.y * scalePercent.y, newObj.transform.localScale.z * scalePercent.z );

				if(removeColliders)
				{
					newObj.GetComponentInChildren<Collider2D>().enabled = false;
				}
				
				_top.Add(newObj);
			}
		}
		
		addRepeatingMiddle();
		removeRepeatingMiddle();
		alignPositions();
	}
	
	// If more floors that top facade and bottom facade, add middle floors
	// Middle are repeating throughout, and floor patterns are determined
	// by the middle repeating prefabs. This allows for a decent number
	// of possible structures without too much worry of repeating patterns.
	protected virtual void addRepeatingMiddle()
	{
		int floors = Mathf.Max(0, _floorCount - _top.Count - _bottom.Count);
		
		for(int i=_repeating.Count; i<floors; ++i)
		{
			GameObject newObj = Instantiate(repeatingMiddlePrefabs[i % repeatingMiddlePrefabs.Length]);
			newObj.transform.parent = facadeParent;
			newObj.transform.localScale = new Vector3(newObj.transform.localScale.x * scalePercent.x, 
				newObj.transform.localScale.y * scalePercent.y, newObj.transform.localScale.z * scalePercent.z );

			if(removeColliders)
			{
					newObj.GetComponentInChildren<Collider2D>().enabled = false;
			}

			_repeating.Add(newObj);
		}
	}
	
	// If too many floors, remove where there is repetition
	protected virtual void removeRepeatingMiddle()
	{
		int floors = Mathf.Max(0, _floorCount - _top.Count - _bottom.Count);
		
		for(int i=_repeating.Count, lastIndex = floors; i>lastIndex; --i)
		{
			int lastIndexInList = _repeating.Count - 1;
			GameObject gomeObj = _repeating[lastIndexInList];
			_repeating.RemoveAt(lastIndexInList);
			Destroy(gomeObj);
		}
	}
	
	// Align the facade with the floors.
	// This should only really need to happen once.
	protected virtual void alignPositions()
	{
		int floor = _floorCount;
		
		int botStart = _bottom.Count;
		int midStart = botStart + _repeating.Count;
		
		Vector3 lastPos = Vector3.zero;
		
		for(int i=0; i<floor; ++i)
		{
			Vector3 pos = _floors[i];
			
			if(lastPos != Vector3.zero)
			{
				Debug.DrawLine(lastPos, pos, Color.red, 30f);
			}
			
			lastPos = pos;
		
			Transform tr;
			
			if(i < botStart)
			{
				tr = _bottom[i].transform;	
			}
			else if(i < midStart)
			{
				tr = _repeating[i - botStart].transform;
			}
			else
			{
				tr = _top[i - midStart].transform;
			}

			tr.position = pos;
			tr.gameObject.SetActive(true);
		}
	}
}
