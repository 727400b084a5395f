/*
 * Lets one finger inspect a target object. A mostly horizontal drag spins the target around Y by
 * the horizontal pixel delta. A mostly vertical drag moves the main camera along world Z by the
 * vertical delta. Escape quits when the key is released.
 */
using UnityEngine;

public class ShaderTest : MonoBehaviour
{
    public Transform _target;

    protected Transform target
    {
        get { return _target; }
    }

    void Start()
    {
	}

    void Update()
    {
        UpdateInputs();
    }

    void UpdateInputs()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }


        if (target == null)
        {
            return;
        }

        if (Input.touchCount == 0)
        {
            return;
        }

        var t = Input.GetTouch(0);
        if (t.phase == TouchPhase.Moved)
        {
            // When both deltas are equal, the drag counts as a zoom.
            if (Mathf.Abs(t.deltaPosition.x) > Mathf.Abs(t.deltaPosition.y))
            {
                float dxRotate = t.deltaPosition.x;
                target.Rotate(0, dxRotate, 0);
            }
            else
            {
                float dyZoom = t.deltaPosition.y;
                var trsCamera = Camera.main.transform;
                trsCamera.position += new Vector3(0, 0, dyZoom);
            }
        }
    }
}
