/// <summary>
/// Trigger order choice: random, or in the listed order.
/// </summary>
public enum TriggerType {Random, InOrder}
