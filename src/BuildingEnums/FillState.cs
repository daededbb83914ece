/*
 * Four fill states: empty, filled, and the two transitions between them.
 */
namespace BuildingEnums
{
    public enum FillState
    {
        Empty,
        Emptying,
        Filled,
        Filling
    }
}
