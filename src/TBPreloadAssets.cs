/*
 * Only holds a list of asset references that is assigned in the Inspector.
 */
using UnityEngine;

public class TBPreloadAssets : MonoBehaviour {

	public Object[] assets;
}
