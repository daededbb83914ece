/*
 * Calls TBHierarchyUtils.findLCA and findPath once, on Start, for the two assigned transforms.
 */
using UnityEngine;
using Daltevio;

public class TestHierarchyUtils : MonoBehaviour
{
	public Transform from;
	public Transform to;

	void Start ()
	{
		Transform lca = TBHierarchyUtils.findLCA(from, to);
		string pathToRoot = TBHierarchyUtils.findPath(from, to);
	}
}
