/*
 * Places a model GameObject under actorParent so the assigned camera can render it, and puts it
 * back afterwards. Attach records the model's parent, local transform, layer and active state,
 * plus the camera's culling mask, then moves the model to the parent's origin at unit scale and
 * activates it. Detach restores those values. ChangeCullingMask and ChangeObjectLayers are
 * separate calls, so callers choose when to apply them. The remaining methods forward animation
 * requests to components on the attached model.
 */
using UnityEngine;

public class SimpleRenderTexture : MonoBehaviour
{
    [SerializeField]
    private GameObject actorParent;
    [SerializeField]
    private GameObject targetModel = null;
    [SerializeField]
    private new Camera camera;
    private Transform restoreParentObject = null;
    private Vector3 restorePos;
    private Quaternion restoreRot;
    private Vector3 restoreScale;
    private int restoreLayer;
    private int restoreCullingMask;
    private bool restoreActive;
    private GameObject target;
    private GameObject spawnedModel;

    public void Attach()
    {
        // A copy of targetModel is spawned only while actorParent has no children, so repeated
        // calls do not stack models. The copy is kept in spawnedModel so that Detach can destroy
        // it.
        if (targetModel != null && actorParent != null && actorParent.transform.childCount == 0)
        {
            GameObject go = Instantiate(targetModel) as GameObject;
            spawnedModel = go;
            Attach(go);
        }
    }

    public void Attach(GameObject obj)
    {
        if (this.actorParent == null)
            // scene이 바뀌면 actorParent는 읽으려 해도 죽어있다.
            // 그런 경우 가드로 막는다.
            return;

        target = obj;

        restorePos = target.transform.localPosition;
        restoreRot = target.transform.localRotation;
        restoreScale = target.transform.localScale;
        restoreLayer = target.layer;
        // The mask is saved here because ChangeCullingMask can overwrite it later, and Detach
        // writes this value back.
        restoreCullingMask = camera.cullingMask;
        restoreParentObject = target.transform.parent;

        target.transform.SetParent(actorParent.transform);
        target.transform.localPosition = Vector3.zero;
        target.transform.localRotation = Quaternion.identity;
        target.transform.localScale = Vector3.one;

        // Active state is read after reparenting but before activation, so Detach can hide the
        // object again if it arrived inactive.
        restoreActive = target.activeSelf;
        if (target.activeSelf == false)
        {
            target.SetActive(true);
        }
    }

    public void Detach()
    {
        if (target == null)
        {
            return;
        }

        target.transform.SetParent(restoreParentObject);
        target.transform.localPosition = restorePos;
        target.transform.localRotation = restoreRot;
        target.transform.localScale = restoreScale;
        target.SetActive(restoreActive);
        camera.cullingMask = restoreCullingMask;

        // Every object in the hierarchy gets the layer the root had at Attach time, so children
        // that started on other layers end on the root's layer.
        ChangeObjectLayers();

        // Only the copy made by the parameterless Attach is destroyed; objects passed in by
        // callers go back to their old parent instead.
        if (target == spawnedModel)
        {
            Destroy(target);
            spawnedModel = null;
        }
    }

    public void ChangeCullingMask()
    {
        camera.cullingMask = LayerMask.GetMask("NEW_UI") | LayerMask.GetMask("Boxer");
    }

    public void ChangeObjectLayers()
    {
        ChangeLayers(target, restoreLayer);
    }

    private void ChangeLayers(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform t in go.transform)
        {
            ChangeLayers(t.gameObject, layer);
        }
    }

    public void SendEvent(string eventName)
    {
        if (target == null)
        {
            return;
        }

        PlayMakerFSM fsm = target.GetComponent<PlayMakerFSM>();
        if (fsm != null)
        {
            fsm.SendEvent(eventName);
        }
    }

    public void PlayAnimation(string animationName)
    {
        if (target == null)
        {
            return;
        }

        PlayMakerFSM fsm = target.GetComponent<PlayMakerFSM>();
        if (fsm != null)
        {
            // The FSM reads the clip name from its animName string variable, so that variable must
            // be set before the playAnimation event is sent.
            fsm.FsmVariables.FindFsmString("animName").Value = animationName;
            fsm.SendEvent("playAnimation");
        }
    }

    public void PlayAnimationHelper(string animationName)
    {
        if (target == null)
        {
            return;
        }
        AnimationHelper animhelper = target.GetComponent<AnimationHelper>();
        // When the model's root has no AnimationHelper, its children are searched. Nothing plays
        // if neither has one.
        if (animhelper == null) //if not in outside
        {
            animhelper = target.GetComponentInChildren<AnimationHelper>();
        }
        if (animhelper != null)
        {
            animhelper.Play(animationName);
        }
    }
}
