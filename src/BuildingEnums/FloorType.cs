/*
 * Floor categories for building floors; Office is zero and so the default.
 */
namespace BuildingEnums
{
    public enum FloorType
    {
        Office,
        Residential,
        Utility,
        Undefined,
        StructureCloseUpSpecial,
        StoreFront
    }
}
