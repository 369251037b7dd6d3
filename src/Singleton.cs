/*
 * Base class that keeps one static instance per T. Subclasses must call SetSingleton themselves; a
 * later duplicate destroys its whole GameObject and returns false.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    [SerializeField]
    bool m_globalSingleton = false;

    static T s_instance;

    public bool SetSingleton()
    {
        if (s_instance)
        {
            Destroy(gameObject);
            return false;
        }

        s_instance = gameObject.GetComponent<T>();

        if (m_globalSingleton)
        {
            // DontDestroyOnLoad only applies to root objects, so the object is unparented first
            // while keeping its world position.
            transform.SetParent(null, true);
            DontDestroyOnLoad(this);
        }

        return true;
    }

    public static T Get
    {
        get
        {
            if (!s_instance)
            {
                Debug.LogWarning("Singleton::Get - No Instance for " + typeof(T).Name);
            }

            return s_instance;
        }
    }

    public static T Instance
    {
        get
        {
            return s_instance;
        }
    }

    public static bool HasInstance()
    {
        return (s_instance != null);
    }
}
