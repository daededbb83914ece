/*
 * Mission stages that PlaneObject steps through on tap, on delivery and on return.
 */
namespace BuildingEnums
{
    public enum MissionState
    {
        PreMission,
        OnMission,
        PostMission
    }
}
