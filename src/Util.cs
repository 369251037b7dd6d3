/*
 * Stateless helpers used across the game. They cover random picks from bounds, colliders, enums,
 * arrays and lists; scene-wide messaging and hierarchy walks; time-span text; wrap, clamp and snap
 * maths; nearest points on lines; and enum parsing. The Snap overloads all call the float Snap,
 * and randomness comes from UnityEngine.Random.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Util
{
    /// <summary>
    /// Each axis is picked on its own, uniformly between the box's minimum and maximum.
    /// </summary>
    public static Vector3 GetRandomPositionWithinBounds(Bounds bounds)
    {
        Vector3 min = bounds.center - bounds.size * 0.5f;
        Vector3 max = bounds.center + bounds.size * 0.5f;

        Vector3 pos = new Vector3(Mathf.Lerp(min.x, max.x, Random.value),
                                  Mathf.Lerp(min.y, max.y, Random.value),
                                  Mathf.Lerp(min.z, max.z, Random.value));

        return pos;
    }

    public static Vector3 GetRandomPositionWithinBoxCollider(BoxCollider collider)
    {
        // Collider center and size are local values, so the point is picked in local space and
        // TransformPoint then applies the collider's position, rotation and scale.
        var localBounds = new Bounds(collider.center, collider.size);

        var localPos = GetRandomPositionWithinBounds(localBounds);

        return collider.transform.TransformPoint(localPos);
    }

    public static Vector3 GetClosestPositionToBoxCollider(BoxCollider collider, Vector3 position)
    {
        // Moves the point into collider space, clamps it into the box there, then maps it back to
        // world space.
        var localPos = collider.transform.InverseTransformPoint(position);
        var localBounds = new Bounds(collider.center, collider.size);
        var closestPoint = localBounds.ClosestPoint(localPos);
        return collider.transform.TransformPoint(closestPoint);
    }

    public static void BroadcastAllGameObjects(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.DontRequireReceiver)
    {
        GameObject[] allGameObjects = (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
        foreach (GameObject go in allGameObjects)
        {
            if (go.name == "EventSystem")
            {
                continue;
            }

            // Only root objects are messaged, because BroadcastMessage already reaches every
            // descendant and messaging each object would deliver duplicates. A root named
            // EventSystem is skipped along with everything under it.
            if (go.transform.parent == null)
            {
                go.gameObject.BroadcastMessage(methodName, parameter, options);
            }
        }
    }

    /// <summary>
    /// Walks depth-first, checking go itself before its children, and appends to the caller's list
    /// without clearing it.
    /// </summary>
    public static void GetAllChildGameObjectsWithTag(GameObject go, ref List<GameObject> gameObjects, string tag)
    {
        if(go.tag == tag)
        {
            gameObjects.Add(go);
        }

        foreach (Transform trans in go.transform)
        {
            GetAllChildGameObjectsWithTag(trans.gameObject, ref gameObjects, tag);
        }
    }

    public static void SetLayerRecursively(GameObject go, int layer)
    {
        go.layer = layer;

        foreach (Transform trans in go.transform)
        {
            SetLayerRecursively(trans.gameObject, layer);
        }
    }

    public static T GetRandomEnumValue<T>()
    {
        System.Array arr = System.Enum.GetValues(typeof(T));
        // The int overload of Random.Range excludes its upper end, so indexes run from 0 to Length
        // - 1; a three-value enum gives 0 to 2.
        return (T)arr.GetValue(UnityEngine.Random.Range(0, arr.Length));
    }

    public static T GetRandomArrayValue<T>(T[] array)
    {
        if (array.Length == 0)
        {
            return default;
        }

        return array[UnityEngine.Random.Range(0, array.Length)];
    }

    public static T GetRandomListValue<T>(List<T> list)
    {
        if(list.Count == 0)
        {
            return default;
        }

        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Days are ignored. 1 h 5 m 3 s gives 01:05:03, and 5 m 3 s gives 05:03.
    /// </summary>
    public static string GetDisplayTimeSpanShort(System.TimeSpan timeSpan)
    {
        if (timeSpan.Hours > 0)
        {
            return timeSpan.Hours.ToString("D2") + ":" + timeSpan.Minutes.ToString("D2") + ":" + timeSpan.Seconds.ToString("D2");
        }
        else
        {
            return timeSpan.Minutes.ToString("D2") + ":" + timeSpan.Seconds.ToString("D2");
        }
    }

    public static string GetDisplayTimeSpanMedium(System.TimeSpan timeSpan)
    {
        // Zero hours or minutes are dropped, but seconds always appear: 1 h 0 m 3 s gives 01H 03S.
        return (timeSpan.Hours > 0 ? timeSpan.Hours.ToString("D2") + "H " : string.Empty) + (timeSpan.Minutes > 0 ? timeSpan.Minutes.ToString("D2") + "M " : string.Empty) + timeSpan.Seconds.ToString("D2") + "S";
    }

    public static string GetDisplayTimeSpanLong(System.TimeSpan timeSpan)
    {
        string days = timeSpan.Days + " Day" + (timeSpan.Days != 1 ? "s" : string.Empty);
        string hours = timeSpan.Hours + " Hour" + (timeSpan.Hours != 1 ? "s" : string.Empty);
        string minutes = timeSpan.Minutes + " Min" + (timeSpan.Minutes != 1 ? "s" : string.Empty);
        string seconds = timeSpan.Seconds + " Sec" + (timeSpan.Seconds != 1 ? "s" : string.Empty);

        // Shows the largest non-zero unit and the next one down, even if that one is zero; 2 days
        // 0 hours gives 2 Days 0 Hours. A unit is plural unless it is exactly 1.
        if (timeSpan.Days > 0)
        {
            return days + " " + hours;
        }
        else if (timeSpan.Hours > 0)
        {
            return hours + " " + minutes;
        }
        else if (timeSpan.Minutes > 0)
        {
            return minutes + " " + seconds;
        }
        else 
        {
            return seconds;
        }
    }

    public static void PrintSceneHierarchy()
    {
        Transform[] transforms = Object.FindObjectsOfType<Transform>();
        // Builds one string and logs it once. Only root objects start a walk, because each walk
        // already covers its children.
        string output = "Printing scene (" + transforms.Length + " objects)\n";
        foreach(Transform transform in transforms)
        {

            if (transform.parent == null)
            {
                PrintTransformHierarchy(transform, 0, ref output);
            }
        }

        Debug.Log(output);
    }

    public static void PrintTransformHierarchy(Transform transform, int indentation, ref string output)
    {
        output += ("  ".Multiply(indentation)) + transform.name + "\n";

        foreach (Transform child in transform)
        {
            PrintTransformHierarchy(child, indentation + 1, ref output);
        }
    }

    public static float CalculateFOVEncompassingTwoPositions(Camera camera, Vector3 p1, Vector3 p2, bool horizontal)
    {
        // Takes half the distance between the points over the camera's distance to their midpoint,
        // applies Atan, converts to degrees and multiplies by 1.7. Points 10 apart at distance 10
        // give about 45.1. The horizontal case also divides by camera.aspect.
        Vector3 delta = p1 - p2;
        Vector3 c = p1 + 0.5f * (p2 - p1);

        float width = delta.magnitude;
        float height = (camera.transform.position - c).magnitude;

        if(horizontal)
        {
            return 1.7f * Mathf.Rad2Deg * Mathf.Atan(0.5f * width / (height * camera.aspect));
        }
        else
        {
            return 1.7f * Mathf.Rad2Deg * Mathf.Atan(0.5f * width / height);
        }
    }

    public static T FindComponentInParent<T>(Transform transform)
    {
        // The search starts at the parent, so a component on transform itself is not found;
        // returns default when no ancestor has one.
        while (transform.parent != null)
        {
            T item = transform.parent.GetComponent<T>();
            if (item != null)
            {
                return item;
            }

            transform = transform.parent;
        }

        return default;
    }

    public static float Wrap(float x, float lowerBound, float upperBound)
    {
        // The upper bound is exclusive; Wrap(370, 0, 360) gives 10.
        return ((x - lowerBound) % (upperBound - lowerBound)) + lowerBound;
    }

    public static int Wrap(int x, int lowerBound, int upperBound)
    {
        // https://stackoverflow.com/questions/707370/how-to-efficiently-wrap-around-range-in-most-popular-languages
        var n = upperBound - lowerBound + 1;
        // The upper bound is inclusive, so n counts the values in range. An x below the range is
        // first raised by whole multiples of n so that % stays non-negative. Wrap(-1, 0, 9) raises
        // x to 9 and gives 9, and Wrap(12, 0, 9) gives 2.
        if (x < lowerBound)
            x += n * (((lowerBound - x) / n) + 1);
        return lowerBound + ((x - lowerBound) % n);
    }

    public static float ClampAngle(float angle, float from, float to)
    {
        // Maps angles over 180 to negative ones, so the clamp works across 0.
        if (angle > 180)
        {
            angle = angle - 360;
        }

        // The result lies between 0 and 360. With from -10 and to 10, an angle of 30 gives 10, and
        // 200 becomes -160, clamps to -10 and returns 350.
        angle = Mathf.Clamp(angle, from, to);
        if (angle < 0)
        {
            angle = 360 + angle;
        }

        return angle;
    }

    public static void ShuffleList<T>(ref IList<T> list)
    {
        int n = list.Count;

        // Fisher–Yates shuffle: k may equal n, so an element can stay in place.
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static void ShuffleArray<T>(ref T[] array)
    {
        int n = array.Length;

        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = array[k];
            array[k] = array[n];
            array[n] = value;
        }
    }

    public static bool CoinFlip()
    {
        return UnityEngine.Random.value > 0.5;
    }

    public static void CalculateGameObjectBounds(GameObject go, ref Bounds bounds, bool includeGameObject)
    {
        var meshRenderers = go.GetComponentsInChildren<MeshRenderer>();

        // The first renderer replaces bounds and later ones grow it. With no MeshRenderer the
        // passed-in bounds are kept, plus the pivot when includeGameObject is set.
        for (int i = 0; i < meshRenderers.Length; i++)
        {
            if(i == 0)
            {
                bounds = meshRenderers[i].bounds;
            }
            else
            {
                bounds.Encapsulate(meshRenderers[i].bounds);
            }
        }

        if(includeGameObject)
        {
            bounds.Encapsulate(go.transform.position);
        }
    }

    public static float Snap(float pos, float snapTo = 1.0f)
    {
        // Steps under 0.01 return pos unchanged, which avoids dividing by zero. Snap(2.3, 0.5)
        // gives 2.5; because Mathf.Round rounds halves to even, Snap(2.5, 1) gives 2.
        if(snapTo < 0.01f)
        {
            return pos;
        }

        return Mathf.Round(pos / snapTo) * snapTo;
    }

    public static Vector3 Snap(Vector3 pos, float snapTo)
    {
        return new Vector3(Snap(pos.x, snapTo), Snap(pos.y, snapTo), Snap(pos.z, snapTo));
    }

    public static Vector2 Snap(Vector2 pos, float snapTo)
    {
        return new Vector2(Snap(pos.x, snapTo), Snap(pos.y, snapTo));
    }

    public static Vector3 Snap(Vector3 pos, Vector3 snapTo)
    {
        return new Vector3(Snap(pos.x, snapTo.x), Snap(pos.y, snapTo.y), Snap(pos.z, snapTo.z));
    }

    public static string ToPercentString(float percent)
    {
        return Mathf.FloorToInt(percent * 100.0f).ToString() + "%";
    }


    public static Vector3 NearestPointOnLine(Vector3 linePnt, Vector3 lineDir, Vector3 pnt)
    {
        lineDir.Normalize();//this needs to be a unit vector
        var v = pnt - linePnt;
        var d = Vector3.Dot(v, lineDir);
        return linePnt + lineDir * d;
    }

    public static Vector3 NearestPointOnFiniteLine(Vector3 start, Vector3 end, Vector3 pnt)
    {
        var line = (end - start);
        var len = 0.0f;
        line = line.NormalizeMagnitude(out len);
        var v = pnt - start;
        var d = Vector3.Dot(v, line);
        // Clamping to the range 0 to len stops the result at start or end for points beyond the
        // segment.
        d = Mathf.Clamp(d, 0f, len);
        return start + line * d;
    }

    public static float GetDistanceAlongLine(Vector3 start, Vector3 end, Vector3 pnt)
    {
        var line = (end - start);
        var len = 0.0f;
        line = line.NormalizeMagnitude(out len);
        var v = pnt - start;
        var d = Vector3.Dot(v, line);
        d = Mathf.Clamp(d, 0f, len);
        // Returns a 0 to 1 fraction of the segment, not a distance; start (0,0,0), end (10,0,0)
        // and point (4,3,0) give 0.4.
        d = Mathf.InverseLerp(0.0f, len, d);
        return d;
    }

    public static bool TryParseEnum<T>(string str, bool caseSensitive, out T value) where T : struct
    {
        if (!typeof(T).IsEnum) throw new System.ArgumentException("Type parameter must be an enum");

        string[] names = System.Enum.GetNames(typeof(T));
        // value is preset to the first declared member, which is what a failed match leaves. The
        // comparison is ordinal and ignores case unless caseSensitive is set.
        value = (System.Enum.GetValues(typeof(T)) as T[])[0];
        foreach (string name in names)
        {
            if (string.Equals(name, str, caseSensitive ? System.StringComparison.Ordinal : System.StringComparison.OrdinalIgnoreCase))
            {
                value = (T)System.Enum.Parse(typeof(T), name);
                return true;
            }
        }

        return false;
    }
}
