using System.Collections.Generic;
using UnityEngine;

public class WaterPumpHazardManager : MonoBehaviour
{
    public GlobalWaterPump globalWaterPump;
    [ReadOnly]
    public List<WaterPump> allPossiblePumps = new List<WaterPump>();
    public int currentLowestBrokenPumpIndex { get; private set; }

    /// <summary>
    /// Determines how manay utility sections(pumps) are available and
    /// creates a functional pump for each of them.
    /// </summary>
    public void Start()
    {
        var numSections = BuildingGenerator.sharedInstance.maxFloorCount / BuildingGenerator.sharedInstance.NumFloorsPerUtilitySection;
        for(int i=0; i<numSections; ++i)
        {
            WaterPump nextPump = new WaterPump(i);
            allPossiblePumps.Add(nextPump);
        }

        currentLowestBrokenPumpIndex = -1;
    }

    private void HandleLayerEnabled(int stateIndex)
    {
      int numUtilityGroups = globalWaterPump.tanksCount;
      for(int i=0; i<allPossiblePumps.Count; i++)
      {
        allPossiblePumps[i].isInitialized = (i < numUtilityGroups);
      }
    }

    /// <summary>
    /// Called to make a reset
    /// </summary>
	public void setUtilitySectionAndAboveFunctional(int sectionIndex)
    {
        if (sectionIndex < allPossiblePumps.Count)
        {
            for (int i = 0; i < allPossiblePumps.Count; i++)
            {
                if (i >= sectionIndex)
                {
                    allPossiblePumps[i].isFunctional = true;
                }
            }
        }
    }

    /// <summary>
    /// Called to make the "instantaneous" change in what's possible.
    /// </summary>
    /// <param name="sectionIndex">Section index.</param>
    public void setUtilitySectionHasHazard(int sectionIndex)
    {
        if (sectionIndex < allPossiblePumps.Count)
        {
            allPossiblePumps[sectionIndex].hasHazard = true;
        }
        // loop to break this and all above utility groups
        for (int i = 0; i < allPossiblePumps.Count; i++)
        {
            if (i >= sectionIndex)
            {
                allPossiblePumps[i].isFunctional = false;
            }
        }
        // Once a utility group has hazards we mark it as not functional, and all above as well
    }

    /// <summary>
    /// is the pump of this section functional?
    /// </summary>
    /// <returns><c>true</c>, if the pump is functional or unknown, <c>false</c> otherwise.</returns>
    /// <param name="index">Index.</param>
    public bool isPumpFunctional(int index)
    {
        if (index < allPossiblePumps.Count)
        {
            return allPossiblePumps[index].isFunctional;
        }
        return true;
    }

    /// <summary>
    /// finds the highest index capable of functioning
    /// </summary>
    /// <returns>The index function section.</returns>
    public int highestIndexFunctionSection()
    {
        return allPossiblePumps.FindLastIndex(functionalPump);
    }

    /// <summary>
    /// determines which pump responds to player input infront of user
    /// </summary>
    /// <returns>The index broken.</returns>
    public int lowestIndexBroken()
    {
        for (int j = 0; j < allPossiblePumps.Count; j++)
        {
            WaterPump nextPump = allPossiblePumps[j];
            if (!nextPump.isFunctional)
            {
                return j;
            }
        }
        return -1;
    }

    private static bool functionalPump(WaterPump pump)
    {
        if (pump.isFunctional && pump.isInitialized) return true;

        return false;
    }

    /// <summary>
    /// searches upwards to find a section that is broken because of hazard
    /// </summary>
    /// <returns>The by hazard section index.</returns>
    public int nextBrokenByHazardSectionIndex(int fromIndex)
    {
        for (int i = fromIndex + 1; i < allPossiblePumps.Count; ++i)
        {
            WaterPump pump = allPossiblePumps[i];
            if (pump.isInitialized)
            {
                if (pump.hasHazard)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Class to define a water pump group, currently only really 
    /// holds the index of the group
    /// </summary>
    public class WaterPump
    {

        public int index;
        public bool isInitialized;
        public bool isFunctional;
        public bool hasHazard;

        public WaterPump(int _index)
        {
            index = _index;
            isInitialized = false;
            isFunctional = true;
            hasHazard = false;
        }
    }

}
