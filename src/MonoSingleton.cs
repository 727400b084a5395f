/*
 * Base for scene singletons: records a creation timestamp and exposes init and reset hooks, while
 * a generic layer lazily finds or creates the single instance of each type. The instance getter
 * first searches the scene. In play mode it then clones a prefab cached for the type in
 * SingletonManager, or builds a bare GameObject, and places it under an object named Manager. It
 * marks the instance persistent when destroyOnLoad is false. Quitting or destroying the instance
 * clears the cached reference.
 */
using UnityEngine;
using System;

public abstract class MonoSingleton : MonoBehaviour
{
    private long _createTime;
    public long CreateTime { get { return _createTime; } }

    public void SetCreateTime()
    {
        _createTime = System.DateTime.Now.Ticks;
    }

    /// <summary>
    /// Only instances created by the generic getter call SetCreateTime; one found already in the
    /// scene keeps 0 and reports false here.
    /// </summary>
    public bool IsValidCreateTime()
    {
        return !(0 == _createTime);
    }

    /// <summary>
    /// Overridden to return false when the instance should survive scene loads.
    /// </summary>
    public virtual bool destroyOnLoad
    {
        get { return true; }
    }

    public virtual void Init() { }

    public virtual void Init(Intent it) { }

    public abstract void OnReset();
}

public abstract class MonoSingleton<T> : MonoSingleton where T : MonoSingleton<T>
{
    /// <summary>
    /// Static fields in a generic class are separate for each T, so this flag and _instance belong
    /// to one singleton type.
    /// </summary>
    private static bool isQuiting = false;

    /// <summary>
    /// Calls OnReset on every active MonoSingleton in the scene, of any type.
    /// </summary>
    public static void ResetAllSingleton()
    {
        MonoSingleton[] list = UnityEngine.Object.FindObjectsOfType<MonoSingleton>();

        foreach (MonoSingleton single in list)
        {
            single.OnReset();
        }
    }

    private static T _instance;
    public static T instance
    {
        get
        {
            if (null == _instance)
            {
                // After quit, returns null instead of creating a new object during shutdown.
                if (isQuiting)
                    return null;

                _instance = FindObjectOfType(typeof(T)) as T;

                if (null == _instance && Application.isPlaying)
                {
                    GameObject prefab = null;
                    if (false == SingletonManager.Instance.CachedObject.TryGetValue(typeof(T), out prefab))
                    {
                        GameObject instance = new GameObject(typeof(T).Name, typeof(T));
                        _instance = instance.GetComponent<T>();

                        _instance.SetCreateTime();
                    }
                    else
                    {
                        _instance = GameObjectUtils.InstanceObject<T>(prefab);

                        _instance.SetCreateTime();
                    }

                    // ゲームオブジェクトをマネージャーオブジェクトの子として登録。
                    if (_instance != null)
                    {
                        GameObject manager = GameObject.Find("Manager");
                        if (manager != null)
                            _instance.transform.parent = manager.transform;
                    }
                }

                // Also applied to an instance found in the scene, not only a newly created one.
                if (_instance != null && !_instance.destroyOnLoad)
                {
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }

            return _instance;
        }
    }

    public static T Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Checks without creating, unlike instance.
    /// </summary>
    public static bool available
    {
        get { return (null != _instance); }
    }

    void OnApplicationQuit()
    {
        isQuiting = true;

        _instance = null;
    }

    /// <summary>
    /// Clearing the reference lets the next access find or create a replacement.
    /// </summary>
    void OnDestroy()
    {
        _instance = null;
    }
}
