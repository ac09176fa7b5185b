/*
 * Gives each component type T one static instance: the cached one, else the first T found in the
 * scene, else a new GameObject named after the type that carries a fresh T.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Component
{
    protected static T _singleton;

    public static T Instance
    {
        get
        {
            if (!InstanceExists())
            {
                T instance = FindObjectOfType<T>();
                if (instance == null) {
                    instance = CreateInstance();
                }
                _singleton = instance;
            }
            return _singleton;
        }
        set { _singleton = value; }
    }

    public static T CreateInstance()
    {
        return new GameObject(
            "---- " + typeof(T).Name + " ----",
            typeof(T)).GetComponent<T>();
    }

    private static bool InstanceExists()
    {
        return _singleton != null;
    }
}
