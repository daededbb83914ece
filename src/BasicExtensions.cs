/*
 * Gathers extension helpers for maths, vectors, transforms, colours, strings, lists and component
 * lookup. The only shared state is one System.Random used by Shuffle, while random picks use
 * UnityEngine.Random. Vector and Color helpers return changed copies. The Transform and
 * SpriteRenderer helpers read a property, change one part and write the whole value back through
 * the setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class BasicExtensions
{
    /// <summary>
    /// Created once when the class is first used and shared by every Shuffle call.
    /// </summary>
    static System.Random randomStatic = new System.Random();


    public static bool Approximately(this float a, float b)
    {
        return Mathf.Approximately(a, b);
    }
    /// <summary>
    /// Returns a unit vector, so 0 gives (1, 0) and 90 gives about (0, 1).
    /// </summary>
    public static Vector2 AngleToVector(this float angleInDegrees)
    {
        return new Vector2(Mathf.Cos(angleInDegrees * Mathf.Deg2Rad), Mathf.Sin(angleInDegrees * Mathf.Deg2Rad));
    }
    public static float Angle(this Vector2 self)
    {
        float result = Mathf.Atan2(self.y, self.x) * 57.29578f;
        // Atan2 gives a signed angle from +X. Adding 720 before % 360 keeps the result in [0,
        // 360): for (0, -1), -90 + 720 = 630, and 630 % 360 = 270.
        return (result + 720f) % 360f;
    }
    /// <summary>
    /// t is not clamped: from (0, 0) to (1, 0) with t = 2 gives (2, 0).
    /// </summary>
    public static Vector2 UnconstrainedLerp(this Vector2 from, Vector2 to, float t)
    {
        return from + (to - from) * t;
    }
    public static float Aspect(this Vector2 self)
    {
        // A zero y gives an infinite or NaN result rather than an exception.
        return self.x / self.y;
    }
    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so GetComponent&lt;T&gt; can still
    /// find the component until then.
    /// </summary>
    public static bool TryRemoveComponent<T>(this Component component) where T : Component
    {
        T comp = component.GetComponent<T>();
        if (comp != null)
        {
            GameObject.Destroy(comp);
            return true;
        }

        return false;
    }
    /// <summary>
    /// Returns true only when the item was added; null and items already present (by Equals, found
    /// with a linear scan) are refused.
    /// </summary>
    public static bool TryAdd<T>(this List<T> self, T add)
    {
        if (add != null)
        {
            if (!self.Contains(add))
            {
                self.Add(add);
                return true;
            }
        }

        return false;
    }
    public static float Cross(this Vector2 a, Vector2 b)
    {
        return a.x * b.y - a.y * b.x;
    }
    /// <summary>
    /// WorldToScreenPoint puts the distance from the first camera into z, and the second camera
    /// reuses it as its own depth.
    /// </summary>
    public static Vector3 CameraToCameraWorld(this Camera from, Vector3 pt, Camera to)
    {
        return to.ScreenToWorldPoint(from.WorldToScreenPoint(pt));
    }
    public static void SetTagInAllChildren(this GameObject obj, string tag)
    {
        // Includes obj itself, and by default skips inactive children.
        Transform[] trans = obj.GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++)
            trans[i].gameObject.tag = tag;
    }
    /// <summary>
    /// Position and rotation are copied in world space but scale is copied as local, so visible
    /// size matches only if both parents scale alike.
    /// </summary>
    public static void CopyFrom(this Transform target, Transform source)
    {
        target.position = source.position;
        target.rotation = source.rotation;
        target.localScale = source.localScale;
    }
    /// <summary>
    /// Returns null for an empty list instead of throwing.
    /// </summary>
    public static T FirstOrDefault<T>(this IList<T> list) where T : class
    {
        return list.Count > 0 ? list[0] : null;
    }
    /// <summary>
    /// Stops at the first match; returns null when nothing matches.
    /// </summary>
    public static T FirstOrDefault<T>(this IList<T> list, Predicate<T> predicate) where T : class
    {
        T result = null;
        foreach (var t in list)
        {
            if (predicate(t))
            {
                result = t;
                break;
            }
        }
        return result;
    }
    /// <summary>
    /// Range with int bounds excludes the upper bound, so the index is always in [0, Count). A null
    /// or empty list gives default(T).
    /// </summary>
    public static T RandomlySelectValue<T>(this IList<T> collection)
    {
        T result = default(T); ;

        if (collection != null && collection.Count > 0)
        {
            result = collection[UnityEngine.Random.Range(0, collection.Count)];
        }

        return result;
    }
    public static T RandomlySelectValue<T>(this T[] collection)
    {
        T result = default(T);

        if (collection != null && collection.Length > 0)
        {
            result = collection[UnityEngine.Random.Range(0, collection.Length)];
        }

        return result;
    }
    public static void Shuffle<T>(this IList<T> list)
    {
        // Fisher–Yates: n walks down from Count - 1 to 1, swapping item n with a random k in [0,
        // n]. Lists with 0 or 1 items are left as they are.
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = randomStatic.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
    public static void SetAlpha(this SpriteRenderer self, float alpha)
    {
        // color is returned as a copy, so the changed value must be assigned back to take effect.
        self.color = new Color(self.color.r, self.color.g, self.color.b, alpha);
    }
    public static float GetAlpha(this SpriteRenderer self)
    {
        return self.color.a;
    }
    /// <summary>
    /// Color is a struct, so this returns a new value and leaves the caller's variable unchanged.
    /// </summary>
    public static Color SetAlpha(this Color self, float alpha)
    {
        return new Color(self.r, self.g, self.b, alpha);
    }
    public static string ToRGBString(this Color self)
    {
        return string.Empty + self.r + "," + self.g + "," + self.b;
    }
    public static Color toRGBColor(this string self)
    {
        // Needs at least three comma-separated integers; empty pieces are dropped and extra pieces
        // ignored. On failure the result is magenta. Each value is cast to byte, so 300 wraps to
        // 44.
        string[] parts = self.Split(new char[] { ','}, System.StringSplitOptions.RemoveEmptyEntries);
        int r, g, b;
        if (parts.Length > 2 && int.TryParse(parts[0], out r) && int.TryParse(parts[1], out g) && int.TryParse(parts[2], out b))
            return (Color)new Color32((byte)r, (byte)g, (byte)b, 255);
        return Color.magenta;
    }
    public static string ToRGBAString(this Color self)
    {
        return string.Empty + self.r + "," + self.g + "," + self.b + "," + self.a;
    }
    public static Color toRGBAColor(this string self)
    {
        // Same rules as toRGBColor, with a fourth integer for alpha.
        string[] parts = self.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        int r, g, b, a;
        if (parts.Length > 3 && int.TryParse(parts[0], out r) && int.TryParse(parts[1], out g) && int.TryParse(parts[2], out b) && int.TryParse(parts[3], out a))
            return (Color)new Color32((byte)r, (byte)g, (byte)b, (byte)a);
        return Color.magenta;
    }
    public static float AspectRatio(this Bounds self)
    {
        // Width over height; a zero height gives an infinite or NaN result.
        return self.size.x / self.size.y;
    }
    public static string TrimFileExtension(this string filenameWithExtension)
    {
        // Split always yields at least one part, so the last part is what follows the final dot.
        string[] parts = filenameWithExtension.Split('.');
        if (parts.Length > 0)
        {
            // "a.b.png": 7 - 3 - 1 = 3 gives "a.b". "readme" gives 6 - 6 - 1 = -1, so it is
            // returned unchanged. ".png" gives 0, so the result is empty.
            int extIndx = filenameWithExtension.Length - parts[parts.Length - 1].Length - 1;
            if (extIndx >= 0) return filenameWithExtension.Substring(0, extIndx);
        }

        return filenameWithExtension;
    }
    public static string GetPathFilename(this string pathAndFilename)
    {
        // Returns the text after the last slash, so "a/b/c.png" gives "c.png" and a trailing slash
        // gives an empty string.
        string[] spl = pathAndFilename.Split(new char[] { '/' });
        if (spl.Length > 0) return spl[spl.Length - 1];

        return pathAndFilename;
    }
    public static string GetPathDirectory(this string pathAndFilename)
    {
        // A path that already ends in a slash is treated as a directory and returned whole.
        if (pathAndFilename.EndsWith("/")) return pathAndFilename;

        string[] spl = pathAndFilename.Split(new char[] { '/' });
        // Cuts off the last segment but keeps its slash: "a/b/c.png" gives "a/b/", and "c.png"
        // with no slash gives an empty string.
        if (spl.Length > 0) return pathAndFilename.Substring(0, pathAndFilename.Length - spl[spl.Length - 1].Length);

        return string.Empty;
    }
    /// <summary>
    /// Removes only one leading copy: "abab" with "ab" gives "ab".
    /// </summary>
    public static string TrimStart(this string self, string trim)
    {
        if (self.StartsWith(trim))
            return self.Substring(trim.Length);
        return self;
    }
    public static string SpaceSplitCamelCase(this string str)
    {//1234, GModel -> 1234, G Model
        // The inner pass puts a space between a non-lowercase character and an
        // uppercase-then-lowercase pair. The outer pass splits lowercase from what follows.
        // "myHTTPServer" becomes "myHTTP Server", then "my HTTP Server", and after capitalising
        // "My HTTP Server".
        string result = Regex.Replace(
                Regex.Replace(str, @"(\P{Ll})(\P{Ll}\p{Ll})", "$1 $2"),
                @"(\p{Ll})(\P{Ll})", "$1 $2");

        if (IsNullOrEmpty(result)) return result;
        return char.ToUpper(result[0]) + result.Substring(1);
    }
    /// <summary>
    /// Rotates a quarter turn counter-clockwise: (1, 0) gives (0, 1).
    /// </summary>
    public static Vector2 perp(this Vector2 input)
    {
        return new Vector2(-input.y, input.x);
    }
    public static float Squared(this float number)
    {
        return number * number;
    }
    /// <summary>
    /// Can be called on a null reference, since extension methods are static.
    /// </summary>
    public static bool IsNullOrEmpty(this string self)
    {
        return self == null || self == string.Empty; ;
    }
    public static Vector2 AddX(this Vector2 target, float value)
    {
        return new Vector2(target.x + value, target.y);
    }
    public static Vector2 AddY(this Vector2 target, float value)
    {
        return new Vector2(target.x, target.y + value);
    }

    public static Vector3 SubtractX(this Vector3 target, float value)
    {
        return new Vector3(target.x - value, target.y, target.z);
    }
    public static Vector2 SubtractX(this Vector2 target, float value)
    {
        return new Vector2(target.x - value, target.y);
    }

    public static Vector3 SubtractY(this Vector3 target, float value)
    {
        return new Vector3(target.x, target.y - value, target.z);
    }
    public static Vector3 SubtractZ(this Vector3 target, float value)
    {
        return new Vector3(target.x, target.y, target.z - value);
    }

    public static Vector3 AddX(this Vector3 target, float value)
    {
        return new Vector3(target.x + value, target.y, target.z);
    }
    public static Vector3 AddY(this Vector3 target, float value)
    {
        return new Vector3(target.x, target.y + value, target.z);
    }
    public static Vector3 AddZ(this Vector3 target, float value)
    {
        return new Vector3(target.x, target.y, target.z + value);
    }

    /// <summary>
    /// target is a copy of the caller's value, so callers must use the returned vector.
    /// </summary>
    public static Vector3 SetX(this Vector3 target, float setTo)
    {
        target.x = setTo;
        return target;
    }
    public static Vector3 SetY(this Vector3 target, float setTo)
    {
        target.y = setTo;
        return target;
    }
    public static Vector3 SetZ(this Vector3 target, float setTo)
    {
        target.z = setTo;
        return target;
    }
    public static Vector3 SetXY(this Vector3 target, Vector2 setTo)
    {
        target.x = setTo.x;
        target.y = setTo.y;
        return target;
    }
    public static Vector2 SetX(this Vector2 target, float setTo)
    {
        target.x = setTo;
        return target;
    }
    public static Vector2 SetY(this Vector2 target, float setTo)
    {
        target.y = setTo;
        return target;
    }
    /// <summary>
    /// Instance IDs are unique among live objects in a session, so the same keyword on different
    /// transforms gives different keys.
    /// </summary>
    public static string Key(this Transform t, string keyword)
    {
        return t.GetInstanceID().ToString() + keyword;
    }
    public static Vector3 ParentTransformPoint(this Transform t, Vector3 pt)
    {
        // With no parent, local and world space are the same, so the point is returned as is.
        if (t.parent != null)
            return t.parent.TransformPoint(pt);
        return pt;
    }
    public static Vector3 ParentInverseTransformPoint(this Transform t, Vector3 pt)
    {
        if (t.parent != null)
            return t.parent.InverseTransformPoint(pt);
        return pt;
    }

    /// <summary>
    /// localPosition returns a copy, so the whole vector is rebuilt and assigned.
    /// </summary>
    public static void SetLocalPositionX(this Transform t, float newX)
    {
        t.localPosition = new Vector3(newX, t.localPosition.y, t.localPosition.z);
    }
    public static void SetLocalPositionY(this Transform t, float newY)
    {
        t.localPosition = new Vector3(t.localPosition.x, newY, t.localPosition.z);
    }
    public static void SetLocalPositionZ(this Transform t, float newZ)
    {
        t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, newZ);
    }
    public static void SetPositionX(this Transform t, float newX)
    {
        t.position = new Vector3(newX, t.position.y, t.position.z);
    }
    public static void SetPositionY(this Transform t, float newY)
    {
        t.position = new Vector3(t.position.x, newY, t.position.z);
    }
    public static void SetPositionZ(this Transform t, float newZ)
    {
        t.position = new Vector3(t.position.x, t.position.y, newZ);
    }
    public static void SetLocalScaleX(this Transform t, float newX)
    {
        var ls = t.localScale;
        ls.x = newX;
        t.localScale = ls;
    }
    public static void SetLocalScaleY(this Transform t, float newY)
    {
        var ls = t.localScale;
        ls.y = newY;
        t.localScale = ls;
    }
    public static void SetLocalScaleZ(this Transform t, float newZ)
    {
        var ls = t.localScale;
        ls.z = newZ;
        t.localScale = ls;
    }
    public static void SetLocalRotationEulerX(this Transform t, float newX)
    {
        // Goes through eulerAngles, which Unity reports in [0, 360) and may express as another
        // equivalent triple, so the other two axes can come back changed in form.
        var ler = t.localRotation.eulerAngles;
        ler.x = newX;
        t.localRotation = Quaternion.Euler(ler);
    }
    public static void SetLocalRotationEulerY(this Transform t, float newY)
    {
        var ler = t.localRotation.eulerAngles;
        ler.y = newY;
        t.localRotation = Quaternion.Euler(ler);
    }
    public static void SetLocalRotationEulerZ(this Transform t, float newZ)
    {
        var ler = t.localRotation.eulerAngles;
        ler.z = newZ;
        t.localRotation = Quaternion.Euler(ler);
    }
    /// <summary>
    /// Only x and y are compared, and bounds that touch at an edge count as intersecting.
    /// </summary>
    public static bool Intersects2D(this Bounds self, Bounds bounds)
    {
        return self.min.x <= bounds.max.x &&
            self.max.x >= bounds.min.x &&
            self.min.y <= bounds.max.y &&
            self.max.y >= bounds.min.y;
    }
    public static void SetParentZeroOut(this Transform transform, Transform target)
    {
        // Setting parent keeps the world pose, so the local values are then reset to put the
        // object at the parent's origin with unit scale.
        transform.parent = target;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// T only needs to be a class, so interface types work here; the Type overload returns the
    /// first component assignable to T. The null check uses Unity's equality, so a destroyed object
    /// also gives null.
    /// </summary>
    public static T GetComponentByInterface<T>(this GameObject gameObject) where T : class
    {
        if (gameObject == null) return null;
        return gameObject.GetComponent(typeof(T)) as T;
    }
    public static T GetComponentByInterface<T>(this Component component) where T : class
    {
        if (component == null) return null;
        return component.GetComponent(typeof(T)) as T;
    }
}
