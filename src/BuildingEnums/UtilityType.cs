/*
 * Two utility kinds a building can carry: water and electricity.
 */
namespace BuildingEnums
{
    public enum UtilityType
    {
        Water,
        Electricity
    }
}
