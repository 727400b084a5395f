/*
 * Every frame, copies the world position of the transform given to SetTarget onto this object and
 * leaves its rotation alone; SetTarget must run before the first Update.
 */
using UnityEngine;

public class FixedPosition : MonoBehaviour {
    protected Transform _TM;
    protected Transform _target;
    public Transform target
    {
        get { return _target; }
    }

    public void SetTarget(Transform tm)
    {
        _target = tm;
    }

    void Start()
    {
        _TM = gameObject.transform;
    }

    void Update()
    {
        _TM.position = target.position;
    }
}
