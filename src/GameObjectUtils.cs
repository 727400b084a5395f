/*
 * Helpers for cloning prefabs into the scene, setting layers and destroying objects. The
 * InstanceObject and AttatchObject overloads all lead to the four-argument AttatchObject. That
 * method clones the prefab, parents the clone, then copies local position, scale and rotation from
 * the prefab unless overrides are given. The generic overloads return a component from the new
 * clone, and the string overloads first load the prefab by name.
 */
using UnityEngine;

public static class GameObjectUtils
{
    /// <summary>
    /// Extension that sets the layer on the object and, by default, on every descendant by
    /// recursing into each child transform.
    /// </summary>
    public static void SetLayer(this GameObject obj, int layer, bool recursively = true)
    {
        if (obj == null)
        {
            return;
        }

        obj.layer = layer;

        if (recursively)
        {
            foreach (Transform child in obj.transform)
            {
                if (child == null || child.gameObject == null)
                {
                    continue;
                }

                SetLayer(child.gameObject, layer, recursively);
            }
        }
    }

    /*
     *  GameObjectUtils.InstanceObject
     */
    public static GameObject InstanceObject(GameObject prefab)
    {
        // A null parent leaves the clone at the scene root, where local and world transform values
        // coincide.
        return AttatchObject(null, prefab);
    }

    public static GameObject InstanceObject(GameObject prefab, Vector3 pos)
    {
        return AttatchObject(null, prefab, pos);
    }

    /// <summary>
    /// GetComponent returns null when the clone has no T.
    /// </summary>
    public static T InstanceObject<T>(GameObject prefab) where T : Component
    {
        return AttatchObject(null, prefab).GetComponent<T>();
    }

    public static T InstanceObject<T>(GameObject prefab, Vector3 pos) where T : Component
    {
        return AttatchObject(null, prefab, pos).GetComponent<T>();
    }

    /*
     *  GameObjectUtils.AttatchObject
     */
    public static GameObject AttatchObject(Transform parent, GameObject prefab)
    {
        return AttatchObject(parent, prefab, null, null);
    }

    public static GameObject AttatchObject(Transform parent, GameObject prefab, Vector3 pos)
    {
        return AttatchObject(parent, prefab, pos, null);
    }

    public static GameObject AttatchObject(
        Transform parent, GameObject prefab, Vector3? pos, Vector3? size)
    {
        Transform prefabTransform = prefab.transform;

        GameObject instance = GameObject.Instantiate(prefab) as GameObject;
        if (instance == null)
            return null;

        // Setting the parent first and the local values afterwards makes the clone's local
        // transform match the prefab's, whatever the parent's own position, scale or rotation.
        instance.transform.parent = parent;

        // A null pos or size keeps the prefab's own local value.
        if (pos != null)
            instance.transform.localPosition = (Vector3)pos;
        else
            instance.transform.localPosition = prefabTransform.localPosition;

        if (size != null)
            instance.transform.localScale = (Vector3)size;
        else
            instance.transform.localScale = prefabTransform.localScale;

        instance.transform.localRotation = prefabTransform.localRotation;

        return instance;
    }

    /// <summary>
    /// Unlike the other generic overloads, this one is an extension method on the parent Transform.
    /// </summary>
    public static T AttatchObject<T>(this Transform parent, GameObject prefab) where T : Component
    {
        return AttatchObject(parent, prefab).GetComponent<T>();
    }

    public static T AttatchObject<T>(
        Transform parent, GameObject prefab, Vector3 pos) where T : Component
    {
        return AttatchObject(parent, prefab, pos).GetComponent<T>();
    }

    public static T AttatchObject<T>(
        Transform parent, GameObject prefab, Vector3 pos, Vector3 size) where T : Component
    {
        return AttatchObject(parent, prefab, pos, size).GetComponent<T>();
    }

    public static T AttatchObject<T>(Transform parent, string prefabName) where T : Component
    {
        // Returns null when the named prefab cannot be loaded.
        GameObject prefab = ResourceManager.LoadPrefab(prefabName);
        if (prefabName == null || prefab == null)
            return null;

        return AttatchObject(parent, prefab).GetComponent<T>();
    }

    public static GameObject AttatchObject(Transform parent, string prefabName)
    {
        GameObject prefab = ResourceManager.LoadPrefab(prefabName);
        if (prefabName == null || prefab == null)
            return null;

        return AttatchObject(parent, prefab);
    }

    public static void SafeDestroy(GameObject instance)
    {
        if (instance == null)
            return;

        // Unity destroys the object at the end of the current frame, not immediately.
        GameObject.Destroy(instance);
    }

    public static void Destory(string tagName)
    {
        // Destroys every active object carrying the tag.
        GameObject[] objects = GameObject.FindGameObjectsWithTag(tagName);
        foreach (GameObject obj in objects)
        {
            GameObject.Destroy(obj);
        }
    }
}
