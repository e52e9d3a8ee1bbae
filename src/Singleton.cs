/*
 * Base class that gives each component type T one shared static instance. Awake claims the slot
 * for the first instance and destroys later duplicates.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Component
{
    static T instance;
    public static T Instance
    {
        get
        {
            // Lazy lookup: the first read with no instance searches the scene for an active T.
            if (instance == null)
            {
                instance=FindObjectOfType<T>();
            }
            return instance;
        }
        
    }
    protected virtual void Awake()
    {
        if (instance == null)
        {   
            instance = this as T;
        }
        else
        {
            if (instance != this)
            {
                
                // The whole duplicate GameObject is destroyed, not just this component.
                Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Unlike Instance, performs no scene search; logs an error and returns null if no instance
    /// exists.
    /// </summary>
    public static T Request()
    {
        if (instance == null)
        {

            Debug.LogError("There is no instance of " + typeof(T).Name + " in the scene");
        }
        return instance;
    }
    //Forcing request. Creates a container if there is no instance of asked component
    public static T ForceRequest()
    {
        
        if (instance == null)
        {
           // Creates a fresh GameObject holding a new T when none exists.
           instance= new GameObject().AddComponent<T>();
           
        }
        return instance;
    }

}
