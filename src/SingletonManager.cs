/*
 * Keeps one persistent SingletonManager; a later copy destroys itself in Awake. The first one
 * loads every GameObject prefab under Resources at _resourcePath, records each prefab holding a
 * MonoSingleton by that component's type, and removes duplicate scene instances of each such type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class SingletonManager : MonoBehaviour {
    static SingletonManager _instance = null;

    public string _resourcePath = "Singletons";

    Dictionary<Type, GameObject> _cachedObjects = null;

    public static SingletonManager Instance
    {
        get { return _instance; }
    }

    public IDictionary<Type, GameObject> CachedObject
    {
        get { return _cachedObjects; }
    }

    void Awake()
    {
        if (_instance != null)
        {
            GameObjectUtils.SafeDestroy(gameObject);
            return;
        }
        else
        {
            _instance = this;
            _cachedObjects = new Dictionary<Type, GameObject>();
            GameObject.DontDestroyOnLoad(gameObject);

            ObjectCaching();

            return;
        }
    }

    void ObjectCaching()
    {
        // Runs once; a non-empty cache means caching already happened.
        if (_cachedObjects != null && _cachedObjects.Count > 0)
            return;

        Object[] gos = Resources.LoadAll(_resourcePath, typeof(GameObject));

        foreach (GameObject go in gos)
        {
            var mono = go.GetComponent<MonoSingleton>();
            if (null == mono)
                continue;

            // The first prefab found for a type is kept in the cache.
            if (!_cachedObjects.ContainsKey(mono.GetType()))
                _cachedObjects.Add(mono.GetType(), go);

            // Scene instances of the same type; with none the prefab is just cached, with one it
            // is only detached from a parent that has no MonoSingleton.
            MonoSingleton[] monos = GameObject.FindObjectsOfType(mono.GetType()) as MonoSingleton[];
            MonoSingleton mono_keep = null;

            if (monos.Length == 0)
            {
                continue;
            }
            else
            {
                foreach (MonoSingleton m in monos)
                {
                    // 씬에 놓인 중복 오브젝트가 MonoSingleton 상속 여부가 확실하지 않을 경우를 대비해서 생성시간을 강제로 체크 
                    if (m.IsValidCreateTime() == false) { m.SetCreateTime(); }
                }

                // 싱글톤 오브젝트가 하나인 경우 위치 정상화만 확인
                if (monos.Length == 1)
                {
                    mono_keep = monos[0];
                    if (mono_keep.transform.parent != null)
                    {
                        var mono_parent = mono_keep.transform.parent.GetComponent<MonoSingleton>();
                        if (null == mono_parent)
                            mono_keep.transform.parent = null;
                    }
                    continue;
                }
            }

            // Sort the array with CreateTime.
            // The first one is the instance we keep.
            Array.Sort(monos, (MonoSingleton lhs, MonoSingleton rhs) =>
            {
                if (null != lhs && null != rhs)
                    return lhs.CreateTime.CompareTo(rhs.CreateTime);
                else
                    throw new ArgumentException("object is not a MonoSingleton");
            });

            mono_keep = monos[0];

            for (int i = 1, ii = monos.Length; i < ii; ++i)
                GameObjectUtils.SafeDestroy(monos[i].gameObject);
        }
    }    
}
