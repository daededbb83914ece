/// <summary>
/// Six weight object kinds, from Boulder through Dino.
/// </summary>
public enum WeightObjectType {Boulder,Boat,Elephant,Giraffe,Whale, Dino}
