/*
 * Hands out IPoolable components by reusing inactive instances stored under this controller, or by
 * instantiating the first prefab that carries the requested component. A requested object is
 * reparented, activated through DoActivate and SetActive, and reset to unit scale at the parent's
 * origin. PoolObject reverses this by deactivating the object, calling DoReset and parking it back
 * under the controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolingController : Singleton<PoolingController>
{
    [SerializeField]
    private List<GameObject> PrefabObjects;

    [SerializeField]
    private List<GameObject> _PooledObjects;

    private List<GameObject> PooledObjects
    {
        get
        {
            if (_PooledObjects == null)
            {
                PooledObjects = new List<GameObject>();
            }
            return _PooledObjects;
        }
        set { _PooledObjects = value; }
    }

    void Start()
    {

    }

    public static T RequestObject<T>(Transform parent) where T : MonoBehaviour, IPoolable
    {
        return Instance._RequestObject<T>(parent);
    }

    private T _RequestObject<T>(Transform parent) where T : MonoBehaviour, IPoolable
    {
        T result;

        if (PooledObjects.Count > 0)
        {
            // Any pooled object with a T component matches; the first match is taken and removed
            // from the pool.
            List<GameObject> selectedObjects 
                = PooledObjects.FindAll(a => a.GetComponent<T>() != null);
            
            if (selectedObjects.Count > 0)
            {
                result = selectedObjects[0].GetComponent<T>();
                result.transform.SetParent (parent);
                PooledObjects.Remove(selectedObjects[0].gameObject);
            }
            else
            {
                result = InstantiateNewObject<T>(parent);
            }

        }
        else
        {

            result = InstantiateNewObject<T>(parent);
        }

        // New and reused objects get the same activation and transform reset, so callers see the
        // same state either way.
        result.DoActivate();
        result.gameObject.SetActive(true);
        result.transform.localScale = Vector3.one;
        result.transform.localPosition = Vector3.zero;
        return result;
    }

    private T InstantiateNewObject<T>(Transform parent) where T : MonoBehaviour, IPoolable
    {
        // PrefabObjects must hold a prefab with a T component; the first such prefab is cloned
        // under the parent.
        return Instantiate(PrefabObjects.Find(a => a.GetComponent<T>()),parent).GetComponent<T>();
    }

    public static void PoolObject(GameObject obj)
    {
        Instance._PoolObject(obj);
    }

    private void _PoolObject(GameObject obj)
    {
        // Objects without an IPoolable component are left untouched, and an object already pooled
        // is not added twice.
        if (obj.GetComponent<IPoolable>() == null) { return; }

        obj.gameObject.SetActive (false);
        obj.GetComponent<IPoolable> ().DoReset ();
        obj.transform.SetParent(transform);
        if (!PooledObjects.Contains(obj)) { PooledObjects.Add(obj); }
    }

    private static bool HasComponent<T>(GameObject a) where T : MonoBehaviour, IPoolable
    {
        return a.GetComponent<T>() != null;
    }
}
