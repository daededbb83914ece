/*
 * Room categories; Undefined comes first, so it is the default value.
 */
namespace BuildingEnums
{
    public enum RoomType
    {
        Undefined,
        Bathroom,
        Kitchen,
        Utility,
        StoreFront,
        Other,
        Double
    }
}
