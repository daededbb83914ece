public interface IEffectPhysics
{
	/// Called by the side-effect forces in order to add themselves to 'forces' list
	void AddEffectPhysicsForce(EvaulateForce evaulateForce);
}
