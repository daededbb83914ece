/// <summary>
/// Holds a prebuild hook that does nothing when called.
/// </summary>
public static class Build {
  public static void Prebuild() {
  }
}
