/*
 * Holds a sorting layer and a sorting-order amount as inspector settings; no behaviour runs here.
 */
using UnityEngine;
using UnityToolbag;
using Daltevio;

public class TBSortingOrderAdditiveTool : MonoBehaviour {
	[Header("Sorting layer will be set recursively on all")]
	[SortingLayer]
	public int sortingLayer = 0;
	[Header("Add amount (sorting order) will be added recursively to all")]
	public int addAmount = 0;

}
