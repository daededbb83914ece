/*
 * Water variant of the leftward per-room utility flow, adding no members.
 */
using UnityEngine;

public class WaterFlowPerRoom_ToLeft : UtilityFlowPerRoom_ToLeft
{

}
