using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Daltevio.TBFramework;
using UnityEngine.SceneManagement;

/// <summary>
/// A helper class that stores useful static data.
/// </summary>
public static class Core
{
    private static IOSType? iosType;

    /// <summary>
    /// Gets the type of the ios, either Phone or Tablet. Uses caching for quick lookup.
    /// </summary>
    /// <value>The type of the ios.</value>
    public static IOSType IOSType
    {
        get {
            if (iosType == null)
                iosType = External.GetIOSType();

            return iosType.Value;
        }
    }

    /// <summary>
    /// The scale of images.
    /// </summary>
    /// <returns>Always returns 1.</returns>
    public static float retinaScale {
        get { 
            return 1f;
        }
    }


    /// <summary>
    /// Gets the aspect of the screen.
    /// </summary>
    /// <value>The aspect ratio.</value>
    public static float Aspect
    {
        get { return (float)Screen.width / Screen.height; }
    }


    /// <summary>
    /// Returns the bounds of orthographic camera.
    /// </summary>
    /// <returns>The bounds.</returns>
    /// <param name="camera">Camera.</param>
    public static Bounds OrthographicBounds(this Camera camera)
    {
        if (camera == null)
            return new Bounds(Vector3.zero, new Vector3(1, 1));

        return new Bounds(
            camera.transform.position,
            new Vector2(camera.orthographicSize*Aspect, camera.orthographicSize)*2
        );
    }


    #region Multiply

    public static Vector2 Multiply(this Vector2 source, float x, float y){
        return new Vector2(source.x * x, source.y * y);
    }
    public static Vector2 Divide(this Vector2 source, Vector2 divide){
        return new Vector2(source.x / divide.x, source.y / divide.y);
    }
    public static Vector2 Divide(this Vector2 source, float x, float y){
        return new Vector2(source.x / x, source.y / y);
    }

    public static Vector3 Multiply(this Vector3 source, Vector3 multiply){
        return new Vector3(source.x * multiply.x, source.y * multiply.y, source.z * multiply.z);
    }
    public static Vector3 Multiply(this Vector3 source, float v){
        return new Vector3(source.x * v, source.y * v, source.z * v);
    }
    public static Vector3 Multiply(this Vector3 source, float x, float y, float z){
        return new Vector3(source.x * x, source.y * y, source.z * z);
    }
    public static Vector3 Divide(this Vector3 source, Vector3 divide){
        return new Vector3(source.x / divide.x, source.y / divide.y, source.z / divide.z);
    }
    public static Vector3 Divide(this Vector3 source, float x, float y, float z){
        return new Vector3(source.x / x, source.y / y, source.z / z);
    }
    #endregion

}
