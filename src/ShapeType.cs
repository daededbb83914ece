/// <summary>
/// Sway shapes; MassDamper tests linear against the wind threshold and sine against the earthquake
/// threshold.
/// </summary>
public enum ShapeType {linear,sine,circle,none}
