/*
 * Computes relationships between Transforms in a hierarchy. ancestors lists a node's chain up to
 * its root. findLCA compares two such chains from the root downward to find the deepest node they
 * share. findPath uses that node to build a relative path: one "../" per step up from the source,
 * followed by the child names down to the target.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Daltevio {
	public class TBHierarchyUtils
	{
	
	    public static Transform findLCA(Transform ta, Transform tb)
	    {
	        Transform lca = null;
	        List<Transform> aCs = ancestors(ta);
	        List<Transform> bCs = ancestors(tb);
	        aCs.Reverse();
	        bCs.Reverse();
	        // With both lists root-first, the last index where they still match is the lowest
	        // common ancestor, and the loop stops at the first mismatch. If the roots differ, lca
	        // stays null.
	        for (int i = 0; i < aCs.Count && i < bCs.Count; ++i)
	        {
	            Transform a = aCs[i];
	            Transform b = bCs[i];
	            if (a == b)
	            {
	                lca = a;
	            }
	            else
	            {
	                break;
	            }
	        }
	        return lca;
	    }
	
	    public static string findPath(Transform from, Transform to)
	    {
	        string path = string.Empty;
	        Transform lca = findLCA(from, to);
	        Transform p = from;
	        // Example: for A/B/C to A/D/E the common node is A, giving "../../" here and then
	        // "D/E", for "../../D/E". With a null lca this climbs past the root, adding one "../"
	        // for every level including the root.
	        while (p != lca)
	        {
	            path += "../";
	            p = p.parent;
	        }
	        path += pathDownFromLCA(lca, to);
	        return path;
	    }
	
	    private static string pathDownFromLCA(Transform lca, Transform target)
	    {
	        // Recurses up from target until it reaches lca, then builds the names back down.
	        // Returning null at the top keeps the first name from getting a leading slash, and it
	        // also makes findPath return only the upward part when target is the lca.
	        if (lca == target || lca == null || target == null)
	        {
	            return null;
	        }
	        else
	        {
	            string parentPath = pathDownFromLCA(lca, target.parent);
	            if (parentPath == null)
	            {
	                return target.name;
	            }
	            else
	            {
	                return parentPath + "/" + target.name;
	            }
	        }
	    }
	
	    public static List<Transform> ancestors(Transform t)
	    {
	        List<Transform> parents = new List<Transform>();
	        // The list starts with t itself and ends at the root; findLCA reverses it.
	        while (t != null)
	        {
	            parents.Add(t);
	            t = t.parent;
	        }
	        return parents;
	    }
	    
	}
}
