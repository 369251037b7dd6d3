/*
 * Value-type helpers for Unity vectors: copies with one component replaced, 2D and 3D conversion,
 * normalizing while reporting the length, random vectors in a box, bounds around a set of points
 * and the largest component.
 */
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.RectTransform;

public static class VectorExtensions
{
    public static Vector3 WithX(this Vector3 vec, float x)
    {
        return new Vector3(x, vec.y, vec.z);
    }

    public static Vector3 WithY(this Vector3 vec, float y)
    {
        return new Vector3(vec.x, y, vec.z);
    }

    public static Vector3 WithZ(this Vector3 vec, float z)
    {
        return new Vector3(vec.x, vec.y, z);
    }

    public static Vector3 NormalizeMagnitude(this Vector3 vec, out float mag)
    {
        mag = vec.magnitude;
        // vec is a copy, so the caller's vector is unchanged; a zero vector divides by a zero
        // magnitude and gives NaN components.
        vec.Set((vec.x / mag), (vec.y / mag), (vec.z / mag));
        return vec;
    }

    public static Vector3 Change(this Vector3 org, object x = null, object y = null, object z = null)
    {
        // Only non-null arguments replace components, each through Convert.ToSingle, so Change(v,
        // y: 2) keeps x and z and sets y to 2.
        return new Vector3(x == null ? org.x : System.Convert.ToSingle(x), y == null ? org.y : System.Convert.ToSingle(y), z == null ? org.z : System.Convert.ToSingle(z));
    }

    public static Vector2 WithX(this Vector2 vec, float x)
    {
        return new Vector2(x, vec.y);
    }

    public static Vector2 WithY(this Vector2 vec, float y)
    {
        return new Vector2(vec.x, y);
    }

    public static Vector3 ToVector3(this Vector2 vec)
    {
        return new Vector3(vec.x, vec.y, 0.0f);
    }

    public static Vector2 ToVector2(this Vector3 vec)
    {
        return new Vector2(vec.x, vec.y);
    }

    public static Vector3 RandomRange(float minX, float minY, float minZ,
                                      float maxX, float maxY, float maxZ)
    {
        return new Vector3(
            Random.Range(minX, maxX),
            Random.Range(minY, maxY),
            Random.Range(minZ, maxZ));
    }

    public static Bounds GetEnclosingBounds(this Vector3[] points)
    {
        if (points.Length == 0)
        {
            // An empty array gives a zero-sized Bounds at the origin.
            return new Bounds();
        }

        // Starting from the first point rather than a default Bounds keeps the origin out of the
        // result unless a point lies there.
        Bounds bounds = new Bounds(points[0], Vector3.zero);

        for (int i = 1; i < points.Length; ++i)
        {
            bounds.Encapsulate(points[i]);
        }

        return (bounds);
    }

    public static Vector3 GetLongestDimension(this Vector3 vec)
    {
        // Ties go to x first, then to y over z; (1, 3, 3) returns (0, 3, 0).
        if (vec.x >= vec.y && vec.x >= vec.z)
        {
            return new Vector3(vec.x, 0.0f, 0.0f);
        }
        else if (vec.y > vec.x && vec.y >= vec.z)
        {
            return new Vector3(0.0f, vec.y, 0.0f);
        }

        return new Vector3(0.0f, 0.0f, vec.z);
    }
}
