/*
 * Lazy singleton base for components. Instance looks up an existing T or creates a named
 * GameObject holding one, and Awake keeps the first instance across scenes and destroys any later
 * duplicate GameObject.
 */
using UnityEngine;

public class GenericSingletonClass<T> : MonoBehaviour where T : Component
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // Searches the loaded scenes first; a new GameObject is made only when none is
                // found.
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject obj = new GameObject();
                    obj.name = typeof(T).Name;
                    instance = obj.AddComponent<T>();
                }
            }
            return instance;
        }
    }

    public virtual void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        // The getter may already have found this object before its Awake ran.
        if (instance == null || instance == this)
        {
            instance = this as T;
        }
        else
        {
            // Destroys the whole duplicate GameObject, including any other components on it.
            Destroy(gameObject);
        }
    }
}
