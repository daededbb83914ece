/// <summary>
/// Gives a float Length and returns a T for an interpolation parameter t.
/// </summary>
public interface IInterpolatable<T> {
	float Length();
	T Interpolate(float t);
}
