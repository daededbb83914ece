/*
 * On Awake, turns the chosen sortingLayer enum value into a layer name by replacing underscores
 * with spaces and passes it to TBLayerUtils.setSortingLayerRecursively for this GameObject.
 */
using UnityEngine;

namespace Daltevio
{
	public class TBChangeRenderSettings : MonoBehaviour
	{
		public enum SortingLayer
		{
			Air,
			Behind_Terrain,
			OnTerrain,
			Default,
			Robot_Back,
			Robot_Back_Above,
			Robot_Chassis,
			Robot_Front,
			Robot_Front_Above,
			Front_of_Robot,
			Front_of_Terrain,
			Below_Draggin,
			Robot_Back_Dragging,
			Robot_Chassis_Dragging,
			Robot_Front_Dragging,
			Foreground
		}

		/// <summary>
		/// Only the member's name reaches the layer lookup, and its position in the enum does not,
		/// so renaming a member changes which layer is requested.
		/// </summary>
		public SortingLayer sortingLayer = SortingLayer.Default;

		void Awake ()
		{
			//enum names use underscores where the layer names have spaces
			string layerName = sortingLayer.ToString().Replace("_", " ");
			TBLayerUtils.setSortingLayerRecursively(gameObject, layerName, null);
		}
	}
}
