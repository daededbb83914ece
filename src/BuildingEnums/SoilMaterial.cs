/*
 * Three soil materials under a structure: bedrock, gravel and clay.
 */
namespace BuildingEnums
{
    public enum SoilMaterial
    {
        Bedrock,
        Gravel,
        Clay
    }
}
