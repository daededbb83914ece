/// <summary>
/// Two modification kinds: copy an item or delete it.
/// </summary>
public enum ModifyType {Copy,Delete}
