/// <summary>
/// Picks the data to set: geometry, UVs, normals, tangents, colors, or texture.
/// </summary>
public enum SetDataType{SetPoints,SetTriangles,SetUVs,SetUVs2,SetUVs3,SetUVs4,SetNormals,SetTangents,SetColors,SetColor,SetTexture}
