/*
 * Moves this object and its children to the start layer and sorting layer when a pan begins, and
 * to the complete ones when it ends.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityToolbag;
using Daltevio;

public class TBTouchChangeLayerOnPan : MonoBehaviour
{
	[Header("Sorting Layers")]
	[SortingLayer]
	public int onPanStartSortingLayer;

	[SortingLayer]
	public int onPanCompleteSortingLayer;

	[Header("Layers")]
	public string onPanStartLayer = "UI";
	public string onPanCompleteLayer = "Default";

	private void OnPanStart(SimplePanGesture gesture)
	{
		// A layer name is applied only when it passes IsNullOrEmpty, while the sorting layer is
		// always set.
		if(!onPanStartLayer.IsNullOrEmpty()) {
			TBLayerUtils.setLayerRecursively(gameObject, onPanStartLayer);
		}
		
		TBLayerUtils.setSortingLayerRecursively(gameObject, onPanStartSortingLayer);
	}

	private void OnPanComplete(SimplePanGesture gesture)
	{
		if(!onPanCompleteLayer.IsNullOrEmpty()) {
			TBLayerUtils.setLayerRecursively(gameObject, onPanCompleteLayer);
		}
		
		TBLayerUtils.setSortingLayerRecursively(gameObject, onPanCompleteSortingLayer);
	}
}
