/*
 * The two impact kinds applied to a structure: wind and earthquake.
 */
namespace BuildingEnums
{
    public enum StructureImpact
    {
        Wind,
        Earthquake
    }
}
