/*
 * Generic base for scene singletons whose protected mInstance property finds, caches or creates
 * the single T component.
 */
using UnityEngine;

public class Singleton<T>:MonoBehaviour where T:Singleton<T>
{
    static T _mInstance;
    protected static Singleton<T> mInstance
    {
        get
        {
            // Unity's bool conversion treats a destroyed instance as missing, so a destroyed cache
            // triggers a fresh lookup.
            if (!_mInstance)
            {
                T[] instances = FindObjectsOfType<T>();
                if (instances.Length > 0) {
                    if (instances.Length == 1)
                    {
                        _mInstance = instances[0];
                        _mInstance.gameObject.name = typeof(T).Name;
                        return _mInstance;
                    }
                    else
                    {
                        // With duplicates, all of them are destroyed and a fresh persistent one is
                        // created below.
                        Debug.LogError("You have more than one " + typeof(T).Name + " in the scene. You only need 1, it's a singleton!");
                        foreach (var instance in instances)
                        {
                            Destroy(instance.gameObject);
                        }
                    }
                }
                var go = new GameObject(typeof(T).Name, typeof(T));
                _mInstance = go.GetComponent<T>();
                DontDestroyOnLoad(go);
            }
            return _mInstance;
        }
        // Assigning an object that is not a T stores null.
        set { _mInstance = value as T; }
    }
        
}
