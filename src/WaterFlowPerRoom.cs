/*
 * Water variant of the per-room utility flow, adding no members.
 */
using UnityEngine;

public class WaterFlowPerRoom : UtilityFlowPerRoom
{
}
