/*
 * Base for scene singletons: Instance returns the registered component or, if none is set,
 * searches the scene for one. In Awake the first instance registers itself and any later duplicate
 * destroys its whole game object. Root objects persist across scene loads unless
 * singletonDestroyOnLoad is set.
 */
using UnityEngine;

public class TG_GenericSingleton<T> : MonoBehaviour where T : Component
{
    private static T instance;

    public bool singletonDestroyOnLoad = false;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    public virtual void Awake()
    {
        if (instance == null || instance == this as T)
        {
            instance = this as T;
            if(!singletonDestroyOnLoad && (transform.parent == null) )
                DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
