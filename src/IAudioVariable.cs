/// <summary>
/// PlaneObject implements this to register its "Mass Damper Snaps" variable with the master list.
/// </summary>
public interface IAudioVariable 
{
	void registerAudioVariables(AudioVariableMasterList master);
}
