/*
 * Moves this object under a transform found inside a root object when played, and puts it back
 * under the parent it had at Awake when stopped. Init keeps the root, Play searches it through the
 * overridable FindTarget, and Stop calls Revert. Subclasses change only how the parent is found.
 */
using UnityEngine;

public class AttachToParent : EffectElement {

    [HideInInspector]
    public string _TargetName;
    [HideInInspector]
    public bool _UseSide;
    [HideInInspector]
    public bool _InvertSide;

    public string targetName {
        get { return _TargetName; }
    }

    Transform originalParent;

    GameObject target;

    protected static SideType GetInvert(SideType side) {
        return side == SideType.Left ? SideType.Right : SideType.Left;
    }

    protected static string GetSideName(SideType side) {
        return side == SideType.Left ? "L" : "R";
    }

    /// <summary>
    /// The target name may be a format string: with side use on and a Character found, {0} becomes
    /// L or R. For example, "Hand_{0}" gives "Hand_L" for the left side, or "Hand_R" when inverted.
    /// </summary>
    protected virtual Transform FindTarget(GameObject root) {
        string name = this.targetName;

        if (_UseSide) {
            SideType side = SideType.Invalid;
            Character c = root.GetComponentInChildren<Character>();
            if (c != null)
                side = GetCurrentSide(c);

            if (side != SideType.Invalid) {
                if (_InvertSide)
                    side = GetInvert(side);

                string sideName = GetSideName(side);
                name = string.Format(this.targetName, sideName);
            }
        }

        // A name with a slash is a path relative to the root; any other name goes to
        // FindRecursively.
        if (name.Contains("/"))
            return root.transform.Find(name);
        else
            return root.transform.FindRecursively(name);
    }

    public override void Play() {
        Attach(target);
    }

    public override void Stop() {
        Revert();
    }

    public void Attach(GameObject root) {
        Transform target = FindTarget(root);
        Attach(target);
    }

    bool attached;
    void Attach(Transform newParent) {
        if (newParent == null)
            return;

        if (transform.parent == newParent)
            return;

        if (transform == newParent)
            return;

        // worldPositionStays false keeps the local position, rotation and scale, so the object
        // sits at the same offset under its new parent.
        transform.SetParent(newParent, false);
        attached = true;
    }

    void Revert() {
        // An object with no parent at Awake goes back to the scene root.
        if (originalParent == null)
            transform.SetParent(null, false);
        else
            Attach(originalParent);
        attached = false;
    }

    Character character;
    public override void Init(GameObject target) {
        base.Init(target);
        this.target = target;
    }

    protected virtual void Awake() {
        // Runs before any Attach, so it records the parent the object started with.
        originalParent = transform.parent;
    }
}
