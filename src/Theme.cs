/// <summary>
/// A theme that a team frame or template frame can select from.
/// </summary>
public enum Theme {
	AllThemes = -1,
	Gray = 0,
	Blue = 1,
	Yellow = 2,
	Red = 3,
	Green = 4,
	Pink = 5,
	Navy = 6,
	Purple = 7,
	Black = 8,
	Orange = 9,
	Teal = 10
}
