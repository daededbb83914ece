/// <summary>
/// Two visual update styles to choose from: Static or Dynamic.
/// </summary>
public enum VisualUpdateStyle {Static, Dynamic}
