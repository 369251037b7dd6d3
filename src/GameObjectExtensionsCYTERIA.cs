/*
 * GameObject helpers for child and component management: growing or shrinking the child count from
 * a prefab, destroying every child, and fetching a component or adding it when missing.
 */
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.RectTransform;

public static class GameObjectExtensionsCYTERIA
{
    public static void ResizeChildren(this GameObject source, int count, GameObject prefab)
    {
        if (source.transform.childCount < count)
        {
            for (int index = source.transform.childCount; index < count; index++)
            {
                Object.Instantiate<GameObject>(prefab, source.transform, false);
            }
        }
        else
        {
            // Object.Destroy defers removal to the end of the frame, so childCount does not drop
            // during this loop; with 5 children and count 2, indices 2 to 4 are destroyed.
            for (int index = count; index < source.transform.childCount; index++)
            {
                Object.Destroy(source.transform.GetChild(index).gameObject);
            }
        }
    }

    public static void DestroyChildren(this GameObject source)
    {
        foreach (Transform child in source.transform)
        {
            Object.Destroy(child.gameObject);
        }
    }

    public static T GetOrCreateComponent<T>(this GameObject source) where T : Component
    {
        T component = source.GetComponent<T>();

        if (!component)
        {
            component = source.AddComponent<T>();
        }

        return (component);
    }
}
