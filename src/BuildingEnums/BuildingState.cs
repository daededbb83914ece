namespace BuildingEnums
{
    public enum BuildingState
    {
        Default,            // no particle effects
        Fire,               // attach to fire node
        Windy,              // attach to smoke node
        Cold,               // attch to snow node
        Hot                 // attach to sun node
    }
}
