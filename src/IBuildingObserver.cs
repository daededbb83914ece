/// <summary>
/// Implemented by objects that react when handleBuildingChange is called on them.
/// </summary>
public interface IBuildingObserver {

     void handleBuildingChange();
}
