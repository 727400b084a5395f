// Stand-in for the audio toolkit: SingletonMonoBehaviour<T> (the one live instance of a component type; an object
// that isn't the singleton, e.g. an additional AudioController, says so through isSingletonObject).
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    // The live instance, else the first one found in the scene, else null.
    public static T Instance
    {
        get
        {
            T found = DoesInstanceExist();
            if (found != null)
                return found;
            foreach (T candidate in FindObjectsOfType<T>())
            {
                SingletonMonoBehaviour<T> single = candidate as SingletonMonoBehaviour<T>;
                if (single == null || single.isSingletonObject)
                {
                    instance = candidate;
                    return candidate;
                }
            }
            return null;
        }
    }

    // The live instance, or null: looks for none.
    public static T DoesInstanceExist()
    {
        if (instance == null)
            instance = null;    // destroyed: forget it
        return instance;
    }

    public virtual bool isSingletonObject
    {
        get { return true; }
    }

    protected virtual void Awake()
    {
        if (isSingletonObject && DoesInstanceExist() == null)
            instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        if (ReferenceEquals(instance, this))
            instance = null;
    }
}
