// The game's own class (missing from the first commit): the person rig's sound player; TBPlaySound already plays
// clips through a source and stays silent while disabled, which is what Person.turnOffAudioFor relies on.
public class AudioPlayClipSourced : TBPlaySound
{
}
