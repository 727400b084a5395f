/*
 * Keeps a static registry from each object's serialized ID to its controller, filled in Awake and
 * emptied in OnDestroy, so static callers can fetch a transform by ID or broadcast a PlayMaker
 * event to every registered object.
 */
using UnityEngine;
using System.Collections.Generic;

// inherit from Monobehaviour to use Awake() and OnDestroy() as middleware
public class GearObjectController : MonoBehaviour
{
    private static Dictionary<string, GearObjectController> _table = new Dictionary<string, GearObjectController>();

    [SerializeField] private string _objID;

    void Awake()
    {
        // A duplicate ID overwrites the earlier entry, and the earlier object's OnDestroy then
        // removes the newer one.
        _table[_objID] = this;
    }

    void OnDestroy()
    {
        _table.Remove(_objID);
    }

    public static Transform GetTransform(string objID)
    {
        GearObjectController _outObj = null;
        // An unknown ID leaves null, so null is returned.
        _table.TryGetValue(objID, out _outObj);
        if (_outObj != null)
        {
            return _outObj.transform;
        }
        
        return null;
    }

    public static void SendEvent(string eventName)
    {
        foreach (GearObjectController obj in _table.Values)
        {
            obj.GetComponent<PlayMakerFSM>().SendEvent(eventName);
        }
    }
}
