/// <summary>
/// Apple device kinds: iPad, iPhone, and iPad Pro.
/// </summary>
public enum IOSType {
	iPad,
	iPhone,
	iPadPro
}
