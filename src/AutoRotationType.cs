/// <summary>
/// Two automatic rotation modes: constant rotation, or rotating back and forth.
/// </summary>
public enum AutoRotationType {
	ConstantRotation,
	BackAndForth
}
