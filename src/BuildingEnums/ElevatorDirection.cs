/*
 * Three elevator travel states: standing still, moving up, or moving down.
 */
namespace BuildingEnums
{
    public enum ElevatorDirection
    {
        Stationary,
        Up,
        Down
    }
}
