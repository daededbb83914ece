using UnityEngine;

public class TBSelectionBarItem : MonoBehaviour {
	
	[HideInInspector]
	public int prefabIndex;
	
	[HideInInspector]
	public Vector3 originalScale;
	
	/// <summary>
	/// Neutral scale of the Selection Bar item
	/// </summary>
	[HideInInspector]
	public Vector3 barScale;
	
	/// <summary>
	/// Neutral position of the item in the Selection Bar
	/// </summary>
	[HideInInspector]
	public Vector3 barPosition;
	
	/// <summary>
	/// Instructs selection bar to resize if the item is too large
	/// </summary>
	public bool allowScaleToFit = true;
	
	/// <summary>
	/// Whether this item can be pulled off the bar
	/// </summary>
	public bool isSelectable = true;
	
	
}
